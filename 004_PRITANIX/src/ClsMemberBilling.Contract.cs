/*
 * Creates a member's contract and its first bills. CreateContract validates and saves the
 * contract, then takes one of two paths: a single bill when the contract starts exactly on
 * BillingCycleDate, or a prorated path otherwise. Both paths pass data through instance state,
 * such as BillingAmt, Additionalpaymentamt, AddAdditionalpaymentamt, EntAdditionalPayments, the
 * membership arrays and tran. The code sets these fields just before each helper call, so the
 * order of those calls matters. On any exception inside the try block, the saved contract is
 * deleted through tran and the exception is rethrown.
 */
namespace PRITANIX
{
    using NORROFEN;
    using AldeRix.CylaRio;
    using Microsoft.ApplicationBlocks.Data;
    using MySql.Data.MySqlClient;
    using System;
    using System.Data;
    using System.Linq;

    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Returns the result of the last save or bill step, which the code treats as success when
        /// it is above 0. It returns 0 when validation fails or when the prorated amounts fall
        /// short of the pre-cycle price.
        /// </summary>
        public int CreateContract()
        {
            int r = 0;
            int startDayOfMonth;
            DateTime ContractStartDate = Convert.ToDateTime(EntContractData.ContractStartDate);
            startDayOfMonth = ContractStartDate.Day;
            // This rounding, like the date parse above it, runs before the try block, so a
            // non-numeric value throws without reaching the delete in the catch.
            Additionalpaymentamt = Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal).ToString();
            try
            {
                if (SaveContract_Validate())
                {
                    decimal adjustDecimalsTotal = 0;
                    decimal RecurringAmount = 0;
                    decimal oneTimeAmt = 0;
                    decimal TotalAmountPaid = 0;
                    decimal SplitPaymentTotalAMT = 0;

                    // Deposit payments are left out of EntAdditionalPayments here; they are
                    // handled only through ContractDeposit after a successful bill.
                    EntAdditionalPayments = _AllAdditionalPayment.Where(o => !o.isDepositePayment).ToArray();

                    r = SaveContract_New();               // Save contract

                    if (r > 0)
                    {
                        // GetRecurringAmount returns the one-time amount and fills RecurringAmount
                        // through its ref argument; the one-time amount is then rounded to
                        // posdecimal places.
                        oneTimeAmt = GetRecurringAmount(ref RecurringAmount);
                        oneTimeAmt = Convert.ToDecimal(Math.Round(oneTimeAmt, posdecimal));
                        int CompareResult = DateTime.Compare(Convert.ToDateTime(EntContractData.ContractStartDate), this.BillingCycleDate);



                        // Compare gives 0 only when the start date equals BillingCycleDate
                        // exactly, including time of day; only then is proration skipped.
                        if (CompareResult == 0)
                        {
                            r = createContract_WOPro(ref adjustDecimalsTotal, ref RecurringAmount, ref SplitPaymentTotalAMT, ref TotalAmountPaid);
                        }
                        else
                        {
                            string Recalculateprice = string.Empty;
                            int tdays = 0;
                            decimal BeforeCyclePrice = 0;
                            decimal AfterCycleINitialAmt = 0;
                            decimal InitialInstallmentAmt = Convert.ToDecimal(BillingAmt);
                            decimal BillingPrice = 0;
                            AddAdditionalpaymentamt = true;
                            Recalculateprice = string.Empty;
                            // BillingPrice becomes a per-day rate: each recurring membership's
                            // actual amount is divided by its Validdays, and the results are
                            // summed. For example, 300 over 30 days plus 60 over 30 days gives 12
                            // per day. A Validdays of 0 makes the division throw, which falls into
                            // the catch.
                            for (int a = 0; a < EntMemberships.Length; a++)
                            {
                                if (Convert.ToBoolean(EntMemberships[a].Mepi_IsRecurring))
                                {
                                    BillingPrice = BillingPrice + Convert.ToDecimal((Convert.ToDecimal(EntMemberships[a].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[a].Validdays)));
                                }
                            }
                            tdays = Convert.ToInt32((Convert.ToDateTime(EntContractData.ContractEndDate).Subtract(Convert.ToDateTime(EntContractData.ContractStartDate))).TotalDays);
                            // bilcyc is the span from the start date to BillingCycleDate, rounded
                            // to whole days. BeforeCyclePrice is that span times the daily rate,
                            // so 10 days at 12 gives 120.
                            int bilcyc = Convert.ToInt32(Convert.ToDateTime(this.BillingCycleDate).Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays);
                            BeforeCyclePrice = Convert.ToDecimal(bilcyc) * BillingPrice;
                            // BillingAmt is reset before the proration helpers run, but
                            // InitialInstallmentAmt still holds the value it had before this
                            // reset.
                            BillingAmt = "0";


                            AddAdditionalpaymentamt = true;
                            SetProMemberShip(ref adjustDecimalsTotal, ref TotalAmountPaid);
                            AfterCycleINitialAmt = SetAdditionalPaymentAmount((RecurringAmount), false, ref adjustDecimalsTotal, ref AddAdditionalpaymentamt);
                            SetSplitBillingPayment(adjustDecimalsTotal + AfterCycleINitialAmt + TotalAmountPaid); //Additional + split
                            // If the start day of the month is at or below
                            // PercentageOf_Days_ForInstallment, one bill covers both the recurring
                            // and the one-time amounts, with no separate cycle bill.
                            if (startDayOfMonth <= Convert.ToInt32(PercentageOf_Days_ForInstallment))
                            {
                                r = CreateMembershipBill_Contract((RecurringAmount + oneTimeAmt)); // add recurring amount for one time installment
                                if (r > 0)
                                    ContractDeposit(true);
                            }
                            else
                            {
                                // Compares BillingAmt, as left by the helpers, plus the additional
                                // payment with the pre-cycle price, both rounded to posdecimal. If
                                // they are equal, one bill is made. If the initial installment
                                // covers the price, a first bill plus a cycle bill are made.
                                // Otherwise r is 0, and no bill and no deposit are made.
                                if (Math.Round(BeforeCyclePrice, posdecimal) == Math.Round(Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal))
                                {
                                    r = CreateMembershipBill_Contract(Convert.ToDecimal(BillingAmt) + (RecurringAmount));
                                }
                                else if ((Math.Round(Convert.ToDecimal(InitialInstallmentAmt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal)) >= Math.Round(BeforeCyclePrice, posdecimal))
                                {

                                    r = CreateMembershipBill_Contract((RecurringAmount + oneTimeAmt)); // add recurring amount for one time installment

                                    // The body runs at most once, with mon at 0, and only if the
                                    // first bill succeeded. mon still scales the dates, so each
                                    // period starts on BillingCycleDate.
                                    for (int mon = 0; r > 0 && mon < 1; mon++)
                                    {
                                        // The cycle bill gets a fresh transaction from
                                        // DataProvider, stored in the shared tran field.
                                        tran = DataProvider.GetTransaction();

                                        for (int d = 0; d < EntMemberships.Length; d++)
                                        {
                                            // With BillingCycleDate on the 1st of a 31-day month
                                            // and Prod_ProductMonth 1, Actdate is that day and the
                                            // expiry is the last day of the month. Validdays is
                                            // then 30.
                                            EntMemberships[d].Actdate = this.BillingCycleDate.AddMonths(EntMemberships[d].Prod_ProductMonth * (mon)).ToString();
                                            EntMemberships[d].Mepi_ExpiryDate = this.BillingCycleDate.AddMonths(EntMemberships[d].Prod_ProductMonth * (mon + 1)).AddDays(-1).ToString();
                                            EntMemberships[d].Validdays = Convert.ToDateTime(EntMemberships[d].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[d].Actdate)).TotalDays.ToString();

                                        }
                                        // The same period is applied to EntMembershipsOrg, so both
                                        // membership arrays describe the same cycle.
                                        for (int d = 0; d < EntMembershipsOrg.Length; d++)
                                        {
                                            EntMembershipsOrg[d].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[d].Prod_ProductMonth * (mon)).ToString();
                                            EntMembershipsOrg[d].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMembershipsOrg[d].Prod_ProductMonth * (mon + 1)).AddDays(-1).ToString();
                                            EntMembershipsOrg[d].Validdays = Convert.ToDateTime(EntMembershipsOrg[d].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[d].Actdate)).TotalDays.ToString();

                                        }
                                        // The cycle bill carries only recurring additional
                                        // payments, and BillingAmt becomes the sum of the
                                        // recurring memberships' Mepi_RecurringPrice.
                                        EntAdditionalPayments = _AllAdditionalPayment.Where(o => o.IsRecurring).ToArray();
                                        decimal InstallmentRecAmt = EntMemberships.Where(o => o.Mepi_IsRecurring).Select(o => Convert.ToDecimal(o.Mepi_RecurringPrice)).Sum();
                                        BillingAmt = Convert.ToString(InstallmentRecAmt);
                                        // adjustDecimalsTotal is reset to the one-time amount and
                                        // AddAdditionalpaymentamt to false before
                                        // SetAdditionalPaymentAmount is called in recurring mode.
                                        adjustDecimalsTotal = oneTimeAmt;
                                        AddAdditionalpaymentamt = false;
                                        AfterCycleINitialAmt = SetAdditionalPaymentAmount((RecurringAmount), true, ref adjustDecimalsTotal, ref AddAdditionalpaymentamt);
                                        ExternalBillno = string.Empty;
                                        ExternalReceiptno = string.Empty;
                                        // New GUIDs fill the external bill and receipt numbers
                                        // only when ExternalBillingReq is set; otherwise both stay
                                        // empty.
                                        if (ExternalBillingReq)
                                        {
                                            ExternalBillno = Guid.NewGuid().ToString();
                                            ExternalReceiptno = Guid.NewGuid().ToString();
                                        }
                                        SetSplitBillingPayment(adjustDecimalsTotal);
                                        // OrgMemb is true only around this bill call and is
                                        // cleared again right after it.
                                        OrgMemb = true;
                                        removeAddAdditionalpaymentamt = false;
                                        r = CreateMembershipBill_Contract((RecurringAmount + oneTimeAmt));
                                        OrgMemb = false;

                                    }
                                }
                                else
                                {
                                    r = 0;
                                }
                                if (r > 0) ContractDeposit(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                r = 0;
                // Deletes the contract by MemberContractId and Memberid using whatever transaction
                // tran holds when the failure occurs.
                SqlHelper.ExecuteNonQuery(tran, "Proc_MemberContract_Delete", MemberContractId, Memberid);
                throw ex;
            }
            return r;
        }

        /// <summary>
        /// Bills a contract that starts on the billing-cycle date. The parameter named oneTimeAmt
        /// receives CreateContract's SplitPaymentTotalAMT and serves as the start value of a sum of
        /// every membership's Mepi_ActualAmount; that sum becomes BillingAmt. TotalAmountPaid takes
        /// Additionalpaymentamt when that value is non-empty. The bill is made for the value
        /// GetRecurringAmount returns, and RecurringAdditionalAmt is filled through its ref
        /// argument.
        /// </summary>
        private int createContract_WOPro(ref decimal adjustDecimalsTotal, ref decimal RecurringAdditionalAmt, ref decimal oneTimeAmt, ref decimal TotalAmountPaid)
        {
            int r;
            decimal Recurringamt = 0;
            AddAdditionalpaymentamt = true;
            oneTimeAmt = EntMemberships.Aggregate(oneTimeAmt, (total, mepi) => total + Convert.ToDecimal(mepi.Mepi_ActualAmount));

            Recurringamt = GetRecurringAmount(ref RecurringAdditionalAmt);
            TotalAmountPaid = string.IsNullOrEmpty(Additionalpaymentamt) ? TotalAmountPaid : Convert.ToDecimal(Additionalpaymentamt);
            BillingAmt = oneTimeAmt.ToString();
            ExternalBillno = string.Empty;
            ExternalReceiptno = string.Empty;
            if (ExternalBillingReq)
            {
                ExternalBillno = Guid.NewGuid().ToString();
                ExternalReceiptno = Guid.NewGuid().ToString();
            }
            r = CreateMembershipBill_Contract(Recurringamt);

            return r;
        }

        /// <summary>
        /// Builds a payment record with a zero amount and type "Na", with the current time in
        /// Bipy_col10. It copies the creation date and creator from EntPayment[0], so EntPayment
        /// must hold at least one entry or the indexing throws.
        /// </summary>
        private ClsPaymentData Get_CanceledPayment()
        {
            return new ClsPaymentData
                   {
                       Bipy_AmountPaid = "0.00",
                       Bipy_PaymentType = "Na",
                       Bipy_col10 = DateTime.Now.ToString(),
                       Bipy_CreatedDate = EntPayment[0].Bipy_CreatedDate,
                       Bipy_Createdby = EntPayment[0].Bipy_Createdby
                   };
        }
    }
}
