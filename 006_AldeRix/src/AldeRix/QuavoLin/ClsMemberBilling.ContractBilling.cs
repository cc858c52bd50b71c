/*
 * Creates a member's contract and its opening bills, and provides the stored-procedure writes
 * those bills depend on. CreateContract validates and saves the contract. It then either bills a
 * full first period, when the contract starts on the billing cycle date, or prorates recurring
 * memberships for the days up to that date, sometimes adding a full installment invoice. After a
 * successful bill it posts a deposit of whole installments. Each bill goes through
 * CreateMembershipBill_Contract, which creates the bill, links it to the contract with
 * UpdateContract, writes product info with UpdateMemberProductInfo and commits or rolls back the
 * shared tran. The methods pass data through class fields such as tran, BillingAmt,
 * EntMemberships, EntPayment and AddAdditionalpaymentamt, so the order of calls matters.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        #region CreateContract

        /// <summary>
        /// Runs CreateMembershipBill and, on success, links the new bill to the contract with
        /// RecurringAmt, writes member product info, refreshes the member record through
        /// Common.Update_Member_FromMembershipRecord and commits tran. This is the only step that
        /// differs from the two-argument overload further down.
        /// </summary>
        public int CreateMembershipBill_Contract(decimal RecurringAmt)
        {

            int retvalue = 1;
                if (CreateMembershipBill())
                {
                    UpdateContract(RecurringAmt);
                    UpdateMemberProductInfo();

                    #region update member billing status
                    Common.Update_Member_FromMembershipRecord(tran, Memberid, Tenantid);
                    #endregion
                    // The bill, the contract link and the product info writes all share tran, so
                    // this single commit makes them durable together; the commit runs only while
                    // the connection is still open.
                    if (tran.Connection != null)
                    {
                        if (tran.Connection.State == ConnectionState.Open)
                            tran.Commit();
                    }
                }
                else
                {
                    // A failed bill returns 0 only when tran's connection is open and the rollback
                    // runs; with a null or closed connection, the initial 1 is returned.
                    if (tran.Connection != null)
                    {
                        if (tran.Connection.State == ConnectionState.Open)
                        {
                            tran.Rollback();
                            retvalue = 0;
                        }
                    }
                }
            return retvalue;
        }

        /// <summary>
        /// Returns 0 when validation fails; otherwise it returns the SaveContract_New result or the
        /// result of the last bill created. EntMemberships, EntMembershipsOrg, EntPayment[0],
        /// BillingAmt and possibly Additionalpaymentamt are rewritten in place, so afterwards they
        /// describe the last bill sent.
        /// </summary>
        public int CreateContract(bool IsWorkflowApproval)
        {
            int iresult = 0;
            int DaysOfStart = 0;
            // Day of the month (1 to 31) on which the contract starts. It is compared later
            // against PercentageOf_Days_ForInstallment to choose how a start in the middle of a
            // cycle is billed.
            DaysOfStart = Convert.ToDateTime(EntContractData.ContractStartDate).Day;
            try
            {
                if (SaveContract_Validate())
                {
                    decimal _RecurringAmt;
                    _RecurringAmt = 0;
                    decimal _Balanceamt;
                    _Balanceamt = 0;
                    decimal TotalAmountOfProducts;
                    TotalAmountOfProducts = 0;
                    decimal AmountPaid = 0;
                    // A minimum of 1 is raised to 2 because the deposit is installment × (minimum
                    // − 1), so it covers at least one installment; a minimum of 3 deposits 2
                    // installments. Other values are kept as they are.
                    if(MinimumInstallmentToBeDeposited == 1)
                    {
                        MinimumInstallmentToBeDeposited = MinimumInstallmentToBeDeposited + 1;
                    }
                    // Billing goes ahead only on a positive result from SaveContract_New, which
                    // also becomes the return value if no bill call replaces it.
                    iresult = SaveContract_New();
                    if (iresult > 0)
                    {
                       
                        // DateTime equality compares the time of day as well, so a start on the
                        // billing date but at a different time takes the proration branch.
                        if (EntContractData.ContractStartDate == BillingCycleDate)
                        {
                            _RecurringAmt = 0;
                            AddAdditionalpaymentamt = true;
                            // The loop runs exactly once with i = 0, so every period starts on
                            // BillingCycleDate itself.
                            for (int i = 0; i < 1; i++)
                            {
                                for (int j = 0; j < EntMemberships.Length; j++)
                                {
                                    // Full first period: with Prod_ProductMonth 1 and a billing
                                    // date on the 1st of a 31-day month, Actdate is the 1st,
                                    // expiry is the 31st and Validdays is "30", because the
                                    // subtraction counts the days between the two dates, not
                                    // inclusively.
                                    EntMemberships[j].Actdate = BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * i).ToString();
                                    EntMemberships[j].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                    EntMemberships[j].Validdays = Convert.ToDateTime(EntMemberships[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[j].Actdate)).TotalDays.ToString();
                                    // Products from both EntMemberships and EntMembershipsOrg add
                                    // to the same total at their full Mepi_ActualAmount; nothing
                                    // is prorated in this branch.
                                    TotalAmountOfProducts = TotalAmountOfProducts + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                }

                                for (int j = 0; j < EntMembershipsOrg.Length; j++)
                                {
                                    EntMembershipsOrg[j].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * i).ToString();
                                    EntMembershipsOrg[j].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                    EntMembershipsOrg[j].Validdays = Convert.ToDateTime(EntMembershipsOrg[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[j].Actdate)).TotalDays.ToString();
                                    TotalAmountOfProducts = TotalAmountOfProducts + Convert.ToDecimal(EntMembershipsOrg[j].Mepi_ActualAmount);
                                }

                                // GetRecurringAmount returns the per-installment amount and fills
                                // _Balanceamt through ref; this branch uses only the returned
                                // amount.
                                _RecurringAmt = GetRecurringAmount(ref _Balanceamt);

                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    AmountPaid = Convert.ToDecimal(Additionalpaymentamt);
                                }
                                // The first payment covers the additional payment plus every
                                // product amount, e.g. 20 + 80 = 100, while BillingAmt holds only
                                // the 80 product total.
                                EntPayment[0].Bipy_AmountPaid = (AmountPaid + TotalAmountOfProducts).ToString();
                                BillingAmt = TotalAmountOfProducts.ToString();

                                ExternalBillno = string.Empty;
                                ExternalReceiptno = string.Empty;
                                // New GUIDs become external bill and receipt numbers only when
                                // ExternalBillingReq is set; otherwise both are cleared, so a
                                // previous bill's numbers are not carried over.
                                if (this.ExternalBillingReq)
                                {
                                    ExternalBillno = Guid.NewGuid().ToString();
                                    ExternalReceiptno = Guid.NewGuid().ToString();
                                }
                                iresult = CreateMembershipBill_Contract(_RecurringAmt, IsWorkflowApproval);
                            }
                            if (iresult > 0)
                            {
                                // Deposits the whole installments beyond the first bill: an
                                // installment of 50 with a minimum of 3 deposits 100.
                                ContractDeposit(Convert.ToString((_RecurringAmt * (MinimumInstallmentToBeDeposited - 1))));
                            }

                        }
                        else
                        {
                            MinimumInstallmentToBeDeposited = MinimumInstallmentToBeDeposited;
                            int ContractTotalDay = 0;
                            decimal _Perdaycost = 0;
                            decimal totalEachmemcost = 0;
                            decimal _InstallmentAmt = 0;
                            // Captured before any branch below overwrites BillingAmt; the else-if
                            // comparison further down relies on this original amount.
                            decimal _RecurringAmtWithoutAdditional = Convert.ToDecimal(BillingAmt);
                            decimal Baseccost = 0;
                            decimal Actualcost = 0;

                            int Validdays = 0;
                            int EachNoOfSession = 0;
                            int EachProdUsableDays = 0;
                            AmountPaid = 0;
                            TotalAmountOfProducts = 0;
                            string EachExpdate;

                            // The summed per-day cost of recurring memberships drives the
                            // stub-period cost. Non-recurring products are left out of it.
                            for (int k = 0; k < EntMemberships.Length; k++)
                            {
                                
                                if (EntMemberships[k].Mepi_IsRecurring == true)
                                {
                                    // An ActualAmount of 60 over Validdays 30 gives 2 per day; two
                                    // such memberships give 4. A Validdays of 0 throws
                                    // DivideByZeroException, which the catch below turns into a
                                    // contract delete and a rethrow.
                                    _Perdaycost = _Perdaycost + (Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount) / (Convert.ToInt32(EntMemberships[k].Validdays)));
                                }

                            }
                            ContractTotalDay = Convert.ToInt32(EntContractData.ContractEndDate.Subtract(EntContractData.ContractStartDate).TotalDays);

                            // The amount of each later installment. _Balanceamt is filled here and
                            // is used only by the installment invoice further down.
                            _InstallmentAmt = GetRecurringAmount(ref _Balanceamt);

                            // Days from the contract start up to the billing cycle date; a start
                            // 10 days before it gives 10.
                            int ActualDaysForProducts = Convert.ToInt32(BillingCycleDate.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays);

                            // Cost of the stub period at the summed rate: 10 days × 4 per day =
                            // 40.
                            totalEachmemcost = ActualDaysForProducts * _Perdaycost;

                            // Starts on or before this day of the month are billed as a prorated
                            // stub with the installment amount. Later starts go through the
                            // comparisons below, one of which also adds a full installment
                            // invoice.
                            if (DaysOfStart <= Convert.ToInt32(PercentageOf_Days_ForInstallment))
                            {
                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    AmountPaid = Convert.ToDecimal(Additionalpaymentamt);
                                }
                                // BillingAmt is zeroed so the loop can rebuild it from prorated
                                // amounts; _RecurringAmt keeps the amount from before proration.
                                _RecurringAmt = Convert.ToDecimal(BillingAmt);
                                BillingAmt = "0";
                                AddAdditionalpaymentamt = true;

                                for (int j = 0; j < EntMemberships.Length; j++)
                                {
                                    if (EntMemberships[j].Mepi_IsRecurring == true)
                                    {
                                        // The original base cost, Validdays, sessions and usable
                                        // days are read before the fields are overwritten, because
                                        // the proration below divides by the old Validdays.
                                        Baseccost = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost);
                                        Validdays = Convert.ToInt32(EntMemberships[j].Validdays);
                                        EachNoOfSession = Convert.ToInt32(EntMemberships[j].Mepi_NoOfSession);
                                        EachProdUsableDays = Convert.ToInt32(EntMemberships[j].Mepi_ProdUsableDays);
                                        EachExpdate = EntMemberships[j].Mepi_ExpiryDate;
                                        _Perdaycost = Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount) / (Convert.ToInt32(EntMemberships[j].Validdays));

                                        // The stub period starts at the contract start and runs
                                        // ActualDaysForProducts days, so expiry falls on the
                                        // billing cycle date when the gap is a whole number of
                                        // days.
                                        EntMemberships[j].Actdate = EntContractData.ContractStartDate.ToString();                                        
                                        EntMemberships[j].Validdays = ActualDaysForProducts.ToString();
                                        EntMemberships[j].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(ActualDaysForProducts).ToString();                                        
                                        EntMemberships[j].Expdate = EntContractData.ContractStartDate.AddDays(ActualDaysForProducts).ToString();

                                        // Scales the base cost to the stub: a base of 90 over
                                        // Validdays 30 with 10 actual days gives 30. This is
                                        // decimal arithmetic, so nothing is truncated here.
                                        EntMemberships[j].Mepi_BaseCost = ((Baseccost * ActualDaysForProducts) / Validdays).ToString();
                                        // Usable days and sessions use int arithmetic and
                                        // truncate: 8 sessions × 10 / 30 = 80 / 30 = 2.
                                        EntMemberships[j].Mepi_ProdUsableDays = ((ActualDaysForProducts * EachProdUsableDays) / Validdays).ToString();
                                        EntMemberships[j].Mepi_NoOfSession = ((ActualDaysForProducts * EachNoOfSession) / Validdays).ToString();
                                        // Applies the product discount to the prorated base: 30
                                        // with proDiscount 10 gives a discount of 3 and an actual
                                        // amount of 27, the same 3 stored as Mepi_DiscountAmount
                                        // below.
                                        Actualcost = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) - ((Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount)) / 100);
                                        EntMemberships[j].Mepi_ActualAmount = (Actualcost).ToString();
                                        EntMemberships[j].Mepi_DiscountPercent = EntMemberships[j].proDiscount;
                                        EntMemberships[j].Mepi_userdiscount = EntMemberships[j].proDiscount;
                                        EntMemberships[j].Mepi_DiscountAmount = ((Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount)) / 100).ToString();
                                        EntMemberships[j].Mepi_ProdValidDays = ((ActualDaysForProducts * EachProdUsableDays) / Validdays).ToString();

                                        AmountPaid = AmountPaid + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);

                                    }
                                    else
                                    {
                                        // Non-recurring products are not prorated. Only their
                                        // activation date moves to the contract start, and their
                                        // full amount goes to TotalAmountOfProducts.
                                        EntMemberships[j].Actdate = EntContractData.ContractStartDate.ToString();
                                        TotalAmountOfProducts = TotalAmountOfProducts + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                    }

                                    // Because BillingAmt was zeroed above, after the loop it holds
                                    // the prorated recurring amounts plus the unchanged
                                    // non-recurring ones, e.g. 27 + 50 = 77.
                                    BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount)).ToString();
                                }

                                // AmountPaid started at the additional payment, so the payment is
                                // additional + prorated recurring + non-recurring, e.g. 20 + 27 +
                                // 50 = 97.
                                EntPayment[0].Bipy_AmountPaid = (AmountPaid + TotalAmountOfProducts).ToString();
                                // The contract records _InstallmentAmt as its recurring amount,
                                // not the prorated bill total.
                                iresult = CreateMembershipBill_Contract(_InstallmentAmt, IsWorkflowApproval);
                                if (iresult > 0)
                                {
                                    // Same deposit rule as the first branch, based on the
                                    // installment amount.
                                    ContractDeposit(Convert.ToString(Convert.ToDecimal(_InstallmentAmt) * (MinimumInstallmentToBeDeposited - 1)));
                                }
                            }
                            else
                            {
                                // For a start after the cut-off day, the stub bill is chosen by
                                // comparing its prorated cost with the amount already billed plus
                                // the additional payment.
                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    AmountPaid = Convert.ToDecimal(Additionalpaymentamt);
                                }
                                // Both sides are rounded to posdecimal places, so differences
                                // below that precision count as equal. BillingAmt here is still
                                // the value the method was entered with.
                                if (Math.Round(totalEachmemcost, posdecimal) == Math.Round((Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(Additionalpaymentamt)), posdecimal))
                                {
                                    BillingAmt = "0";
                                    AddAdditionalpaymentamt = true;

                                    // Same proration as the earlier branch, with no rounding.
                                    for (int j = 0; j < EntMemberships.Length; j++)
                                    {
                                        if (EntMemberships[j].Mepi_IsRecurring == true)
                                        {
                                            Baseccost = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost);
                                            Validdays = Convert.ToInt32(EntMemberships[j].Validdays);
                                            EachNoOfSession = Convert.ToInt32(EntMemberships[j].Mepi_NoOfSession);
                                            EachProdUsableDays = Convert.ToInt32(EntMemberships[j].Mepi_ProdUsableDays);
                                            EachExpdate = EntMemberships[j].Mepi_ExpiryDate;
                                            _Perdaycost = Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount) / (Convert.ToInt32(EntMemberships[j].Validdays));

                                            EntMemberships[j].Actdate = EntContractData.ContractStartDate.ToString();
                                            EntMemberships[j].Validdays = ActualDaysForProducts.ToString();
                                            EntMemberships[j].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(ActualDaysForProducts).ToString();
                                            EntMemberships[j].Expdate = EntContractData.ContractStartDate.AddDays(ActualDaysForProducts).ToString();

                                            EntMemberships[j].Mepi_BaseCost = ((Baseccost * ActualDaysForProducts) / Validdays).ToString();
                                            EntMemberships[j].Mepi_ProdUsableDays = ((ActualDaysForProducts * EachProdUsableDays) / Validdays).ToString();
                                            EntMemberships[j].Mepi_NoOfSession = ((ActualDaysForProducts * EachNoOfSession) / Validdays).ToString();
                                            Actualcost = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) - ((Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount)) / 100);
                                            EntMemberships[j].Mepi_ActualAmount = (Actualcost).ToString();
                                            EntMemberships[j].Mepi_DiscountPercent = EntMemberships[j].proDiscount;
                                            EntMemberships[j].Mepi_userdiscount = EntMemberships[j].proDiscount;
                                            EntMemberships[j].Mepi_DiscountAmount = ((Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount)) / 100).ToString();
                                            EntMemberships[j].Mepi_ProdValidDays = ((ActualDaysForProducts * EachProdUsableDays) / Validdays).ToString();

                                            AmountPaid = AmountPaid + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);

                                        }
                                        else
                                        {
                                            EntMemberships[j].Actdate = EntContractData.ContractStartDate.ToString();
                                            TotalAmountOfProducts = TotalAmountOfProducts + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                        }

                                        BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount)).ToString();
                                    }

                                    EntPayment[0].Bipy_AmountPaid = (AmountPaid + TotalAmountOfProducts).ToString();
                                    // Unlike the other branches, the contract's recurring amount
                                    // here is the prorated bill total just computed.
                                    iresult = CreateMembershipBill_Contract(Convert.ToDecimal(BillingAmt), IsWorkflowApproval);
                                }
                                else if (Math.Round(Convert.ToDecimal(_RecurringAmtWithoutAdditional) + Convert.ToDecimal(Additionalpaymentamt), posdecimal) >= Math.Round(totalEachmemcost, posdecimal))
                                {
                                    BillingAmt = "0";
                                    AddAdditionalpaymentamt = true;

                                    for (int j = 0; j < EntMemberships.Length; j++)
                                    {
                                        if (EntMemberships[j].Mepi_IsRecurring == true)
                                        {
                                            Baseccost = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost);
                                            Validdays = Convert.ToInt32(EntMemberships[j].Validdays);
                                            EachNoOfSession = Convert.ToInt32(EntMemberships[j].Mepi_NoOfSession);
                                            EachProdUsableDays = Convert.ToInt32(EntMemberships[j].Mepi_ProdUsableDays);
                                            EachExpdate = EntMemberships[j].Mepi_ExpiryDate;
                                            _Perdaycost = Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount) / (Convert.ToInt32(EntMemberships[j].Validdays));

                                            EntMemberships[j].Actdate = EntContractData.ContractStartDate.ToString();
                                            EntMemberships[j].Validdays = ActualDaysForProducts.ToString();
                                            EntMemberships[j].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(ActualDaysForProducts).ToString();
                                            EntMemberships[j].Expdate = EntContractData.ContractStartDate.AddDays(ActualDaysForProducts).ToString();

                                            // This branch rounds the prorated base cost to
                                            // posdecimal places before the discount, and the next
                                            // sum adds rounded amounts, so the payment total is
                                            // rounded per membership.
                                            EntMemberships[j].Mepi_BaseCost = Convert.ToString(Math.Round(((Baseccost * ActualDaysForProducts) / Validdays), posdecimal));
                                            EntMemberships[j].Mepi_ProdUsableDays = ((ActualDaysForProducts * EachProdUsableDays) / Validdays).ToString();
                                            EntMemberships[j].Mepi_NoOfSession = ((ActualDaysForProducts * EachNoOfSession) / Validdays).ToString();
                                            Actualcost = Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) - ((Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount)) / 100);
                                            EntMemberships[j].Mepi_ActualAmount = (Actualcost).ToString();
                                            EntMemberships[j].Mepi_DiscountPercent = EntMemberships[j].proDiscount;
                                            EntMemberships[j].Mepi_userdiscount = EntMemberships[j].proDiscount;
                                            EntMemberships[j].Mepi_DiscountAmount = ((Convert.ToDecimal(EntMemberships[j].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[j].proDiscount)) / 100).ToString();
                                            EntMemberships[j].Mepi_ProdValidDays = ((ActualDaysForProducts * EachProdUsableDays) / Validdays).ToString();

                                            AmountPaid = AmountPaid + Convert.ToDecimal(Math.Round(Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount), posdecimal));

                                        }
                                        else
                                        {
                                            EntMemberships[j].Actdate = EntContractData.ContractStartDate.ToString();
                                            TotalAmountOfProducts = TotalAmountOfProducts + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount);
                                        }

                                        BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[j].Mepi_ActualAmount)).ToString();
                                    }

                                    EntPayment[0].Bipy_AmountPaid = (AmountPaid + TotalAmountOfProducts).ToString();
                                    // The stub bill records _InstallmentAmt on the contract; its
                                    // result is replaced by the installment invoice's result
                                    // below.
                                    iresult = CreateMembershipBill_Contract(_InstallmentAmt, IsWorkflowApproval);

                                    #region Monthly Installement Fees

                                    // Lowered so the installment invoice does not write the
                                    // additional payments again; UpdateAdditionalPayment makes no
                                    // write while the flag is false.
                                    AddAdditionalpaymentamt = false;                                    

                                    #region create installement invoice
                                    // Runs once with i = 0, giving a single full installment
                                    // period.
                                    for (int i = 0; i < 1; i++)
                                    {
                                        // The previous transaction was committed or rolled back
                                        // inside CreateMembershipBill_Contract, so the installment
                                        // invoice takes a new one from DataProvider.
                                        tran = DataProvider.GetTransaction();
                                        BillingAmt = _InstallmentAmt.ToString();
                                        // The balance filled by GetRecurringAmount becomes the
                                        // additional payment amount of the installment invoice,
                                        // and the amount paid equals the installment.
                                        Additionalpaymentamt = Convert.ToString(_Balanceamt);
                                        EntPayment[0].Bipy_AmountPaid = BillingAmt;
                                        // Resets each membership to a full first period from the
                                        // billing cycle date, the same dates as when the contract
                                        // starts on that date.
                                        for (int j = 0; j < EntMemberships.Length; j++)
                                        {
                                            EntMemberships[j].Actdate = BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * i).ToString();
                                            EntMemberships[j].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMemberships[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                            EntMemberships[j].Validdays = Convert.ToDateTime(EntMemberships[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[j].Actdate)).TotalDays.ToString();
                                        }

                                        for (int j = 0; j < EntMembershipsOrg.Length; j++)
                                        {
                                            EntMembershipsOrg[j].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * i).ToString();
                                            EntMembershipsOrg[j].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                            EntMembershipsOrg[j].Validdays = Convert.ToDateTime(EntMembershipsOrg[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[j].Actdate)).TotalDays.ToString();
                                        }

                                        ExternalBillno = string.Empty;
                                        ExternalReceiptno = string.Empty;
                                        if (this.ExternalBillingReq)
                                        {
                                            ExternalBillno = Guid.NewGuid().ToString();
                                            ExternalReceiptno = Guid.NewGuid().ToString();
                                        }
                                        // Both flags are raised only for this bill and cleared
                                        // when the call returns; if the call throws, they remain
                                        // set.
                                        OrgMemb = true;
                                        removeAddAdditionalpaymentamt = true;
                                        iresult = CreateMembershipBill_Contract(_InstallmentAmt, IsWorkflowApproval);
                                        OrgMemb = false;
                                        removeAddAdditionalpaymentamt = false;
                                    }
                                    #endregion
                                    #endregion
                                }
                                // Shared by both comparison branches. If neither matched, no bill
                                // was created, but iresult still holds the positive
                                // SaveContract_New result, so the deposit is still posted.
                                if (iresult > 0)
                                {
                                    ContractDeposit(Convert.ToString(Convert.ToDecimal(_InstallmentAmt) * (MinimumInstallmentToBeDeposited - 1)));
                                }
                            }

                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the try removes the contract through Proc_MemberContract_Delete
                // on the current tran and is then rethrown, so the 0 set here is never returned.
                iresult = 0;
                SqlHelper.ExecuteNonQuery(tran, "Proc_MemberContract_Delete", new object[] { MemberContractId, Memberid });
                throw ex;
            }
            return iresult;
        }

        /// <summary>
        /// Same sequence as the one-argument overload without the member-record refresh;
        /// CreateContract sends each of its bills through this overload.
        /// </summary>
        public int CreateMembershipBill_Contract(decimal RecurringAmt, bool IsWorkflowApproval)
        {
            int retvalue = 1;
            if (CreateMembershipBill())
            {
                UpdateContract(RecurringAmt);
                UpdateMemberProductInfo();

                // Commits the bill, the contract link and the product info together while the
                // connection is open.
                if (tran.Connection != null)
                {
                    if (tran.Connection.State == ConnectionState.Open)
                        tran.Commit();
                }
            }
            else
            {
                // Returns 0 only when an open connection allows the rollback; otherwise it returns
                // 1.
                if (tran.Connection != null)
                {
                    if (tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        retvalue = 0;
                    }
                }
            }


            return retvalue;
        }
        /// <summary>
        /// Writes the recurring settings of EntAdditionalPayments for bill Ins_BillingId to
        /// Proc_AdditionalPayment_Recurring_Update as one JSON parameter on tran. It returns true
        /// only when AddAdditionalpaymentamt is set, at least one payment is recurring and the
        /// procedure reports affected rows.
        /// </summary>
        public bool UpdateAdditionalPayment(int[] _AdditionalPayment)
        {
            bool result = false;
            bool isREcurring = false;
            // CreateContract raises this flag for its first and prorated bills and lowers it for
            // the installment invoice, which gates this write.
            if (AddAdditionalpaymentamt)
            {
                DataTable dt = new DataTable();

                dt.Columns.Add("adpy_payId");
                dt.Columns.Add("adpy_BillNo");
                dt.Columns.Add("adpy_tenantId");
                dt.Columns.Add("adpy_name");
                dt.Columns.Add("IsRecurring");
                dt.Columns.Add("RecurringAmount");
                dt.Columns.Add("RecurringPercentage");

                for (int i = 0; i < EntAdditionalPayments.Length; i++)
                {
                    DataRow dr = dt.NewRow();
                    // _AdditionalPayment is read in step with EntAdditionalPayments, so it must
                    // hold an id at every index of that array or an IndexOutOfRangeException is
                    // thrown.
                    dr["adpy_payId"] = _AdditionalPayment[i];
                    dr["adpy_BillNo"] = Ins_BillingId;
                    dr["adpy_tenantId"] = Tenantid;
                    dr["adpy_name"] = EntAdditionalPayments[i].adpy_Name;
                    // The boolean is stored as 0 or 1.
                    dr["IsRecurring"] = Convert.ToInt16(EntAdditionalPayments[i].IsRecurring);
                    dr["RecurringAmount"] = EntAdditionalPayments[i].RecurringAmount;
                    dr["RecurringPercentage"] = EntAdditionalPayments[i].RecurringPercentage;
                    dt.Rows.Add(dr);
                    if (EntAdditionalPayments[i].IsRecurring)
                        isREcurring = true;
                }
                int InsID = 0;                
                MySqlCommand command = new MySqlCommand();
                // Empty lists and lists with no recurring payment skip the database call. When any
                // payment is recurring, every row is sent, including non-recurring ones.
                if (dt.Rows.Count > 0 & isREcurring)
                {                    
                    command.Transaction = tran;
                    // Uses the transaction's own connection so the write becomes part of tran.
                    command.Connection = command.Transaction.Connection;
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "Proc_AdditionalPayment_Recurring_Update";


                    MySqlParameter param_p_tvpUpdateAdditionalPayment = null;
                    // Json.NET serializes the DataTable as an array of row objects keyed by column
                    // name; the procedure takes that JSON text as its only parameter.
                    param_p_tvpUpdateAdditionalPayment = new MySqlParameter("p_tvpUpdateAdditionalPayment",
                        JsonConvert.SerializeObject(dt));

                    command.Parameters.Add(param_p_tvpUpdateAdditionalPayment);
                    InsID = command.ExecuteNonQuery();                
                    // Success needs at least one affected row; zero affected rows returns false
                    // without an exception.
                    if (InsID > 0)
                        result = true;
                    
                }
            }
            return result;
        }

      
        /// <summary>
        /// Sends dt_MemberProductInfoId as one JSON parameter to Proc_MemberProductInfo_Update
        /// inside tran. It returns true only when rows are affected, and the table must be
        /// non-null.
        /// </summary>
        public bool UpdateMemberProductInfo()
        {
            bool result = false;
            int InsID = 0;            
            MySqlCommand command = new MySqlCommand();

            try
            {
                // An empty table skips the database call and returns false.
                if (dt_MemberProductInfoId.Rows.Count > 0)
                {
                    command.Transaction = tran;
                    command.Connection = command.Transaction.Connection;
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "Proc_MemberProductInfo_Update";
                    MySqlParameter param_p_tvpMemberProductInfo = null;
                    param_p_tvpMemberProductInfo = new MySqlParameter("p_tvpMemberProductInfo",
                        JsonConvert.SerializeObject(dt_MemberProductInfoId));

                    command.Parameters.Add(param_p_tvpMemberProductInfo);

                    InsID = command.ExecuteNonQuery();

                    if (InsID > 0)
                        result = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Inserts the rows of dt into recurring billing through
        /// Proc_RecurringBillingMembers_Insert on tran. An empty table returns false without a
        /// call.
        /// </summary>
        public bool RecurringBillingMembers_Insert(DataTable dt)
        {
            bool result = false;
            int InsID = 0;
            MySqlCommand command = new MySqlCommand();
            if (dt.Rows.Count > 0)
            {
                try
                {
                    command.Transaction = tran;
                    command.Connection = command.Transaction.Connection;
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "Proc_RecurringBillingMembers_Insert";

                    // Names three date columns and one bit column for
                    // Common.FormatDataTableColumn, whose returned table replaces dt before
                    // serialization.
                    Dictionary<Common.DbDataType, string[]> DateTimes = new Dictionary<Common.DbDataType, string[]>();
                    DateTimes.Add(Common.DbDataType.DateTime, new string[] { "EffectiveDate", "CreatedDate", "NextInstallmentDate" });
                    DateTimes.Add(Common.DbDataType.Bit, new string[] { "BillCreated" });

                    dt = Common.FormatDataTableColumn(DateTimes, dt);

                    command.Parameters.Add(new MySqlParameter("p_tvpRecurringBillingMembers", JsonConvert.SerializeObject(dt)));

                    InsID = command.ExecuteNonQuery();

                    // True once the procedure has run, whatever number of rows it reports.
                    result = true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends dt as JSON to Proc_RecurringBillingMembers_Cancel on tran with no column
        /// formatting. It returns false for an empty table and true once the call has run.
        /// </summary>
        public bool RecurringBillingMembers_Cancel(DataTable dt)
        {
            bool result = false;
            int InsID = 0;
            MySqlCommand command = new MySqlCommand();            
            if (dt.Rows.Count > 0)
            {
                try
                {
                    command.Transaction = tran;
                    command.Connection = command.Transaction.Connection;
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "Proc_RecurringBillingMembers_Cancel";
                    MySqlParameter param_p_tvpRecurringBillingMembers_Cancel = null;
                    param_p_tvpRecurringBillingMembers_Cancel = new MySqlParameter("p_tvpRecurringBillingMembers_Cancel",
                        JsonConvert.SerializeObject(dt));

                    command.Parameters.Add(param_p_tvpRecurringBillingMembers_Cancel);

                    InsID = command.ExecuteNonQuery();
                    result = true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return result;
        }

        /// <summary>
        /// Links each id in Ins_MemberProductInfoids to MemberContractId and Ins_BillingId with
        /// RecurringAmt, making one procedure call per id. It returns 0 when there is no contract
        /// id or the id array is empty.
        /// </summary>
        public int UpdateContract(decimal RecurringAmt)
        {            
            int rowaffected = 0;
            try
            {
                if(MemberContractId > 0)
                {
                    for(int i = 0; i < Ins_MemberProductInfoids.Length; i++)
                    {
                        // Only the last call's count is returned: three ids affecting 1, 1 and 0
                        // rows return 0.
                        rowaffected = 0;
                        rowaffected = SqlHelper.ExecuteNonQuery(tran, "proc_contract_update", new MySqlParameter("@ContractId",
                                                    MemberContractId),
                                                    new MySqlParameter("@BillingId",
                                                    Ins_BillingId),
                                                    new MySqlParameter("@MemberProductInfoId",
                                                    Ins_MemberProductInfoids[i]),
                                                    new MySqlParameter("@RecurringAmt",
                                                    RecurringAmt));
                    }
                }                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rowaffected;
        }

        /// <summary>
        /// Links bill Ins_BillingId to MemberContractId for the member, tenant and BillAtId in one
        /// call. It returns the affected row count, or 0 when there is no contract id.
        /// </summary>
        public int UpdateContractidinbilling()
        {
            int rowaffected = 0;
            try
            {
                if (MemberContractId > 0)
                {
                        rowaffected = 0;
                        rowaffected = SqlHelper.ExecuteNonQuery(tran, "Proc_updatecontractidinbilling", new MySqlParameter("@ContractId",
                                                    MemberContractId),
                                                    new MySqlParameter("@BillingId",
                                                    Ins_BillingId),
                                                    new MySqlParameter("@memberid",
                                                    Memberid),
                                                    new MySqlParameter("@Tenantid",
                                                    Tenantid),
                                                    new MySqlParameter("@BillAtId",
                                                    BillAtId)
                                                    );
                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rowaffected;

        }
        #endregion

    }
}
