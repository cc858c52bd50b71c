/*
 * Creates a member contract and its first bills, with every database write running on the shared
 * transaction field tran. CreateContract validates and saves the contract. It then takes one of
 * two paths. If the contract starts on the billing cycle date, it bills one full cycle. Otherwise
 * it prorates the recurring memberships over the days before the cycle date and bills that,
 * sometimes followed by a full-cycle bill on a fresh transaction. It then records a deposit of
 * further installments. Each bill goes through a CreateMembershipBill_Contract overload, which
 * runs CreateMembershipBill, UpdateContract and UpdateMemberProductInfo and then commits or rolls
 * back tran. The remaining methods serialize a DataTable to JSON and pass it to a stored procedure
 * through a command bound to tran.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using AldeRix;
using AldeRix.CylaRio;
using static PRITANIX.Common;
using Newtonsoft.Json;
namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Bills through CreateMembershipBill and, on success, links the bill to the contract,
        /// updates member product info and refreshes the member from the membership record, all
        /// before committing. The result is 0 only on the rollback path. If the connection is null
        /// or closed, it returns 1 even when CreateMembershipBill reports false.
        /// </summary>
        public int CreateMembershipBill_Contract(Decimal RecurringAmt)
        {
            int _result = 1;
            if (CreateMembershipBill())
            {
                // Runs after the bill is created, so Ins_BillingId and Ins_MemberProductInfoids
                // hold the new bill's ids.
                UpdateContract(RecurringAmt);
                UpdateMemberProductInfo();
                Common.Update_Member_FromMembershipRecord(tran, Memberid, Tenantid);
              
                // Commit happens only when tran still has an open connection; otherwise the writes
                // stay pending on tran.
                if (tran.Connection != null)
                    if (tran.Connection.State == System.Data.ConnectionState.Open)
                        tran.Commit();
            }
            else
            {
                if (tran.Connection != null)
                    if (tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        // Rolls back everything done on tran, which includes the contract row
                        // saved earlier in CreateContract on the same transaction.
                        tran.Rollback();
                        _result = 0;
                    }
            }
            return _result;
        }
        /// <summary>
        /// Saves a contract and creates its opening bill or bills from EntMemberships,
        /// EntMembershipsOrg and EntPayment, which it rewrites in place. It returns the value from
        /// SaveContract_New, or the result of the last billing call, or 0 when validation fails.
        /// Any exception deletes the contract through Proc_MemberContract_Delete and is rethrown.
        /// </summary>
        public int CreateContract(bool IsWorkflowApproval)
        {
            int _result = 0;
            // Day of month of the contract start. It is later compared with
            // PercentageOf_Days_ForInstallment as a day count.
            int expecteddate=Convert.ToDateTime(EntContractData.ContractStartDate).Day;
            try
            {
                if (SaveContract_Validate())
                {
                    decimal OneDayAmt = 0;
                    decimal TotalActualAmt = 0;
                    decimal recurringamt = 0;
                    decimal additionalamt = 0;
                    decimal weightage = 0;

                    // A minimum of 1 is raised to 2, so the deposit below, which is recurringamt ×
                    // (MinimumInstallmentToBeDeposited − 1), covers at least one installment.
                    if (MinimumInstallmentToBeDeposited == 1) { this.MinimumInstallmentToBeDeposited = this.MinimumInstallmentToBeDeposited + 1; }

                    // A positive value means the contract row was saved; MemberContractId is then
                    // used by UpdateContract and by the delete in the catch.
                    _result = SaveContract_New();

                    if (_result > 0)
                    {

                        // Same-day case: the contract starts exactly on the billing cycle date, so
                        // no proration is needed and one full cycle is billed.
                        if (DateTime.Compare(Convert.ToDateTime(EntContractData.ContractStartDate), this.BillingCycleDate) == 0)
                        {
                            OneDayAmt = 0;
                            this.AddAdditionalpaymentamt = true;
                            // Runs once with i = 0, so the month offset ProductMonth × i is zero
                            // and Actdate is the cycle date itself.
                            for (int i = 0; i < 1; i++)
                            {
                                for (int j = 0; j < EntMemberships.Length; j++)
                                {
                                    EntMemberships[j].Actdate = this.BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * i).ToString();
                                    // Expiry is the cycle date plus ProductMonth months minus one
                                    // day. For a one-month product starting on the 1st of a 31-day
                                    // month, expiry is the 31st and Validdays is "30", because the
                                    // subtraction excludes the start day. The ToString and
                                    // Convert.ToDateTime round trip relies on the same current
                                    // culture.
                                    EntMemberships[j].Mepi_ExpiryDate = this.BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                    EntMemberships[j].Validdays = Convert.ToDateTime(EntMemberships[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[j].Actdate)).TotalDays.ToString();
                                    TotalActualAmt += Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                }
                                for (int j = 0; j < EntMembershipsOrg.Length; j++)
                                {
                                    EntMembershipsOrg[j].Actdate = this.BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * i).ToString();
                                    EntMembershipsOrg[j].Mepi_ExpiryDate = this.BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                    EntMembershipsOrg[j].Validdays = Convert.ToDateTime(EntMembershipsOrg[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[j].Actdate)).TotalDays.ToString();
                                    TotalActualAmt += Convert.ToDecimal(EntMembershipsOrg[j].Mepi_ActualAmount);
                                }
                                // Gives the per-cycle recurring amount and also fills
                                // additionalamt through the ref argument.
                                recurringamt = GetRecurringAmount(ref additionalamt);
                                if (!string.IsNullOrEmpty(this.Additionalpaymentamt))
                                {
                                    weightage = Convert.ToDecimal(this.Additionalpaymentamt);
                                }
                                // The amount paid is the additional payment plus the full actual
                                // amounts of both membership arrays.
                                EntPayment[0].Bipy_AmountPaid = (weightage + TotalActualAmt).ToString();
                                this.BillingAmt = TotalActualAmt.ToString();
                                ExternalBillno = string.Empty;
                                ExternalReceiptno = string.Empty;
                                // Fresh GUIDs are generated only when external billing is
                                // required; otherwise both numbers are empty.
                                if (ExternalBillingReq)
                                {
                                    ExternalBillno = Guid.NewGuid().ToString();
                                    ExternalReceiptno = Guid.NewGuid().ToString();
                                }

                                _result = CreateMembershipBill_Contract(recurringamt, IsWorkflowApproval);
                            }
                            if (_result > 0)
                            {
                                // Example: with recurringamt 500 and
                                // MinimumInstallmentToBeDeposited 2 (including a 1 raised above),
                                // the deposit is "500"; with 3, it is "1000".
                                this.ContractDeposit(Convert.ToString(recurringamt * (MinimumInstallmentToBeDeposited - 1)));
                            }
                        }
                        else
                        {
                            // Start date differs from the cycle date: the span from contract start
                            // to cycle date is billed pro rata, and how depends on the start day
                            // and on how the amounts compare.
                            int Totaldays = 0;
                            decimal remainingActualAmount = 0;
                            decimal remainingBaseAmount = 0;
                            decimal EffectiveAmt = 0;
                            // Captured before any branch sets BillingAmt to "0", so the comparison
                            // in the last branch uses the pre-proration total.
                            decimal OriginalBillingAmt = Convert.ToDecimal(this.BillingAmt);
                            int EffectiveDate = 0;
                            int Validdays = 0;
                            int sessionCount = 0;
                            int vproduvalidays = 0;
                            string varexpires = string.Empty;
                            // Sums a per-day rate over recurring memberships only. A Validdays of
                            // "0" throws DivideByZeroException, which ends in the catch.
                            for (int j = 0; j < EntMemberships.Length; j++)
                            {
                                if (EntMemberships[j].Mepi_IsRecurring)
                                {
                                    OneDayAmt += Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[j].Validdays);
                                }
                            }
                            Totaldays = Convert.ToInt32(EntContractData.ContractEndDate.Subtract(EntContractData.ContractStartDate).TotalDays);
                            recurringamt = GetRecurringAmount(ref additionalamt);
                            // Whole days from contract start to the billing cycle date; this is
                            // the span that gets prorated.
                            EffectiveDate = Convert.ToInt32(this.BillingCycleDate.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays);
                           
                            // Example: a recurring membership of 900 over 30 valid days gives
                            // OneDayAmt 30; with EffectiveDate 10, EffectiveAmt is 300.
                            EffectiveAmt = EffectiveDate * OneDayAmt;
                            // Early-start case. Example: with a threshold of 15, a contract
                            // starting on the 10th takes this branch and one prorated bill is
                            // created; a start on the 20th goes to the else.
                            if (expecteddate <= Convert.ToInt32(this.PercentageOf_Days_ForInstallment))
                            {
                                if (!string.IsNullOrEmpty(this.Additionalpaymentamt))
                                {
                                    weightage = Convert.ToDecimal(this.Additionalpaymentamt);
                                }
                                // BillingAmt is rebuilt below as the sum of every membership's
                                // actual amount after proration.
                                this.BillingAmt = "0";
                                this.AddAdditionalpaymentamt = true;
                                for (int j = 0; j < EntMemberships.Length; j++)
                                {
                                    if (EntMemberships[j].Mepi_IsRecurring)
                                    {
                                        // The original base cost, valid days, sessions, usable
                                        // days and expiry are read first, because the lines below
                                        // overwrite those fields and the scaling needs the old
                                        // Validdays.
                                        remainingBaseAmount = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost);
                                        Validdays = Convert.ToInt32(EntMemberships[j].Validdays);
                                        sessionCount = Convert.ToInt32(EntMemberships[j].Mepi_NoOfSession);
                                        vproduvalidays = Convert.ToInt32(EntMemberships[j].Mepi_ProdUsableDays);
                                        varexpires = EntMemberships[j].Mepi_ExpiryDate;

                                        OneDayAmt = Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[j].Validdays);
                                        EntMemberships[j].Actdate = Convert.ToString(EntContractData.ContractStartDate);
                                        EntMemberships[j].Validdays = Convert.ToString(EffectiveDate);
                                        EntMemberships[j].Mepi_ExpiryDate = Convert.ToString(EntContractData.ContractStartDate.AddDays(EffectiveDate));
                                        EntMemberships[j].Expdate = Convert.ToString(EntContractData.ContractStartDate.AddDays(EffectiveDate));
                                        // Scales cost by EffectiveDate / Validdays. Example: base
                                        // 300, Validdays 30, EffectiveDate 10 gives a base of 100;
                                        // with proDiscount 10, the actual amount is 90 and the
                                        // discount amount is 10.
                                        EntMemberships[j].Mepi_BaseCost = Convert.ToString(remainingBaseAmount * EffectiveDate / Validdays);
                                        EntMemberships[j].Mepi_ProdUsableDays = Convert.ToString((EffectiveDate * vproduvalidays) / Validdays);
                                        // Integer division truncates: 12 sessions × 10 / 30 gives
                                        // 4, but 8 sessions gives 80 / 30 = 2. Usable and valid
                                        // days are truncated the same way.
                                        EntMemberships[j].Mepi_NoOfSession = Convert.ToString((EffectiveDate * sessionCount) / Validdays);
                                        remainingActualAmount = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) - Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount) / 100;
                                        EntMemberships[j].Mepi_ActualAmount = remainingActualAmount.ToString();
                                        EntMemberships[j].Mepi_DiscountPercent = EntMemberships[j].proDiscount;
                                        EntMemberships[j].Mepi_userdiscount = EntMemberships[j].proDiscount;
                                        EntMemberships[j].Mepi_DiscountAmount = Convert.ToString(Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount) / 100);
                                        EntMemberships[j].Mepi_ProdValidDays = Convert.ToString((EffectiveDate * vproduvalidays) / Validdays);

                                        // Prorated recurring amounts go into weightage, which
                                        // already holds the additional payment, so the amount paid
                                        // is the additional payment plus prorated recurring plus
                                        // full non-recurring amounts.
                                        weightage += Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                    }
                                    else
                                    {
                                        // Non-recurring memberships keep their full amount and
                                        // only take the contract start as their activation date.
                                        EntMemberships[j].Actdate = Convert.ToString(EntContractData.ContractStartDate);
                                        TotalActualAmt += Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                    }
                                    BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount)).ToString();
                                }

                                EntPayment[0].Bipy_AmountPaid = (weightage + TotalActualAmt).ToString();
                                // Bills the prorated span but records the full recurringamt on the
                                // contract through UpdateContract.
                                _result = CreateMembershipBill_Contract(recurringamt, IsWorkflowApproval);
                                if (_result > 0)
                                {
                                    this.ContractDeposit(Convert.ToString(Convert.ToDecimal(recurringamt) * (MinimumInstallmentToBeDeposited - 1)));
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(this.Additionalpaymentamt))
                                {
                                    weightage = Convert.ToDecimal(this.Additionalpaymentamt);
                                }
                                    // Late start where the prorated amount, after rounding to
                                    // posdecimal, equals the current billing total plus the
                                    // additional payment. The memberships are prorated as above
                                    // and billed once.
                                    if (Math.Round(EffectiveAmt, posdecimal) == Math.Round(Convert.ToDecimal((this.BillingAmt)) + Convert.ToDecimal((this.Additionalpaymentamt)), posdecimal))
                                      {
                                        this.BillingAmt = "0";
                                        this.AddAdditionalpaymentamt = true;
                                     for (int j = 0; j < EntMemberships.Length; j++)
                                        {
                                         if (EntMemberships[j].Mepi_IsRecurring)
                                            {
                                            remainingBaseAmount = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost);
                                            Validdays = Convert.ToInt32(EntMemberships[j].Validdays);
                                            sessionCount = Convert.ToInt32(EntMemberships[j].Mepi_NoOfSession);
                                            vproduvalidays = Convert.ToInt32(EntMemberships[j].Mepi_ProdUsableDays);
                                            varexpires = EntMemberships[j].Mepi_ExpiryDate;
                                            
                                            OneDayAmt = Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[j].Validdays);
                                            EntMemberships[j].Actdate = Convert.ToString(EntContractData.ContractStartDate);
                                            EntMemberships[j].Validdays = Convert.ToString(EffectiveDate);
                                            EntMemberships[j].Mepi_ExpiryDate = Convert.ToString(EntContractData.ContractStartDate.AddDays(EffectiveDate));
                                            EntMemberships[j].Expdate = Convert.ToString(EntContractData.ContractStartDate.AddDays(EffectiveDate));
                                            EntMemberships[j].Mepi_BaseCost = Convert.ToString(remainingBaseAmount * EffectiveDate / Validdays);
                                            EntMemberships[j].Mepi_ProdUsableDays = Convert.ToString((EffectiveDate * vproduvalidays) / Validdays);
                                            EntMemberships[j].Mepi_NoOfSession = Convert.ToString((EffectiveDate * sessionCount) / Validdays);
                                            remainingActualAmount = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) - Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount) / 100;
                                            EntMemberships[j].Mepi_ActualAmount = remainingActualAmount.ToString();
                                            EntMemberships[j].Mepi_DiscountPercent = EntMemberships[j].proDiscount;
                                            EntMemberships[j].Mepi_userdiscount = EntMemberships[j].proDiscount;
                                            EntMemberships[j].Mepi_DiscountAmount = Convert.ToString(Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount) / 100);
                                            EntMemberships[j].Mepi_ProdValidDays = Convert.ToString((EffectiveDate * vproduvalidays) / Validdays);
                                            
                                            weightage += Convert.ToDecimal( EntMemberships[j].Mepi_ActualAmount);
                                        }
                                        else
                                        {
                                            EntMemberships[j].Actdate = Convert.ToString(EntContractData.ContractStartDate);
                                            TotalActualAmt += Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                        }
                                         BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount)).ToString();
                                        }
                                        
                                        EntPayment[0].Bipy_AmountPaid = (weightage + TotalActualAmt).ToString();
                                        // This branch records the prorated BillingAmt total, not
                                        // recurringamt, as the contract's recurring amount.
                                        _result = CreateMembershipBill_Contract(Convert.ToDecimal(BillingAmt), IsWorkflowApproval);
                                    }
                                    else if (Math.Round(OriginalBillingAmt + Convert.ToDecimal((this.Additionalpaymentamt)), posdecimal) >= Math.Round(EffectiveAmt, posdecimal))
                                    {
                                        // Late start where the original total plus the additional
                                        // payment covers at least the prorated amount. Example:
                                        // 1000 + 50 ≥ 300. Two bills are created: the prorated
                                        // span, then one full cycle from the cycle date.
                                        this.BillingAmt = "0";
                                        this.AddAdditionalpaymentamt = true;
                                        for (int j = 0; j < EntMemberships.Length; j++)
                                        {
                                            if (EntMemberships[j].Mepi_IsRecurring)
                                            {
                                                remainingBaseAmount = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost);
                                                Validdays = Convert.ToInt32(EntMemberships[j].Validdays);
                                                sessionCount = Convert.ToInt32(EntMemberships[j].Mepi_NoOfSession);
                                                vproduvalidays = Convert.ToInt32(EntMemberships[j].Mepi_ProdUsableDays);
                                                varexpires = EntMemberships[j].Mepi_ExpiryDate;
                                                OneDayAmt = Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[j].Validdays);
                                                EntMemberships[j].Actdate = Convert.ToString(EntContractData.ContractStartDate);
                                                EntMemberships[j].Validdays = Convert.ToString(EffectiveDate);
                                                EntMemberships[j].Mepi_ExpiryDate = Convert.ToString(EntContractData.ContractStartDate.AddDays(EffectiveDate));
                                                EntMemberships[j].Expdate = Convert.ToString(EntContractData.ContractStartDate.AddDays(EffectiveDate));
                                                // Unlike the other two branches, this one rounds the
                                                // prorated base cost to posdecimal before the
                                                // discount is applied.
                                                EntMemberships[j].Mepi_BaseCost = Convert.ToString(Math.Round(remainingBaseAmount * EffectiveDate / Validdays, posdecimal));
                                                EntMemberships[j].Mepi_ProdUsableDays = Convert.ToString((EffectiveDate * vproduvalidays) / Validdays);
                                                EntMemberships[j].Mepi_NoOfSession = Convert.ToString((EffectiveDate * sessionCount) / Validdays);
                                                remainingActualAmount = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) - Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount) / 100;
                                                EntMemberships[j].Mepi_ActualAmount = remainingActualAmount.ToString();
                                                EntMemberships[j].Mepi_DiscountPercent = EntMemberships[j].proDiscount;
                                                EntMemberships[j].Mepi_userdiscount = EntMemberships[j].proDiscount;
                                                EntMemberships[j].Mepi_DiscountAmount = Convert.ToString(Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount) / 100);
                                                EntMemberships[j].Mepi_ProdValidDays = Convert.ToString((EffectiveDate * vproduvalidays) / Validdays);

                                                // Each prorated amount is rounded before being
                                                // summed, so the amount paid matches the rounded
                                                // figures.
                                                weightage += Math.Round(Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount), posdecimal);
                                            }
                                            else
                                            {
                                                EntMemberships[j].Actdate = Convert.ToString(EntContractData.ContractStartDate);
                                                TotalActualAmt += Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                            }
                                            BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount)).ToString();
                                            
                                        }
                                        EntPayment[0].Bipy_AmountPaid = (weightage + TotalActualAmt).ToString();
                                        // First bill, for the prorated span. It commits or rolls
                                        // back tran, which ends that transaction.
                                        _result = CreateMembershipBill_Contract(recurringamt, IsWorkflowApproval);
                                        // Turned off so UpdateAdditionalPayment skips the
                                        // additional payments for the second bill; they were
                                        // already charged on the first.
                                        this.AddAdditionalpaymentamt = false;
                                        for (int i = 0; i < 1; i++)
                                        {
                                           // A new transaction is needed because the previous call
                                           // ended tran; the second bill's writes and the later
                                           // deposit run on this one.
                                           tran = NORROFEN.DataProvider.GetTransaction();
                                            // The second bill charges exactly one cycle:
                                            // BillingAmt and the amount paid are the recurring
                                            // amount, and the additional payment becomes the
                                            // additionalamt returned by GetRecurringAmount.
                                            BillingAmt = recurringamt.ToString();
                                            Additionalpaymentamt = Convert.ToString(additionalamt);
                                            EntPayment[0].Bipy_AmountPaid = BillingAmt;
                                            for (int j = 0; j < EntMemberships.Length; j++)
                                            {
                                                // Dates are reset from the cycle date with i = 0,
                                                // giving a full product period that starts on the
                                                // cycle date.
                                                EntMemberships[j].Actdate = this.BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * i).ToString();
                                                EntMemberships[j].Mepi_ExpiryDate = this.BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                                EntMemberships[j].Validdays = Convert.ToDateTime(EntMemberships[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[j].Actdate)).TotalDays.ToString();
                                               
                                            }
                                            for (int j = 0; j < EntMembershipsOrg.Length; j++)
                                            {
                                                EntMembershipsOrg[j].Actdate = this.BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * i).ToString();
                                                EntMembershipsOrg[j].Mepi_ExpiryDate = this.BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                                EntMembershipsOrg[j].Validdays = Convert.ToDateTime(EntMembershipsOrg[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[j].Actdate)).TotalDays.ToString();
                                            }


                                            ExternalBillno = string.Empty;
                                            ExternalReceiptno = string.Empty;
                                            if (ExternalBillingReq)
                                            {
                                                ExternalBillno = Guid.NewGuid().ToString();
                                                ExternalReceiptno = Guid.NewGuid().ToString();
                                            }
                                            // Both flags are set only for this call and cleared
                                            // right after; an exception from the call leaves them
                                            // true.
                                            OrgMemb = true;
                                            removeAddAdditionalpaymentamt = true;
                                            _result = CreateMembershipBill_Contract(recurringamt, IsWorkflowApproval);
                                            OrgMemb = false;
                                            removeAddAdditionalpaymentamt = false;
                                        }
                                    }
                                // Shared by both late-start branches; the deposit uses
                                // recurringamt whichever branch billed.
                                if (_result > 0)
                                {
                                    this.ContractDeposit(Convert.ToString(Convert.ToDecimal(recurringamt) * (MinimumInstallmentToBeDeposited - 1)));
                                }
                              } 
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Removes the contract saved by SaveContract_New on the current tran before
                // rethrowing, so a failed creation leaves no contract row behind.
                _result = 0;
                SqlHelper.ExecuteNonQuery(tran, "Proc_MemberContract_Delete", MemberContractId, Memberid);
          
                throw ex;
            }
            return _result;
        }
        /// <summary>
        /// Same as the single-argument overload except it does not call
        /// Common.Update_Member_FromMembershipRecord; CreateContract uses this one for each bill.
        /// </summary>
        public int CreateMembershipBill_Contract(Decimal RecurringAmt,bool IsWorkflowApproval)
        {
            int _result = 1;
            if (CreateMembershipBill())
            {
                UpdateContract(RecurringAmt);
                UpdateMemberProductInfo();

                if (tran.Connection != null)
                    if (tran.Connection.State == System.Data.ConnectionState.Open)
                        tran.Commit();
            }
            else
            {
                if (tran.Connection != null)
                    if (tran.Connection.State == System.Data.ConnectionState.Open)
                    {
                        tran.Rollback();
                        _result = 0;
                    }
            }
            return _result;
        }

        /// <summary>
        /// Sends the additional payments of the current bill to
        /// Proc_AdditionalPayment_Recurring_Update. It returns true only when the procedure ran and
        /// reported affected rows. When AddAdditionalpaymentamt is false, it returns false without
        /// touching the database.
        /// </summary>
        public bool UpdateAdditionalPayment(int[] _AdditionalPayment)
        {
            bool _result = false;
            bool _Blnresult = false;
            // CreateContract sets this flag to include additional payments on a bill and clears it
            // for the second, full-cycle bill.
            if (AddAdditionalpaymentamt)
            {
                DataTable dt           = new DataTable();
                dt.Columns.Add("adpy_payId"          ); 
                dt.Columns.Add("adpy_BillNo"         );
                dt.Columns.Add("adpy_tenantId"       );
                dt.Columns.Add("adpy_name");
                dt.Columns.Add("IsRecurring");
                dt.Columns.Add("RecurringAmount");
                dt.Columns.Add("RecurringPercentage");

                for (int i = 0; i < EntAdditionalPayments.Length; i++)
                {
                    DataRow dr             = dt.NewRow();
                    // Ids are matched to payments by position, so _AdditionalPayment must have at
                    // least as many entries as EntAdditionalPayments.
                    dr["adpy_payId"]       = _AdditionalPayment[i];
                    // Every row carries the bill id from Ins_BillingId, so this must run after the
                    // bill has been inserted.
                    dr["adpy_BillNo"]      = Ins_BillingId;
                    dr["adpy_tenantId"]    = Tenantid;
                    dr["adpy_name"]        = EntAdditionalPayments[i].adpy_Name;
                    dr["IsRecurring"] = Convert.ToInt16(EntAdditionalPayments[i].IsRecurring);
                    dr["RecurringAmount"] = EntAdditionalPayments[i].RecurringAmount;
                    dr["RecurringPercentage"] = EntAdditionalPayments[i].RecurringPercentage;
                    dt.Rows.Add(dr);
                    // One recurring payment is enough to send the whole table, including
                    // non-recurring rows.
                    if(EntAdditionalPayments[i].IsRecurring == true)
                    {
                        _Blnresult = true;
                    }
                }
                int ir = 0;
                MySqlCommand com = new MySqlCommand();
          
                // With no payments, or none recurring, the procedure is not called and the result
                // stays false.
                if ((dt.Rows.Count > 0 )&(_Blnresult == true))
                {
                    // The command borrows tran's connection, so tran must be set with a live
                    // connection; the update then commits or rolls back with the bill.
                    com.Transaction = tran;
                    com.Connection = com.Transaction.Connection;
                    com.CommandType = CommandType.StoredProcedure;
                    com.CommandText = "Proc_AdditionalPayment_Recurring_Update";
                    MySqlParameter tvpUpdateAdditionalPayment_Recurring = new MySqlParameter();
                    // The table is passed as a single JSON string; the procedure reads the column
                    // names above as its keys.
                    tvpUpdateAdditionalPayment_Recurring = new MySqlParameter("p_tvpUpdateAdditionalPayment", JsonConvert.SerializeObject(dt));
                    com.Parameters.Add(tvpUpdateAdditionalPayment_Recurring);
                    ir = com.ExecuteNonQuery();
                    if (ir > 0) { _result = true; }
                }
            } 
            return _result;
        }

        /// <summary>
        /// Sends dt_MemberProductInfoId as JSON to Proc_MemberProductInfo_Update on tran. An empty
        /// table skips the call and returns false; otherwise the result is true only when rows were
        /// affected.
        /// </summary>
        public bool UpdateMemberProductInfo()
        {
            bool _result = false;
            int ir = 0;
            MySqlCommand com = new MySqlCommand();
            try
            {
                if (dt_MemberProductInfoId.Rows.Count > 0)
                {
                    com.Transaction = tran;
                    com.Connection = com.Transaction.Connection;
                    com.CommandType = CommandType.StoredProcedure;
                    com.CommandText = "Proc_MemberProductInfo_Update";
                    MySqlParameter tvpMemberProductInfo = new MySqlParameter();
                    tvpMemberProductInfo = new MySqlParameter("p_tvpMemberProductInfo", JsonConvert.SerializeObject(dt_MemberProductInfoId));
                    com.Parameters.Add(tvpMemberProductInfo);
                    ir = com.ExecuteNonQuery();
                    if (ir > 0) { _result = true; }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _result;
        }

        /// <summary>
        /// Sends recurring-billing member rows to Proc_RecurringBillingMembers_Insert on tran. It
        /// returns true whenever the call completes, whatever the affected-row count, and returns
        /// false without a call for an empty table.
        /// </summary>
        public bool RecurringBillingMembers_Insert(DataTable dt)
        {
            bool _result = false;
            int ir = 0;
            MySqlCommand com = new MySqlCommand();
            if (dt.Rows.Count > 0)
            {
                try
                {
                    com.Transaction = tran;
                    com.Connection = com.Transaction.Connection;
                    com.CommandType = CommandType.StoredProcedure;
                    com.CommandText = "Proc_RecurringBillingMembers_Insert";

                    // Marks which columns hold dates and which hold bit values, so
                    // Common.FormatDataTableColumn can convert them before serialization.
                    Dictionary<DbDataType, string[]> DateColumns = new Dictionary<DbDataType, string[]>()
                    {
                           { DbDataType.DateTime, new string[]{ "EffectiveDate" ,"CreatedDate","NextInstallmentDate" }},
                           { DbDataType.Bit, new string[]{ "BillCreated" }}
                        
                    };

                    // dt is reassigned to the formatted table; the caller's table reference is not
                    // replaced.
                    dt = Common.FormatDataTableColumn(DateColumns, dt);

                    com.Parameters.Add(new MySqlParameter("p_tvpRecurringBillingMembers", JsonConvert.SerializeObject(dt)));

                    ir = com.ExecuteNonQuery();
                    _result = true;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return _result;
        }

        /// <summary>
        /// Sends the rows to Proc_RecurringBillingMembers_Cancel as JSON on tran. As with the
        /// insert, it returns true once the call completes and false without a call for an empty
        /// table.
        /// </summary>
        public bool RecurringBillingMembers_Cancel(DataTable dt)
        {
            bool _result = false;
            int ir = 0;
            MySqlCommand com = new MySqlCommand();
            if (dt.Rows.Count > 0)
            {
                try
                {

                    com.Transaction = tran;
                    com.Connection = com.Transaction.Connection;
                    com.CommandType = CommandType.StoredProcedure;
                    com.CommandText = "Proc_RecurringBillingMembers_Cancel";
                    MySqlParameter tvpMemberProductInfo = new MySqlParameter();
                    tvpMemberProductInfo = new MySqlParameter("p_tvpRecurringBillingMembers_Cancel", JsonConvert.SerializeObject(dt));
                    com.Parameters.Add(tvpMemberProductInfo);
                    ir = com.ExecuteNonQuery();
                    _result = true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return _result;
        }

        /// <summary>
        /// Links the contract to the current bill with proc_contract_update, once for each member
        /// product info id. It returns only the last call's affected-row count. Example: three ids
        /// affecting 1, 1 and 0 rows give 0. With no ids, or a MemberContractId of 0 or less, it
        /// returns 0.
        /// </summary>
        public int UpdateContract(Decimal RecurringAmt)
        {
            int _result = 0;
            try
            {
       
               
                if (MemberContractId > 0)
                {
                    // Ins_MemberProductInfoids must already hold the ids of the bill just created;
                    // CreateMembershipBill_Contract calls this only after CreateMembershipBill
                    // succeeds.
                    for (int i = 0; i < Ins_MemberProductInfoids.Length; i++)
                    {
                        _result = 0;
                        _result = SqlHelper.ExecuteNonQuery(tran, "proc_contract_update",
                                                                     new MySqlParameter("@ContractId", MemberContractId),
                                                                     new MySqlParameter("@BillingId", Ins_BillingId),
                                                                     new MySqlParameter("@MemberProductInfoId", Ins_MemberProductInfoids[i]),
                                                                     new MySqlParameter("@RecurringAmt", RecurringAmt)
                                                                     );
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _result;
        }
        /// <summary>
        /// Stores the contract id against the current bill for this member, tenant and BillAtId
        /// with one call on tran, and returns its affected-row count. With a MemberContractId of 0
        /// or less, nothing is sent and it returns 0.
        /// </summary>
        public int UpdateContractidinbilling()
        {
            int _result = 0;
            try
            {


                if (MemberContractId > 0)
                {
                    _result = 0;
                    _result = SqlHelper.ExecuteNonQuery(tran, "Proc_updatecontractidinbilling",
                                                             new MySqlParameter("@ContractId", MemberContractId),
                                                             new MySqlParameter("@BillingId", Ins_BillingId),
                                                             new MySqlParameter("@memberid", Memberid),
                                                             new MySqlParameter("@Tenantid", Tenantid),
                                                             new MySqlParameter("@BillAtId", BillAtId)
                                                             );
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _result;
        }
    }
}
