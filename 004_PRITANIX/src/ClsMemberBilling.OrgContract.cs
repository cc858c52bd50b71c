/*
 * Creates an organisation membership contract and its opening bills: after validation and saving,
 * it prices the memberships and extra charges, splits that total over the original payment lines,
 * and calls CreateMembershipBill_Contract and then ContractDeposit. The path depends on how the
 * contract start date relates to BillingCycleDate. An equal date bills one full product period.
 * Otherwise the days up to BillingCycleDate are prorated, and in one case a second, recurring bill
 * follows. Every step reads and rewrites shared instance state (EntMemberships, EntPayment,
 * BillingAmt, the additional-payment arrays), so each bill call sees what the steps before it left
 * there. If anything inside the try throws, Proc_MemberContract_Delete is run for MemberContractId
 * and Memberid and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        #region Create Contract

        /// <summary>
        /// Returns 0 when SaveContract_Validate fails. Otherwise it returns the result of the last
        /// save or bill call on the path taken. Each payment loop indexes EntPayment by positions
        /// taken from EntPaymentOrg, so EntPayment must be at least as long as EntPaymentOrg.
        /// </summary>
        public int CreateContract_Org()
        {
            // Starts at 0 so that a contract failing validation reports 0 without anything being
            // saved.
            int returnValue = 0;
            int startDayOfMonth;

            // The day number (1 to 31) of the contract start. It is compared with
            // PercentageOf_Days_ForInstallment later to choose between the prorating branches.
            startDayOfMonth = System.Convert.ToInt32(Convert.ToDateTime(EntContractData.ContractStartDate).Day);
            // Normalises the additional amount to posdecimal places with Math.Round's default
            // to-even rounding, e.g. "12.345" with posdecimal 2 becomes "12.34". This runs before
            // the try, so a value Convert.ToDecimal cannot parse throws here and the
            // contract-delete step in the catch is not reached.
            Additionalpaymentamt = (Math.Round(System.Convert.ToDecimal(Additionalpaymentamt), posdecimal)).ToString();
            // Takes the dictionary from GetBillCount and adds one entry per original payment line,
            // keyed "0", "1", … by position, holding that line's paid amount.
            IDictionary<string, object> myDictionary = GetBillCount();

            for (int kk = 0; kk < EntPaymentOrg.Length; kk++)
            {
                myDictionary.Add(kk.ToString(), EntPaymentOrg[kk].Bipy_AmountPaid);
            }

            // Only the steps from here on are covered by the catch that deletes the contract; the
            // preparation above is not.
            try
            {
                // When validation fails, nothing is saved and the method falls through to return
                // 0.
                if (SaveContract_Validate())
                {
                    decimal sum = 0;
                    decimal InstallmentAmount = 0;
                    decimal membershipPrice = 0;
                    decimal additionalPrice = 0;
                    decimal recurringPercentage = 0;
                    // The deposit calls multiply an installment by
                    // (MinimumInstallmentToBeDeposited - 1). Raising 1 to 2 makes that factor 1,
                    // so at least one installment is deposited; a value of 3 stays 3 and deposits
                    // two.
                    if (MinimumInstallmentToBeDeposited == 1)
                    {
                        MinimumInstallmentToBeDeposited = MinimumInstallmentToBeDeposited + 1;
                    }
                    // Deposit-type additional payments are dropped here, so the bills below price
                    // only the non-deposit extras.
                    EntAdditionalPayments = _AllAdditionalPayment.Where(o => o.isDepositePayment != true).ToArray();
                    // Persists the contract first. The billing work runs only when this returns a
                    // positive value; otherwise that value is returned as is.
                    returnValue = SaveContract_New();

                    if (returnValue > 0)
                    {
                        // DateTime.Compare checks the full value including the time of day, so
                        // this branch needs the start and the billing cycle date to be exactly
                        // equal.
                        int result = DateTime.Compare(Convert.ToDateTime(EntContractData.ContractStartDate), BillingCycleDate);
                        if (result == 0)
                        {
                            InstallmentAmount = 0;
                            AddAdditionalpaymentamt = true;
                            // This loop body runs once with i = 0, so the AddMonths(... * i) calls
                            // below give BillingCycleDate itself as the activation date.
                            for (int i = 0; i < 1; i++)
                            {
                                for (int k = 0; k < EntMemberships.Length; k++)
                                {
                                    // Example: BillingCycleDate 1 Jan with Prod_ProductMonth 1
                                    // gives Actdate 1 Jan, expiry 1 Feb minus one day = 31 Jan,
                                    // and Validdays "30" (the difference in whole days).
                                    EntMemberships[k].Actdate = BillingCycleDate.AddMonths(EntMemberships[k].Prod_ProductMonth * i).ToString();
                                    EntMemberships[k].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMemberships[k].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                    EntMemberships[k].Validdays = Convert.ToDateTime(EntMemberships[k].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[k].Actdate)).TotalDays.ToString();
                                    // membershipPrice adds the ActualAmount of both membership
                                    // arrays, so the bill total covers members and organisation
                                    // entries together.
                                    membershipPrice = membershipPrice + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount);
                                }
                                for (int j = 0; j < EntMembershipsOrg.Length; j++)
                                {
                                    EntMembershipsOrg[j].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * i).ToString();
                                    EntMembershipsOrg[j].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                    EntMembershipsOrg[j].Validdays = Convert.ToDateTime(EntMembershipsOrg[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[j].Actdate)).TotalDays.ToString();
                                    membershipPrice = membershipPrice + Convert.ToDecimal(EntMembershipsOrg[j].Mepi_ActualAmount);
                                }
                                // GetRecurringAmount also fills recurringPercentage through the
                                // ref argument. Its return value is the installment amount that is
                                // billed and later multiplied for the deposit.
                                InstallmentAmount = GetRecurringAmount(ref recurringPercentage);
                                // With no additional amount, additionalPrice stays 0 and only
                                // memberships are billed.
                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    additionalPrice = Convert.ToDecimal(Additionalpaymentamt);
                                }
                                sum = 0;
                                for (int k = 0; k <= (EntPaymentOrg.Length - 1); k++)
                                {
                                    // Guards the division. When membershiptotal is not positive,
                                    // the line keeps whatever EntPayment already held before
                                    // truncation and the remainder step.
                                    if (Convert.ToDecimal(membershiptotal) > 0)
                                    {
                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString((Convert.ToDecimal(EntPaymentOrg[k].Bipy_AmountPaid) * (additionalPrice + membershipPrice)) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                                    }
                                    // Whole units only for every line but the last; the cut-off
                                    // fractions end up on the last line.
                                    EntPayment[k].Bipy_AmountPaid = Math.Truncate(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid)).ToString();
                                    // The last line receives total minus the sum of the earlier
                                    // lines, so the lines always add up exactly to additionalPrice
                                    // + membershipPrice.
                                    if (k == EntPaymentOrg.Length - 1)
                                    {
                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(additionalPrice + membershipPrice - sum, posdecimal));
                                    }
                                    else
                                    {
                                        sum = sum + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid);
                                    }
                                    EntPayment[k].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid), posdecimal).ToString();
                                    // Accumulates onto the line's running bill total, treating an
                                    // empty value as 0, rather than replacing it.
                                    EntPayment[k].Bipy_TotalAmountPaidInBill = Convert.ToString((Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[k].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[k].Bipy_TotalAmountPaidInBill)) + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid));

                                }
                                // BillingAmt holds the membership price only; additional charges
                                // travel separately through additionalPrice and the payment lines.
                                BillingAmt = membershipPrice.ToString();
                                ExternalBillno = string.Empty;
                                ExternalReceiptno = string.Empty;
                                // When external billing is required, each bill gets fresh GUIDs as
                                // external bill and receipt numbers; otherwise both stay empty.
                                if (ExternalBillingReq)
                                {
                                    ExternalBillno = Guid.NewGuid().ToString();
                                    ExternalReceiptno = Guid.NewGuid().ToString();
                                }
                                // Creates the bill from the shared state set above;
                                // InstallmentAmount is passed as the recurring amount.
                                returnValue = CreateMembershipBill_Contract(InstallmentAmount);
                            }

                            // The deposit is booked only after a successful bill, e.g.
                            // InstallmentAmount 500 with MinimumInstallmentToBeDeposited 2
                            // deposits 500.
                            if (returnValue > 0)
                            {
                                ContractDeposit(Convert.ToString(InstallmentAmount * (MinimumInstallmentToBeDeposited - 1)));
                            }
                        }

                        else
                        {
                            MinimumInstallmentToBeDeposited = MinimumInstallmentToBeDeposited;
                            int noOfInstallment = 0;
                            decimal actualAmount = 0;
                            decimal val = 0;
                            decimal addnlAmount = 0;
                            int totalValue = 0;
                            // Snapshot of BillingAmt before any branch below resets and rebuilds
                            // it. It is used in the comparison that selects the recurring
                            // second-bill branch.
                            decimal membershipValue = System.Convert.ToDecimal(BillingAmt);
                            decimal baseCost = 0;
                            decimal actualMemberPrice = 0;
                            int validDays = 0;
                            int validSessions = 0;
                            int usableDays = 0;
                            string membExpDate;

                            // Calculation for ammount

                            for (int i = 0; i < EntMemberships.Length; i++)
                            {
                                // Builds a combined per-day rate of all recurring memberships,
                                // e.g. ActualAmount 300 over Validdays "30" adds 10 per day. A
                                // Validdays of 0 throws DivideByZeroException, which the catch
                                // turns into a contract delete.
                                if (EntMemberships[i].Mepi_IsRecurring == true)
                                {
                                    actualAmount = actualAmount + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);
                                }
                            }


                            noOfInstallment = System.Convert.ToInt32((EntContractData.ContractEndDate).Subtract(EntContractData.ContractStartDate).TotalDays);
                            // The recurring amount from GetRecurringAmount; recurringPercentage is
                            // filled as a side effect and added to this wherever a bill is created
                            // in these branches.
                            addnlAmount = GetRecurringAmount(ref recurringPercentage);
                            // Days from the contract start up to BillingCycleDate; Convert.ToInt32
                            // rounds the double to the nearest whole number. Example: start 20
                            // Jan, cycle 1 Feb gives 12.
                            totalValue = Convert.ToInt32((BillingCycleDate).Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays);
                            // Prorated value of the first partial period, e.g. 12 days × 10 per
                            // day = 120.
                            val = totalValue * actualAmount;

                            // The start day number is compared directly with this setting. Start
                            // days up to it take this branch, which prorates every recurring
                            // membership for the short first period.
                            if (startDayOfMonth <= System.Convert.ToInt32(this.PercentageOf_Days_ForInstallment))
                            {
                                // The previous BillingAmt is kept as the installment amount, then
                                // BillingAmt is reset to "0" so the loop can rebuild it from the
                                // prorated prices.
                                InstallmentAmount = System.Convert.ToDecimal(BillingAmt);
                                BillingAmt = "0";
                                AddAdditionalpaymentamt = true;
                                for (int i = 0; i < EntMemberships.Length; i++)
                                {
                                    // Recurring memberships are cut down to the partial period.
                                    // Non-recurring ones keep their full price and only get the
                                    // contract start as activation date.
                                    if (EntMemberships[i].Mepi_IsRecurring == true)
                                    {
                                        baseCost = System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost);
                                        // The original period length is read before Validdays is
                                        // overwritten below; every prorating ratio divides by it.
                                        validDays = System.Convert.ToInt32(EntMemberships[i].Validdays);
                                        validSessions = System.Convert.ToInt32(EntMemberships[i].Mepi_NoOfSession);
                                        usableDays = System.Convert.ToInt32(EntMemberships[i].Mepi_ProdUsableDays);
                                        membExpDate = EntMemberships[i].Mepi_ExpiryDate;
                                        actualAmount = System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);

                                        // The new period runs from the contract start for
                                        // totalValue days, so its expiry falls on the same
                                        // calendar day as BillingCycleDate.
                                        EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                                        EntMemberships[i].Validdays = totalValue.ToString();
                                        EntMemberships[i].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(totalValue).ToString();
                                        EntMemberships[i].Expdate = EntContractData.ContractStartDate.AddDays(totalValue).ToString();

                                        // Decimal proration of the base cost, e.g. 300 × 12 / 30 =
                                        // 120.
                                        EntMemberships[i].Mepi_BaseCost = (baseCost * totalValue / validDays).ToString();
                                        // Integer arithmetic truncates: 8 sessions over 30 days
                                        // for 12 days gives 96 / 30 = 3.
                                        EntMemberships[i].Mepi_ProdUsableDays = (totalValue * usableDays / validDays).ToString();
                                        EntMemberships[i].Mepi_NoOfSession = (totalValue * validSessions / validDays).ToString();

                                        // Applies proDiscount as a percentage of the prorated base
                                        // cost, e.g. 120 with 10 gives 120 − 12 = 108. The same
                                        // discount is copied into the discount fields below.
                                        actualMemberPrice = System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) - ((System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * System.Convert.ToDecimal(EntMemberships[i].proDiscount)) / 100);
                                        EntMemberships[i].Mepi_ActualAmount = actualMemberPrice.ToString();

                                        EntMemberships[i].Mepi_DiscountPercent = EntMemberships[i].proDiscount;
                                        EntMemberships[i].Mepi_userdiscount = EntMemberships[i].proDiscount;
                                        EntMemberships[i].Mepi_DiscountAmount = ((System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * System.Convert.ToDecimal(EntMemberships[i].proDiscount)) / 100).ToString();
                                        EntMemberships[i].Mepi_ProdValidDays = (totalValue * usableDays / validDays).ToString();
                                        // Prorated recurring amounts go into additionalPrice,
                                        // while non-recurring full prices go into membershipPrice;
                                        // both reach the payment split.
                                        additionalPrice = additionalPrice + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                                    }
                                    else
                                    {
                                        EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                                        membershipPrice = membershipPrice + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                                    }
                                    // BillingAmt becomes the sum of all ActualAmount values after
                                    // proration; the percentage-based charges below are computed
                                    // from it.
                                    BillingAmt = (System.Convert.ToDecimal(BillingAmt) + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount)).ToString();
                                }
                                decimal additionalAmt = 0;
                                // Extra charges are recomputed only when an additional amount is
                                // present; otherwise additionalAmt stays 0.
                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    string type = string.Empty;

                                    for (int i = 0; i <= (EntAdditionalPayments.Length - 1); i++)
                                    {
                                        // For recurring extras, the value returned through
                                        // recurringPercentage is stored as RecurringAmount and the
                                        // item's own computed amount as RecurringPercentage.
                                        if (EntAdditionalPayments[i].IsRecurring == true)
                                        {
                                            EntAdditionalPayments[i].RecurringAmount = recurringPercentage;
                                            EntAdditionalPayments[i].RecurringPercentage = System.Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                                        }
                                    }
                                    // Fixed and variable charges are taken at face value; the type
                                    // match is case-insensitive because of ToLower.
                                    additionalAmt = EntAdditionalPayments.Where(o => System.Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt" || System.Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt").Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();

                                    // Every other charge type is computed by caluclateTax on the
                                    // prorated BillingAmt. The result is written to
                                    // EntAdditionalPayments at the same index i, so the two arrays
                                    // are paired by position.
                                    for (int i = 0; i <= (EntAdditionalPaymentsOrg.Length - 1); i++)
                                    {
                                        type = System.Convert.ToString(EntAdditionalPaymentsOrg[i].adpy_comuteType).ToLower();
                                        if (type != "fixed amt" && type != "variable amt")
                                        {
                                            // A one-element array makes caluclateTax compute just
                                            // this single charge.
                                            AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] entAdditionalPayment = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[1];
                                            entAdditionalPayment[0] = EntAdditionalPaymentsOrg[i];
                                            EntAdditionalPayments[i].adpy_comuteAmount = System.Convert.ToString(Math.Round(caluclateTax(System.Convert.ToDecimal(BillingAmt), 0, entAdditionalPayment), posdecimal));
                                            additionalPrice = additionalPrice + Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                                        }
                                    }
                                }
                                // Same proportional split as in the equal-date branch, but with no
                                // truncation to whole units. The total now includes additionalAmt,
                                // and the last line still takes the remainder.
                                sum = 0;
                                for (int i = 0; i <= (EntPaymentOrg.Length - 1); i++)
                                {
                                    if (Convert.ToDecimal(membershiptotal) > 0)
                                    {
                                        EntPayment[i].Bipy_AmountPaid = Convert.ToString((Convert.ToDecimal(EntPaymentOrg[i].Bipy_AmountPaid) * (additionalPrice + additionalAmt + membershipPrice)) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                                    }
                                    if (i == EntPaymentOrg.Length - 1)
                                    {
                                        EntPayment[i].Bipy_AmountPaid = Convert.ToString(Math.Round(additionalPrice + membershipPrice + additionalAmt - sum, posdecimal));
                                    }
                                    else
                                    {
                                        sum = sum + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid);
                                    }
                                    EntPayment[i].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid), posdecimal).ToString();
                                    EntPayment[i].Bipy_TotalAmountPaidInBill = Convert.ToString((Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[i].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[i].Bipy_TotalAmountPaidInBill)) + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid));

                                }
                                // The recurring amount passed to the bill is addnlAmount plus the
                                // value GetRecurringAmount placed in recurringPercentage.
                                returnValue = CreateMembershipBill_Contract(addnlAmount + recurringPercentage);
                                if (returnValue > 0)
                                {
                                    // Deposits addnlAmount times (MinimumInstallmentToBeDeposited
                                    // − 1), and only after a successful bill.
                                    ContractDeposit(Convert.ToString(Convert.ToDecimal(addnlAmount) * (MinimumInstallmentToBeDeposited - 1)));
                                }
                            }
                            else
                            {
                                // First Installment should be Fixed

                                if (Math.Round((val), posdecimal) == Math.Round((Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(Additionalpaymentamt)), posdecimal))
                                {
                                    // Reached when the start day is past the threshold and the
                                    // prorated value equals the full price plus the additional
                                    // amount at posdecimal places, e.g. val 120 against BillingAmt
                                    // 100 and additional 20. The first installment is then billed
                                    // with the same proration as the branch above.
                                    BillingAmt = "0";
                                    AddAdditionalpaymentamt = true;
                                    for (int i = 0; i < EntMemberships.Length; i++)
                                    {
                                        if (EntMemberships[i].Mepi_IsRecurring == true)
                                        {
                                            baseCost = System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost);
                                            validDays = System.Convert.ToInt32(EntMemberships[i].Validdays);
                                            validSessions = System.Convert.ToInt32(EntMemberships[i].Mepi_NoOfSession);
                                            usableDays = System.Convert.ToInt32(EntMemberships[i].Mepi_ProdUsableDays);
                                            membExpDate = EntMemberships[i].Mepi_ExpiryDate;
                                            actualAmount = System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);

                                            EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                                            // Overwritten only after validDays has captured the
                                            // original length, so the ratios below still divide by
                                            // the full period.
                                            EntMemberships[i].Validdays = totalValue.ToString();
                                            EntMemberships[i].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(totalValue).ToString();
                                            EntMemberships[i].Expdate = EntContractData.ContractStartDate.AddDays(totalValue).ToString();

                                            EntMemberships[i].Mepi_BaseCost = (baseCost * totalValue / validDays).ToString();
                                            EntMemberships[i].Mepi_ProdUsableDays = (totalValue * usableDays / validDays).ToString();
                                            EntMemberships[i].Mepi_NoOfSession = (totalValue * validSessions / validDays).ToString();

                                            actualMemberPrice = System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) - ((System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * System.Convert.ToDecimal(EntMemberships[i].proDiscount)) / 100);
                                            EntMemberships[i].Mepi_ActualAmount = actualMemberPrice.ToString();

                                            EntMemberships[i].Mepi_DiscountPercent = EntMemberships[i].proDiscount;
                                            EntMemberships[i].Mepi_userdiscount = EntMemberships[i].proDiscount;
                                            EntMemberships[i].Mepi_DiscountAmount = ((System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * System.Convert.ToDecimal(EntMemberships[i].proDiscount)) / 100).ToString();
                                            EntMemberships[i].Mepi_ProdValidDays = (totalValue * usableDays / validDays).ToString();
                                            // As in the branch above, recurring prorated prices
                                            // accumulate in additionalPrice and feed the payment
                                            // split.
                                            additionalPrice = additionalPrice + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                                        }
                                        else
                                        {
                                            EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                                            membershipPrice = membershipPrice + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                                        }
                                        BillingAmt = (System.Convert.ToDecimal(BillingAmt) + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount)).ToString();
                                    }
                                    decimal additionalAmt = 0;
                                    if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                    {
                                        string type = string.Empty;


                                        for (int i = 0; i <= (EntAdditionalPayments.Length - 1); i++)
                                        {
                                            if (EntAdditionalPayments[i].IsRecurring == true)
                                            {
                                                EntAdditionalPayments[i].RecurringAmount = recurringPercentage;
                                                EntAdditionalPayments[i].RecurringPercentage = System.Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                                            }
                                        }
                                        // Fixed and variable charges are summed as they stand;
                                        // other types are recomputed from the prorated BillingAmt
                                        // in the loop below.
                                        additionalAmt = EntAdditionalPayments.Where(o => System.Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt" || System.Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt").Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();

                                        for (int i = 0; i <= (EntAdditionalPaymentsOrg.Length - 1); i++)
                                        {
                                            type = System.Convert.ToString(EntAdditionalPaymentsOrg[i].adpy_comuteType).ToLower();
                                            if (type != "fixed amt" && type != "variable amt")
                                            {
                                                AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] entAdditionalPayment = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[1];
                                                entAdditionalPayment[0] = EntAdditionalPaymentsOrg[i];
                                                // Calculated on BillingAmt, which by now holds the
                                                // prorated membership total, and paired by index
                                                // with EntAdditionalPaymentsOrg.
                                                EntAdditionalPayments[i].adpy_comuteAmount = System.Convert.ToString(Math.Round(caluclateTax(System.Convert.ToDecimal(BillingAmt), 0, entAdditionalPayment), posdecimal));
                                                additionalPrice = additionalPrice + Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                                            }
                                        }
                                    }
                                    sum = 0;
                                    // The payment lines are rescaled to additionalPrice +
                                    // additionalAmt + membershipPrice, and the last line absorbs
                                    // the rounding remainder.
                                    for (int i = 0; i <= (EntPaymentOrg.Length - 1); i++)
                                    {
                                        if (Convert.ToDecimal(membershiptotal) > 0)
                                        {
                                            EntPayment[i].Bipy_AmountPaid = Convert.ToString((Convert.ToDecimal(EntPaymentOrg[i].Bipy_AmountPaid) * (additionalPrice + additionalAmt + membershipPrice)) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                                        }
                                        if (i == EntPaymentOrg.Length - 1)
                                        {
                                            EntPayment[i].Bipy_AmountPaid = Convert.ToString(Math.Round(additionalPrice + membershipPrice + additionalAmt - sum, posdecimal));
                                        }
                                        else
                                        {
                                            sum = sum + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid);
                                        }
                                        EntPayment[i].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid), posdecimal).ToString();
                                        EntPayment[i].Bipy_TotalAmountPaidInBill = Convert.ToString((Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[i].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[i].Bipy_TotalAmountPaidInBill)) + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid));

                                    }
                                    // This bill passes BillingAmt plus recurringPercentage. No
                                    // deposit is made here; the shared deposit step after both
                                    // branches uses BillingAmt.
                                    returnValue = CreateMembershipBill_Contract(Convert.ToDecimal(BillingAmt) + recurringPercentage);
                                }

                                //Second Installment and Onwards Should  be Recurring
                                else if (Math.Round(Convert.ToDecimal(membershipValue) + Convert.ToDecimal(Additionalpaymentamt), posdecimal) >= Math.Round(val, posdecimal))
                                {
                                    // Reached when the equality above fails but the snapshot price
                                    // plus the additional amount is at least the prorated value. A
                                    // prorated first bill is created, followed by a second bill
                                    // for the first full recurring period.
                                    BillingAmt = "0";
                                    AddAdditionalpaymentamt = true;

                                    for (int i = 0; i < EntMemberships.Length; i++)
                                    {
                                        if (EntMemberships[i].Mepi_IsRecurring == true)
                                        {
                                            baseCost = System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost);
                                            validDays = System.Convert.ToInt32(EntMemberships[i].Validdays);
                                            validSessions = System.Convert.ToInt32(EntMemberships[i].Mepi_NoOfSession);
                                            usableDays = System.Convert.ToInt32(EntMemberships[i].Mepi_ProdUsableDays);
                                            membExpDate = EntMemberships[i].Mepi_ExpiryDate;
                                            actualAmount = System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);
                                            EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                                            EntMemberships[i].Validdays = totalValue.ToString();
                                            EntMemberships[i].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(totalValue).ToString();
                                            EntMemberships[i].Expdate = EntContractData.ContractStartDate.AddDays(totalValue).ToString();

                                            // Unlike the other branches, the prorated base cost is
                                            // rounded to posdecimal here, so the discount and
                                            // actual amount are computed from the rounded figure.
                                            EntMemberships[i].Mepi_BaseCost = (Math.Round(((baseCost * totalValue) / validDays), posdecimal)).ToString();
                                            EntMemberships[i].Mepi_ProdUsableDays = (totalValue * usableDays / validDays).ToString();
                                            EntMemberships[i].Mepi_NoOfSession = (totalValue * validSessions / validDays).ToString();

                                            actualMemberPrice = System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) - ((System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * System.Convert.ToDecimal(EntMemberships[i].proDiscount)) / 100);
                                            EntMemberships[i].Mepi_ActualAmount = actualMemberPrice.ToString();

                                            EntMemberships[i].Mepi_DiscountPercent = EntMemberships[i].proDiscount;
                                            EntMemberships[i].Mepi_userdiscount = EntMemberships[i].proDiscount;
                                            EntMemberships[i].Mepi_DiscountAmount = ((System.Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * System.Convert.ToDecimal(EntMemberships[i].proDiscount)) / 100).ToString();
                                            EntMemberships[i].Mepi_ProdValidDays = (totalValue * usableDays / validDays).ToString();
                                            // Each prorated recurring price is rounded before it
                                            // is added, which keeps additionalPrice consistent
                                            // with the rounded BillingAmt below.
                                            additionalPrice = additionalPrice + Convert.ToDecimal(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount), posdecimal));
                                        }
                                        else
                                        {
                                            EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                                            membershipPrice = membershipPrice + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                                        }
                                        // BillingAmt is rounded at every step of the sum in this
                                        // branch.
                                        BillingAmt = Math.Round(Convert.ToDecimal(BillingAmt) + System.Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount), posdecimal).ToString();
                                    }
                                    decimal additionalAmt = 0;
                                    if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                    {
                                        string type = string.Empty;

                                        for (int i = 0; i <= (EntAdditionalPayments.Length - 1); i++)
                                        {
                                            if (EntAdditionalPayments[i].IsRecurring == true)
                                            {
                                                EntAdditionalPayments[i].RecurringAmount = recurringPercentage;
                                                EntAdditionalPayments[i].RecurringPercentage = System.Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                                            }
                                        }
                                        additionalAmt = EntAdditionalPayments.Where(o => System.Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt" || System.Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt").Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();

                                        for (int i = 0; i <= (EntAdditionalPaymentsOrg.Length - 1); i++)
                                        {
                                            type = System.Convert.ToString(EntAdditionalPaymentsOrg[i].adpy_comuteType).ToLower();
                                            if (type != "fixed amt" && type != "variable amt")
                                            {
                                                AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] entAdditionalPayment = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[1];
                                                entAdditionalPayment[0] = EntAdditionalPaymentsOrg[i];
                                                EntAdditionalPayments[i].adpy_comuteAmount = System.Convert.ToString(Math.Round(caluclateTax(System.Convert.ToDecimal(BillingAmt), 0, entAdditionalPayment), posdecimal));
                                                additionalPrice = additionalPrice + Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                                            }
                                        }
                                    }
                                    // Proportional split as before, with the last line taking the
                                    // remainder of (additionalPrice + additionalAmt) +
                                    // membershipPrice.
                                    sum = 0;
                                    for (int i = 0; i <= (EntPaymentOrg.Length - 1); i++)
                                    {

                                        if (Convert.ToDecimal(membershiptotal) > 0)
                                        {
                                            EntPayment[i].Bipy_AmountPaid = Convert.ToString((Convert.ToDecimal(EntPaymentOrg[i].Bipy_AmountPaid) * (additionalPrice + additionalAmt + membershipPrice)) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                                        }
                                        if (i == EntPaymentOrg.Length - 1)
                                        {
                                            EntPayment[i].Bipy_AmountPaid = Convert.ToString(Math.Round((additionalPrice + additionalAmt) + membershipPrice - sum, posdecimal));
                                        }
                                        else
                                        {
                                            sum = sum + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid);
                                        }
                                        EntPayment[i].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid), posdecimal).ToString();
                                        EntPayment[i].Bipy_TotalAmountPaidInBill = Convert.ToString((Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[i].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[i].Bipy_TotalAmountPaidInBill)) + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid));

                                    }

                                    // The first, prorated bill. Its result is overwritten by the
                                    // second bill's result below, so the deposit check after the
                                    // branch sees only the second call.
                                    returnValue = CreateMembershipBill_Contract(addnlAmount + recurringPercentage);

                                    // This loop body runs once with i = 0, building the second
                                    // bill for the period starting at BillingCycleDate.
                                    for (int i = 0; i < 1; i++)
                                    {
                                        // Replaces the shared tran with a new transaction. The
                                        // catch also passes tran to the delete procedure, so a
                                        // failure after this point deletes through this
                                        // transaction.
                                        tran = NORROFEN.DataProvider.GetTransaction();

                                        for (int k = 0; k < EntMemberships.Length; k++)
                                        {
                                            // Moves each membership to a full period starting at
                                            // BillingCycleDate, as in the equal-date branch, e.g.
                                            // 1 Feb to 28 Feb for one month in a non-leap year.
                                            EntMemberships[k].Actdate = BillingCycleDate.AddMonths(EntMemberships[k].Prod_ProductMonth * i).ToString();
                                            EntMemberships[k].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMemberships[k].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                            EntMemberships[k].Validdays = Convert.ToDateTime(EntMemberships[k].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[k].Actdate)).TotalDays.ToString();
                                        }
                                        for (int j = 0; j < EntMembershipsOrg.Length; j++)
                                        {
                                            EntMembershipsOrg[j].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * i).ToString();
                                            EntMembershipsOrg[j].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * (i + 1)).AddDays(-1).ToString();
                                            EntMembershipsOrg[j].Validdays = Convert.ToDateTime(EntMembershipsOrg[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[j].Actdate)).TotalDays.ToString();
                                        }
                                        // Only recurring extras are billed in the second bill;
                                        // one-off charges from the first bill are not repeated.
                                        EntAdditionalPayments = _AllAdditionalPayment.Where(o => o.IsRecurring == true).ToArray();

                                        // addnlAmount keeps the GetRecurringAmount result,
                                        // rounded, and the recomputed percentage-based charges
                                        // below are added to it.
                                        addnlAmount = (Math.Round(addnlAmount, posdecimal));
                                        // The second bill is based on Mepi_RecurringPrice of the
                                        // recurring memberships, not on the prorated ActualAmount
                                        // values set above.
                                        decimal currentBillAmount = EntMemberships.Where(o => o.Mepi_IsRecurring == true).Select(o => Convert.ToDecimal(o.Mepi_RecurringPrice)).Sum();
                                        BillingAmt = Convert.ToString(currentBillAmount);
                                        // AddAdditionalpaymentamt is set back to true as soon as
                                        // any organisation extra is recurring.
                                        AddAdditionalpaymentamt = false;
                                        string type = string.Empty;
                                        for (int j = 0; j <= (EntAdditionalPaymentsOrg.Length - 1); j++)
                                        {
                                            type = System.Convert.ToString(EntAdditionalPaymentsOrg[j].adpy_comuteType).ToLower();

                                            if (EntAdditionalPaymentsOrg[j].IsRecurring)
                                            {
                                                AddAdditionalpaymentamt = true;
                                                // Non-fixed recurring charges are recomputed from
                                                // currentBillAmount and written to every
                                                // EntAdditionalPayments entry with the same
                                                // adpy_Name. Each match adds the amount to
                                                // addnlAmount, so two entries with one name add it
                                                // twice.
                                                if (type != "fixed amt" && type != "variable amt")
                                                {
                                                    AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] entAdditionalPayment = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[1];
                                                    entAdditionalPayment[0] = EntAdditionalPaymentsOrg[j];
                                                    string additionalAmount = Convert.ToString(Math.Round((caluclateTax(Convert.ToDecimal(currentBillAmount), 0, entAdditionalPayment)), posdecimal));
                                                    foreach (var temVar in EntAdditionalPayments)
                                                    {
                                                        if (temVar.adpy_Name == entAdditionalPayment[0].adpy_Name)
                                                        {
                                                            temVar.adpy_comuteAmount = additionalAmount;
                                                            addnlAmount = addnlAmount + Convert.ToDecimal(additionalAmount);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        ExternalBillno = string.Empty;
                                        ExternalReceiptno = string.Empty;
                                        if (ExternalBillingReq)
                                        {
                                            ExternalBillno = Guid.NewGuid().ToString();
                                            ExternalReceiptno = Guid.NewGuid().ToString();
                                        }


                                        // Payment lines are rescaled to addnlAmount alone for this
                                        // bill, with the last line taking addnlAmount minus the
                                        // earlier lines.
                                        sum = 0;
                                        for (int k = 0; k <= (EntPaymentOrg.Length - 1); k++)
                                        {
                                            if (Convert.ToDecimal(membershiptotal) > 0)
                                            {
                                                // Each original line is weighted by addnlAmount over
                                                // the same denominator used for the first bill.
                                                EntPayment[k].Bipy_AmountPaid = Convert.ToString((Convert.ToDecimal(EntPaymentOrg[k].Bipy_AmountPaid) * Convert.ToDecimal(addnlAmount)) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                                            }
                                            if (k == EntPaymentOrg.Length - 1)
                                            {
                                                EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(addnlAmount) - sum, posdecimal));
                                            }
                                            else
                                            {
                                                sum = sum + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid);
                                            }
                                            EntPayment[k].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid), posdecimal).ToString();
                                            EntPayment[k].Bipy_TotalAmountPaidInBill = Convert.ToString((Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[k].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[k].Bipy_TotalAmountPaidInBill)) + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid));

                                        }
                                        // OrgMemb is set true only for the duration of this bill
                                        // call and reset straight after, so later calls see it
                                        // false again.
                                        OrgMemb = true;
                                        removeAddAdditionalpaymentamt = false;
                                        // This result becomes the method's return value and
                                        // decides whether the deposit below runs.
                                        returnValue = CreateMembershipBill_Contract(addnlAmount + recurringPercentage);
                                        OrgMemb = false;

                                    }

                                }

                                // The deposit uses BillingAmt as left by the path taken:
                                // currentBillAmount after a second bill, or the prorated total. If
                                // neither comparison matched, returnValue is still the positive
                                // SaveContract_New result and BillingAmt is unchanged.
                                if (returnValue > 0)
                                {
                                    ContractDeposit(Convert.ToString(Convert.ToDecimal(BillingAmt) * (MinimumInstallmentToBeDeposited - 1)));
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure after the preparation, returnValue is cleared, the stored
                // procedure Proc_MemberContract_Delete runs for MemberContractId and Memberid on
                // tran, and the exception is rethrown, so callers never receive this 0.
                returnValue = 0;
                Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteNonQuery(tran, "Proc_MemberContract_Delete", MemberContractId, Memberid);
                throw ex;
            }
            // Reached only without an exception: either 0 from a failed validation or the last
            // save or bill result.
            return returnValue;
        }
        #endregion
    }
}
