/*
 * Creates an organisation contract and then its first bill or bills, taking all input and output
 * from the instance state of this partial class. After validation and SaveContract_New, it sets
 * each membership's period and amount, splits the recorded tenders in EntPaymentOrg over the new
 * total in EntPayment, calls CreateMembershipBill_Contract and records a deposit through
 * ContractDeposit. The path depends on how the contract start date relates to BillingCycleDate. An
 * exact match bills one full cycle. Otherwise recurring memberships are prorated to the days
 * before the cycle date, and on one path a second bill for the next full cycle follows. Amounts
 * and dates are carried as strings and parsed back with Convert at each step, and an exception
 * inside the try calls a delete procedure for the contract and rethrows.
 */
using System;
using System.Linq;
using AldeRix.VelneVik;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {

        /// <summary>
        /// Returns 0 when SaveContract_Validate fails and SaveContract_New's value when that is not
        /// positive. Otherwise it returns the result of the last CreateMembershipBill_Contract call
        /// made. On the day-of-month path where neither amount test holds, no bill is created and
        /// SaveContract_New's positive value stays the result.
        /// </summary>
        public int CreateContract_Org()
        {

            // Stays 0 when validation fails, since nothing below the validation check then assigns
            // it.
            int result = 0;

            int ContractDate;

            // Only the day of month of the start date is kept in ContractDate. It is compared
            // later with PercentageOf_Days_ForInstallment, e.g. a start on the 5th against a
            // threshold of 10 takes the first prorated path.
            DateTime dtTmp = Convert.ToDateTime(EntContractData.ContractStartDate);
            ContractDate = dtTmp.Day;

            // Rounds the additional payment to posdecimal places and stores it back as a string,
            // e.g. "12.347" with posdecimal 2 becomes "12.35". A null string becomes "0" through
            // Convert.ToDecimal, while an empty or non-numeric string throws FormatException here,
            // before the try.
            Additionalpaymentamt = Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal).ToString();
            IDictionary<string, object> dict = GetBillCount();
            // Each original tender amount is added under its index as key. Add throws if
            // GetBillCount already returned a key such as "0", and because this runs before the
            // try, such a failure does not reach the delete in the catch.
            for (int k = 0; k < EntPaymentOrg.Length; k++)
            {
                dict.Add(k.ToString(), EntPaymentOrg[k].Bipy_AmountPaid);
            }
            // From here on, any exception reaches the catch at the end, which deletes the saved
            // contract and rethrows.
            try
            {
                // Nothing is saved or billed unless validation passes.
                if (SaveContract_Validate())
                {

                    decimal totalbillamt = 0;
                    decimal totalcommutivetaxamt = 0;
                    decimal totaladdpayment = 0, totalmembshipcost = 0, diff = 0;
                    decimal recurramt = 0;
                    decimal recurramtper = 0;

                    // The deposits below are an amount times (MinimumInstallmentToBeDeposited -
                    // 1). Raising a minimum of 1 to 2 makes that one installment instead of zero,
                    // e.g. recurramt 50 then gives a deposit of 50.
                    if (MinimumInstallmentToBeDeposited == 1)
                    {
                        MinimumInstallmentToBeDeposited = MinimumInstallmentToBeDeposited + 1;
                    }

                    // Deposit-flagged additional payments are left out of the bills built below.
                    // On the last path this array is replaced again, by only the recurring
                    // payments, before the second bill.
                    EntAdditionalPayments = _AllAdditionalPayment.Where(o => o.isDepositePayment.Equals(false)).ToArray();

                    // The contract is saved before any bill. A result of 0 or less skips all
                    // billing and is returned as it stands.
                    result = SaveContract_New();

                    if (result > 0)
                    {
                        // DateTime.Compare includes the time of day, so a start date that differs
                        // from BillingCycleDate only in its time falls into the prorating branch.
                        if (DateTime.Compare(Convert.ToDateTime(EntContractData.ContractStartDate), BillingCycleDate) == 0)
                        {
                            AddAdditionalpaymentamt = true;

                            // Runs once with z = 0, so each membership period begins exactly at
                            // BillingCycleDate and spans one product term.
                            for (int z = 0; z < 1; z++)
                            {
                                for (int k = 0; k < EntMemberships.Length; k++)
                                {
                                    // Dates are stored with ToString in the current culture and
                                    // read back with Convert.ToDateTime, so both steps rely on the
                                    // same culture.
                                    EntMemberships[k].Actdate = BillingCycleDate.AddMonths((EntMemberships[k].Prod_ProductMonth) * z).ToString();
                                    // The expiry is one product term after the cycle date minus a
                                    // day. E.g. cycle date 1 March with Prod_ProductMonth 1 gives
                                    // Actdate 1 March, Mepi_ExpiryDate 31 March and Validdays 30,
                                    // because the difference does not count the start day.
                                    EntMemberships[k].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMemberships[k].Prod_ProductMonth * (z + 1)).AddDays(-1).ToString();
                                    EntMemberships[k].Validdays = (Convert.ToDateTime(EntMemberships[k].Mepi_ExpiryDate) - Convert.ToDateTime(EntMemberships[k].Actdate)).TotalDays.ToString();
                                    // Member and org memberships both add their full ActualAmount
                                    // to totalmembshipcost, which becomes the billed amount in
                                    // this branch.
                                    totalmembshipcost = totalmembshipcost + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount);
                                }

                                for (int k = 0; k < EntMembershipsOrg.Length; k++)
                                {
                                    EntMembershipsOrg[k].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[k].Prod_ProductMonth * z).ToString();
                                    EntMembershipsOrg[k].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMembershipsOrg[k].Prod_ProductMonth * (z + 1)).AddDays(-1).ToString();
                                    EntMembershipsOrg[k].Validdays = (Convert.ToDateTime(EntMembershipsOrg[k].Mepi_ExpiryDate) - Convert.ToDateTime(EntMembershipsOrg[k].Actdate)).TotalDays.ToString();
                                    totalmembshipcost = totalmembshipcost + Convert.ToDecimal(EntMembershipsOrg[k].Mepi_ActualAmount);
                                }

                                // recurramtper is set through ref. recurramt is passed to the bill
                                // and to the deposit below.
                                recurramt = GetRecurringAmount(ref recurramtper);

                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    // totaladdpayment is the additional payment as rounded at the
                                    // top of the method.
                                    totaladdpayment = Convert.ToDecimal(Additionalpaymentamt);
                                }

                                diff = decimal.Zero;
                                // Each original tender is scaled to the new total so the tenders
                                // keep their shares: new = original * (totaladdpayment +
                                // totalmembshipcost) / (membershiptotal + Additionalpaymentamt).
                                // EntPayment must have at least as many entries as EntPaymentOrg.
                                for (int k = 0; k <= EntPaymentOrg.Length - 1; k++)
                                {
                                    // When membershiptotal is not positive, the scaling is skipped
                                    // and EntPayment[k] keeps the amount it already held.
                                    if (Convert.ToDecimal(membershiptotal) > decimal.Zero)
                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[k].Bipy_AmountPaid) * (totaladdpayment + totalmembshipcost) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));

                                    // Only this branch truncates each share to a whole number.
                                    // E.g. tenders 70 and 30 of an old total 100, with a new total
                                    // 55, give 38.5, which is truncated to 38, and the last tender
                                    // then takes 55 - 38 = 17.
                                    EntPayment[k].Bipy_AmountPaid = Math.Truncate(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid)).ToString();

                                    // The last tender takes the new total minus the sum of the
                                    // earlier shares, so the amount lost by truncation lands on
                                    // it.
                                    if (k == EntPaymentOrg.Length - 1)
                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(((totaladdpayment + totalmembshipcost) - diff), posdecimal));
                                    else
                                        diff = diff + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid);

                                    EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid), posdecimal));
                                    // TotalAmountPaidInBill accumulates: an empty value counts as
                                    // 0 and the new share is added to whatever the entry already
                                    // holds.
                                    EntPayment[k].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal((string.IsNullOrEmpty(EntPayment[k].Bipy_TotalAmountPaidInBill)) ? "0" : EntPayment[k].Bipy_TotalAmountPaidInBill) + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid));
                                }

                                // BillingAmt here is the full membership cost without the
                                // additional payment.
                                BillingAmt = totalmembshipcost.ToString();

                                // Fresh GUID strings are made for the external bill and receipt
                                // numbers only when ExternalBillingReq is set. Otherwise both are
                                // cleared, so values from an earlier bill are not carried over.
                                ExternalBillno = string.Empty;
                                ExternalReceiptno = string.Empty;
                                if (ExternalBillingReq)
                                {
                                    ExternalBillno = System.Guid.NewGuid().ToString();
                                    ExternalReceiptno = System.Guid.NewGuid().ToString();
                                }

                                // The bill receives recurramt as its argument, not the billed
                                // total.
                                result = CreateMembershipBill_Contract(recurramt);
                            }

                            if (result > 0)
                            {
                                // Deposit is the recurring amount times
                                // (MinimumInstallmentToBeDeposited - 1), e.g. recurramt 50 with a
                                // minimum of 3 gives 100.
                                ContractDeposit(Convert.ToString(recurramt * (MinimumInstallmentToBeDeposited - 1)));
                            }
                        }
                        else
                        {
                            // totalvaliditydays ends up holding the summed daily price of the
                            // recurring memberships, not a count of days.
                            decimal totalvaliditydays = decimal.Zero;

                            // total_totalrecurramt sums the prorated recurring amounts on the
                            // paths below.
                            decimal total_totalrecurramt = decimal.Zero;

                            // totalbillamt keeps the incoming BillingAmt for the comparisons with
                            // diffBilCost, because every prorating path resets BillingAmt to 0.
                            totalbillamt = Convert.ToDecimal(BillingAmt);
                            totalcommutivetaxamt = decimal.Zero;
                            totalmembshipcost = decimal.Zero;
                            totaladdpayment = decimal.Zero;

                            int membershipValidity;
                            int membershipNoofSession;
                            int membershipProdUsabledays;
                            decimal membershipcost;

                            for (int k = 0; k < EntMemberships.Length; k++)
                            {
                                if (EntMemberships[k].Mepi_IsRecurring == true)
                                {
                                    // E.g. ActualAmount 300 over Validdays 30 adds 10 per day.
                                    // Validdays must parse as a whole number and must not be 0, or
                                    // Convert.ToInt32 or the division throws into the catch.
                                    totalvaliditydays += Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[k].Validdays);
                                }
                            }

                            recurramt = GetRecurringAmount(ref recurramtper);
                            // startDiff is the number of days from the contract start up to
                            // BillingCycleDate, rounded to an int. E.g. start 20 January and cycle
                            // date 1 February give 12; it is negative when the start is after the
                            // cycle date.
                            int startDiff = (Convert.ToInt32(BillingCycleDate.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays));

                            // diffBilCost is what the gap days cost at the daily price, e.g. 12
                            // days at 10 per day gives 120.
                            decimal diffBilCost = startDiff * totalvaliditydays;

                            // Starts on or before the PercentageOf_Days_ForInstallment day of the
                            // month are always prorated. Later starts are prorated only when the
                            // incoming bill plus the additional payment reaches diffBilCost.
                            if (ContractDate <= Convert.ToInt32(PercentageOf_Days_ForInstallment))
                            {
                                // BillingAmt is rebuilt from zero as the sum of the memberships'
                                // new ActualAmount values.
                                BillingAmt = "0";
                                AddAdditionalpaymentamt = true;

                                for (int k = 0; k < EntMemberships.Length; k++)
                                {
                                    if (EntMemberships[k].Mepi_IsRecurring == true)
                                    {
                                        // The original cost, validity, session count and usable
                                        // days are captured here, before these fields are
                                        // overwritten with prorated values.
                                        membershipcost = Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost);
                                        membershipValidity = Convert.ToInt32(EntMemberships[k].Validdays);
                                        membershipNoofSession = Convert.ToInt32(EntMemberships[k].Mepi_NoOfSession);
                                        membershipProdUsabledays = Convert.ToInt32(EntMemberships[k].Mepi_ProdUsableDays);
                                        totalvaliditydays = Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[k].Validdays);

                                        // Each recurring membership now runs from the contract
                                        // start for startDiff days, so its expiry falls on the day
                                        // of BillingCycleDate.
                                        EntMemberships[k].Actdate = EntContractData.ContractStartDate.ToString();
                                        EntMemberships[k].Validdays = startDiff.ToString();
                                        EntMemberships[k].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(startDiff).ToString();

                                        EntMemberships[k].Expdate = EntContractData.ContractStartDate.AddDays(startDiff).ToString();
                                        // Base cost is scaled by startDiff / validity, e.g. 300 *
                                        // 12 / 30 = 120.
                                        EntMemberships[k].Mepi_BaseCost = (membershipcost * startDiff / membershipValidity).ToString();
                                        // Usable days and sessions use int division and are
                                        // truncated. E.g. 10 sessions over 30 days become 120 / 30
                                        // = 4 for 12 days, and 8 sessions become 96 / 30 = 3.
                                        EntMemberships[k].Mepi_ProdUsableDays = (startDiff * membershipProdUsabledays / membershipValidity).ToString();
                                        EntMemberships[k].Mepi_NoOfSession = (startDiff * membershipNoofSession / membershipValidity).ToString();

                                        // proDiscount percent is taken off the prorated base cost
                                        // and becomes the ActualAmount, discount percent and
                                        // discount amount. E.g. base 120 with 10 percent gives
                                        // ActualAmount 108 and DiscountAmount 12.
                                        membershipcost = Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) - ((Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[k].proDiscount)) / 100);
                                        EntMemberships[k].Mepi_ActualAmount = Convert.ToString(membershipcost);
                                        EntMemberships[k].Mepi_DiscountPercent = EntMemberships[k].proDiscount;
                                        EntMemberships[k].Mepi_userdiscount = EntMemberships[k].proDiscount;
                                        EntMemberships[k].Mepi_DiscountAmount = (Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[k].proDiscount) / 100).ToString();
                                        // ProdValidDays gets the same truncated value as
                                        // ProdUsableDays.
                                        EntMemberships[k].Mepi_ProdValidDays = (startDiff * membershipProdUsabledays / membershipValidity).ToString();

                                        total_totalrecurramt = total_totalrecurramt + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount);
                                    }
                                    else
                                    {
                                        // Non-recurring memberships keep their full ActualAmount;
                                        // only their start moves to the contract start date.
                                        EntMemberships[k].Actdate = EntContractData.ContractStartDate.ToString();
                                        totalmembshipcost = totalmembshipcost + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount);
                                    }
                                    // Every membership, recurring or not, adds its ActualAmount to
                                    // BillingAmt, which is the tax base used below.
                                    BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount)).ToString();
                                }

                                // Stays 0 when Additionalpaymentamt is empty.
                                totaladdpayment = decimal.Zero;
                                //commute tax and additional recurring amt                            
                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    string at = string.Empty;

                                    // Each recurring additional payment records recurramtper as
                                    // its RecurringAmount and its current comuteAmount as its
                                    // RecurringPercentage.
                                    for (int k = 0; k <= EntAdditionalPayments.Length - 1; k++)
                                    {
                                        if (EntAdditionalPayments[k].IsRecurring == true)
                                        {
                                            EntAdditionalPayments[k].RecurringAmount = recurramtper;
                                            EntAdditionalPayments[k].RecurringPercentage = Convert.ToDecimal(EntAdditionalPayments[k].adpy_comuteAmount);
                                        }
                                    }

                                    // Fixed and variable amounts are summed as they stand. The
                                    // type is compared in lower case, so its stored casing does
                                    // not matter.
                                    totaladdpayment = EntAdditionalPayments.Where(o => ((Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt") || (Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt"))).Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();


                                    // Every other type is computed by caluclateTax on BillingAmt,
                                    // one payment at a time wrapped in a one-element array.
                                    for (int k = 0; k <= EntAdditionalPaymentsOrg.Length - 1; k++)
                                    {
                                        at = Convert.ToString(EntAdditionalPaymentsOrg[k].adpy_comuteType).ToLower();

                                        if ((at != "fixed amt") && (at != "variable amt"))
                                        {
                                            AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] au = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[]
                                        {
                                           EntAdditionalPaymentsOrg[k]
                                        };


                                            // The result is written to EntAdditionalPayments at
                                            // the same index k used for EntAdditionalPaymentsOrg,
                                            // so the two arrays are matched by position.
                                            EntAdditionalPayments[k].adpy_comuteAmount = Convert.ToString(Math.Round(caluclateTax(Convert.ToDecimal(BillingAmt), 0, au), posdecimal));
                                            // totalcommutivetaxamt sums these computed amounts for
                                            // the tender split below.
                                            totalcommutivetaxamt = totalcommutivetaxamt + Convert.ToDecimal(EntAdditionalPayments[k].adpy_comuteAmount);

                                        }

                                    }

                                }

                                // Tenders are rescaled as in the first branch, but without
                                // truncation. The new total is the prorated recurring amounts plus
                                // computed payments, fixed and variable payments and non-recurring
                                // memberships.
                                diff = decimal.Zero;

                                for (int k = 0; k <= EntPaymentOrg.Length - 1; k++)
                                {
                                    if (Convert.ToDecimal(membershiptotal) > decimal.Zero)
                                    {
                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[k].Bipy_AmountPaid) * (total_totalrecurramt + totalcommutivetaxamt + totaladdpayment + totalmembshipcost) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                                    }

                                    // diff collects each earlier share before it is rounded, so
                                    // the last tender absorbs whatever is left.
                                    if (k == EntPaymentOrg.Length - 1)
                                    {
                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(((total_totalrecurramt + totalcommutivetaxamt + totaladdpayment + totalmembshipcost) - diff), posdecimal));
                                    }
                                    else
                                        diff = diff + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid);


                                    EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid), posdecimal));

                                    EntPayment[k].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal((string.IsNullOrEmpty(EntPayment[k].Bipy_TotalAmountPaidInBill)) ? "0" : EntPayment[k].Bipy_TotalAmountPaidInBill) + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid));
                                }

                                // The bill receives recurramt plus recurramtper.
                                result = CreateMembershipBill_Contract(recurramt + recurramtper);

                                if (result > 0)
                                {
                                    // The deposit is based on the full recurring amount, not on
                                    // the prorated one.
                                    ContractDeposit(Convert.ToString(Convert.ToDecimal(recurramt) * (MinimumInstallmentToBeDeposited - 1)));
                                }
                            }
                            else
                            {
                                // Rounded to posdecimal, the incoming bill plus the additional
                                // payment equals the cost of the gap days, e.g. 110 + 10 against
                                // 12 days at 10 per day. This path prorates in the same way as the
                                // one above.
                                if (Math.Round(diffBilCost, posdecimal) == Math.Round(Convert.ToDecimal(totalbillamt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal))
                                {
                                    BillingAmt = "0";
                                    AddAdditionalpaymentamt = true;
                                    for (int k = 0; k < EntMemberships.Length; k++)
                                    {
                                        if (EntMemberships[k].Mepi_IsRecurring == true)
                                        {
                                            membershipcost = Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost);
                                            membershipValidity = Convert.ToInt32(EntMemberships[k].Validdays);
                                            membershipNoofSession = Convert.ToInt32(EntMemberships[k].Mepi_NoOfSession);
                                            membershipProdUsabledays = Convert.ToInt32(EntMemberships[k].Mepi_ProdUsableDays);
                                            totalvaliditydays = Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[k].Validdays);

                                            EntMemberships[k].Actdate = EntContractData.ContractStartDate.ToString();
                                            EntMemberships[k].Validdays = startDiff.ToString();
                                            EntMemberships[k].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(startDiff).ToString();
                                            EntMemberships[k].Expdate = EntContractData.ContractStartDate.AddDays(startDiff).ToString();
                                            EntMemberships[k].Mepi_BaseCost = (membershipcost * startDiff / membershipValidity).ToString();
                                            EntMemberships[k].Mepi_ProdUsableDays = (startDiff * membershipProdUsabledays / membershipValidity).ToString();
                                            EntMemberships[k].Mepi_NoOfSession = (startDiff * membershipNoofSession / membershipValidity).ToString();

                                            membershipcost = Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) - ((Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[k].proDiscount)) / 100);
                                            EntMemberships[k].Mepi_ActualAmount = Convert.ToString(membershipcost);
                                            EntMemberships[k].Mepi_DiscountPercent = EntMemberships[k].proDiscount;
                                            EntMemberships[k].Mepi_userdiscount = EntMemberships[k].proDiscount;
                                            EntMemberships[k].Mepi_DiscountAmount = (Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[k].proDiscount) / 100).ToString();
                                            EntMemberships[k].Mepi_ProdValidDays = (startDiff * membershipProdUsabledays / membershipValidity).ToString();

                                            total_totalrecurramt = total_totalrecurramt + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount);
                                        }
                                        else
                                        {
                                            EntMemberships[k].Actdate = EntContractData.ContractStartDate.ToString();
                                            totalmembshipcost = totalmembshipcost + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount);
                                        }

                                        BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount)).ToString();
                                    }

                                    totaladdpayment = decimal.Zero;
                                    //commute tax and additional recurring amt                            
                                    if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                    {
                                        string at = string.Empty;

                                        for (int k = 0; k <= EntAdditionalPayments.Length - 1; k++)
                                        {
                                            if (EntAdditionalPayments[k].IsRecurring == true)
                                            {
                                                EntAdditionalPayments[k].RecurringAmount = recurramtper;
                                                EntAdditionalPayments[k].RecurringPercentage = Convert.ToDecimal(EntAdditionalPayments[k].adpy_comuteAmount);
                                            }
                                        }

                                        totaladdpayment = EntAdditionalPayments.Where(o => ((Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt") || (Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt"))).Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();

                                        for (int k = 0; k <= EntAdditionalPaymentsOrg.Length - 1; k++)
                                        {
                                            at = Convert.ToString(EntAdditionalPaymentsOrg[k].adpy_comuteType).ToLower();

                                            if ((at != "fixed amt") && (at != "variable amt"))
                                            {
                                                AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] au = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[]
                                                {
                                           EntAdditionalPaymentsOrg[k]
                                                };
                                                EntAdditionalPayments[k].adpy_comuteAmount = Convert.ToString(Math.Round(caluclateTax(Convert.ToDecimal(BillingAmt), 0, au), posdecimal));
                                                totalcommutivetaxamt = totalcommutivetaxamt + Convert.ToDecimal(EntAdditionalPayments[k].adpy_comuteAmount);
                                            }
                                        }
                                    }
                                    diff = decimal.Zero;
                                    for (int k = 0; k <= EntPaymentOrg.Length - 1; k++)
                                    {
                                        if (Convert.ToDecimal(membershiptotal) > decimal.Zero)
                                            EntPayment[k].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[k].Bipy_AmountPaid) * (total_totalrecurramt + totalcommutivetaxamt + totaladdpayment + totalmembshipcost) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));

                                        if (k == EntPaymentOrg.Length - 1)
                                            EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(((total_totalrecurramt + totalcommutivetaxamt + totaladdpayment + totalmembshipcost) - diff), posdecimal));
                                        else
                                            diff = diff + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid);

                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid), posdecimal));
                                        EntPayment[k].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal((string.IsNullOrEmpty(EntPayment[k].Bipy_TotalAmountPaidInBill)) ? "0" : EntPayment[k].Bipy_TotalAmountPaidInBill) + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid));
                                    }

                                    // Here the bill receives the prorated BillingAmt plus
                                    // recurramtper instead of recurramt.
                                    result = CreateMembershipBill_Contract(Convert.ToDecimal(BillingAmt) + recurramtper);
                                }
                                else if (Math.Round(Convert.ToDecimal(totalbillamt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal) >= Math.Round(diffBilCost, posdecimal))
                                {
                                    BillingAmt = "0";
                                    AddAdditionalpaymentamt = true;

                                    for (int k = 0; k < EntMemberships.Length; k++)
                                    {
                                        if (EntMemberships[k].Mepi_IsRecurring == true)
                                        {
                                            membershipcost = Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost);
                                            membershipValidity = Convert.ToInt32(EntMemberships[k].Validdays);
                                            membershipNoofSession = Convert.ToInt32(EntMemberships[k].Mepi_NoOfSession);
                                            membershipProdUsabledays = Convert.ToInt32(EntMemberships[k].Mepi_ProdUsableDays);
                                            totalvaliditydays = Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[k].Validdays);

                                            EntMemberships[k].Actdate = EntContractData.ContractStartDate.ToString();
                                            EntMemberships[k].Validdays = startDiff.ToString();
                                            EntMemberships[k].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(startDiff).ToString();

                                            EntMemberships[k].Expdate = EntContractData.ContractStartDate.AddDays(startDiff).ToString();
                                            // This path rounds the prorated base cost to
                                            // posdecimal places, so ActualAmount and the discount
                                            // are worked out from the rounded value.
                                            EntMemberships[k].Mepi_BaseCost = Convert.ToString(Math.Round((membershipcost * startDiff / membershipValidity), posdecimal));
                                            EntMemberships[k].Mepi_ProdUsableDays = (startDiff * membershipProdUsabledays / membershipValidity).ToString();
                                            EntMemberships[k].Mepi_NoOfSession = (startDiff * membershipNoofSession / membershipValidity).ToString();

                                            membershipcost = Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) - ((Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[k].proDiscount)) / 100);
                                            EntMemberships[k].Mepi_ActualAmount = Convert.ToString(membershipcost);
                                            EntMemberships[k].Mepi_DiscountPercent = EntMemberships[k].proDiscount;
                                            EntMemberships[k].Mepi_userdiscount = EntMemberships[k].proDiscount;
                                            EntMemberships[k].Mepi_DiscountAmount = (Convert.ToDecimal(EntMemberships[k].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[k].proDiscount) / 100).ToString();
                                            EntMemberships[k].Mepi_ProdValidDays = (startDiff * membershipProdUsabledays / membershipValidity).ToString();

                                            // The recurring total and, below, the running
                                            // BillingAmt are also rounded at each step on this
                                            // path.
                                            total_totalrecurramt = total_totalrecurramt + (Convert.ToDecimal(Math.Round(Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount), posdecimal)));
                                        }
                                        else
                                        {
                                            EntMemberships[k].Actdate = EntContractData.ContractStartDate.ToString();
                                            totalmembshipcost = totalmembshipcost + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount);
                                        }

                                        BillingAmt = (Math.Round(Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount), posdecimal)).ToString();
                                    }

                                    totaladdpayment = decimal.Zero;
                                    //commute tax and additional recurring amt                            
                                    if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                    {
                                        string at = string.Empty;

                                        for (int k = 0; k <= EntAdditionalPayments.Length - 1; k++)
                                        {
                                            if (EntAdditionalPayments[k].IsRecurring == true)
                                            {
                                                EntAdditionalPayments[k].RecurringAmount = recurramtper;
                                                EntAdditionalPayments[k].RecurringPercentage = Convert.ToDecimal(EntAdditionalPayments[k].adpy_comuteAmount);
                                            }
                                        }

                                        totaladdpayment = EntAdditionalPayments.Where(o => ((Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt") || (Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt"))).Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();

                                        for (int k = 0; k <= EntAdditionalPaymentsOrg.Length - 1; k++)
                                        {
                                            at = Convert.ToString(EntAdditionalPaymentsOrg[k].adpy_comuteType).ToLower();

                                            if ((at != "fixed amt") && (at != "variable amt"))
                                            {
                                                AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] au = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[]
                                            {
                                           EntAdditionalPaymentsOrg[k]
                                            };

                                                // Computed payments use the rounded prorated
                                                // BillingAmt as their base.
                                                EntAdditionalPayments[k].adpy_comuteAmount = Convert.ToString(Math.Round(caluclateTax(Convert.ToDecimal(BillingAmt), 0, au), posdecimal));
                                                totalcommutivetaxamt = totalcommutivetaxamt + Convert.ToDecimal(EntAdditionalPayments[k].adpy_comuteAmount);
                                            }
                                        }
                                    }

                                    diff = decimal.Zero;
                                    for (int k = 0; k <= EntPaymentOrg.Length - 1; k++)
                                    {
                                        if (Convert.ToDecimal(membershiptotal) > decimal.Zero)
                                            EntPayment[k].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[k].Bipy_AmountPaid) * (total_totalrecurramt + totalcommutivetaxamt + totaladdpayment + totalmembshipcost) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));

                                        if (k == EntPaymentOrg.Length - 1)
                                            EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(((total_totalrecurramt + totalcommutivetaxamt + totaladdpayment + totalmembshipcost) - diff), posdecimal));
                                        else
                                            diff = diff + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid);

                                        EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid), posdecimal));
                                        EntPayment[k].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal((string.IsNullOrEmpty(EntPayment[k].Bipy_TotalAmountPaidInBill)) ? "0" : EntPayment[k].Bipy_TotalAmountPaidInBill) + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid));
                                    }

                                    // First bill: the prorated gap up to the cycle date.
                                    result = CreateMembershipBill_Contract(recurramt + recurramtper);

                                    // Runs once with z = 0 to build a second bill for the first
                                    // full cycle starting at BillingCycleDate.
                                    for (int z = 0; z < 1; z++)
                                    {
                                        // tran is replaced with a new transaction. The catch uses
                                        // whatever tran then holds, so a failure after this point
                                        // deletes the contract through this transaction.
                                        tran = DataProvider.GetTransaction();

                                        // Periods are reset as in the first branch, overwriting
                                        // the prorated dates just billed. E.g. cycle date 1
                                        // February with one product month gives 1 February to 28
                                        // February in a non-leap year.
                                        for (int k = 0; k < EntMemberships.Length; k++)
                                        {
                                            EntMemberships[k].Actdate = BillingCycleDate.AddMonths((EntMemberships[k].Prod_ProductMonth) * z).ToString();
                                            EntMemberships[k].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMemberships[k].Prod_ProductMonth * (z + 1)).AddDays(-1).ToString();
                                            EntMemberships[k].Validdays = (Convert.ToDateTime(EntMemberships[k].Mepi_ExpiryDate) - Convert.ToDateTime(EntMemberships[k].Actdate)).TotalDays.ToString();
                                        }

                                        for (int k = 0; k < EntMembershipsOrg.Length; k++)
                                        {
                                            EntMembershipsOrg[k].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[k].Prod_ProductMonth * z).ToString();
                                            EntMembershipsOrg[k].Mepi_ExpiryDate = BillingCycleDate.AddMonths(EntMembershipsOrg[k].Prod_ProductMonth * (z + 1)).AddDays(-1).ToString();
                                            EntMembershipsOrg[k].Validdays = (Convert.ToDateTime(EntMembershipsOrg[k].Mepi_ExpiryDate) - Convert.ToDateTime(EntMembershipsOrg[k].Actdate)).TotalDays.ToString();
                                        }

                                        // Only the recurring additional payments go on the second
                                        // bill.
                                        EntAdditionalPayments = _AllAdditionalPayment.Where(o => o.IsRecurring.Equals(true)).ToArray();

                                        // recurramt is rounded here, before tax amounts are added
                                        // to it below.
                                        recurramt = Convert.ToDecimal(Math.Round(recurramt, posdecimal));

                                        // The second bill's base is the sum of RecurringPrice over
                                        // the recurring memberships, e.g. prices 300 and 150 give
                                        // 450.
                                        decimal finalTotalRecurAmount = EntMemberships.Where(o => o.Mepi_IsRecurring.Equals(true)).Select(o => Convert.ToDecimal(o.Mepi_RecurringPrice)).Sum();

                                        BillingAmt = Convert.ToString(finalTotalRecurAmount);

                                        // Cleared first, then set to true only if some original
                                        // additional payment is recurring.
                                        AddAdditionalpaymentamt = false;

                                        string at = string.Empty;

                                        for (int k = 0; k <= EntAdditionalPaymentsOrg.Length - 1; k++)
                                        {
                                            at = Convert.ToString(EntAdditionalPaymentsOrg[k].adpy_comuteType).ToLower();

                                            if (EntAdditionalPaymentsOrg[k].IsRecurring)
                                            {
                                                AddAdditionalpaymentamt = true;
                                                if ((at != "fixed amt") && (at != "variable amt"))
                                                {
                                                    AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[] au = new AldeRix.CylaRio.ClsAdditionalPaymentDataOrg[]
                                                    {
                                            EntAdditionalPaymentsOrg[k]
                                                    };
                                                    // Taxes are recomputed on finalTotalRecurAmount, not
                                                    // on the prorated BillingAmt.
                                                    string newAmount = Convert.ToString(Math.Round(caluclateTax(Convert.ToDecimal(finalTotalRecurAmount), 0, au), posdecimal));

                                                    foreach (var payment in EntAdditionalPayments)
                                                    {
                                                        // Matching is by adpy_Name: each entry with that
                                                        // name gets the new amount, and the amount is added
                                                        // to recurramt once per match, e.g. a 10 percent
                                                        // item on 450 adds 45.
                                                        if (payment.adpy_Name == au[0].adpy_Name)
                                                        {
                                                            payment.adpy_comuteAmount = newAmount;
                                                            recurramt += Convert.ToDecimal(newAmount);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // New external numbers are made for the second bill, so it
                                        // does not share those of the first.
                                        ExternalBillno = string.Empty;
                                        ExternalReceiptno = string.Empty;
                                        if (ExternalBillingReq)
                                        {
                                            ExternalBillno = System.Guid.NewGuid().ToString();
                                            ExternalReceiptno = System.Guid.NewGuid().ToString();
                                        }
                                        diff = decimal.Zero;
                                        for (int k = 0; k <= EntPaymentOrg.Length - 1; k++)
                                        {
                                            // Tenders are now rescaled to recurramt, the rounded
                                            // recurring amount plus the recomputed taxes.
                                            if (Convert.ToDecimal(membershiptotal) > decimal.Zero)
                                                EntPayment[k].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[k].Bipy_AmountPaid) * (Convert.ToDecimal(recurramt)) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));

                                            if (k == EntPaymentOrg.Length - 1)
                                                EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round((Convert.ToDecimal(recurramt) - diff), posdecimal));
                                            else
                                                diff = diff + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid);

                                            EntPayment[k].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid), posdecimal));
                                            EntPayment[k].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal((string.IsNullOrEmpty(EntPayment[k].Bipy_TotalAmountPaidInBill)) ? "0" : EntPayment[k].Bipy_TotalAmountPaidInBill) + Convert.ToDecimal(EntPayment[k].Bipy_AmountPaid));
                                        }

                                        // OrgMemb is true only around this bill call and is reset
                                        // right after it. If the call throws, the reset is skipped
                                        // and the flag stays true.
                                        OrgMemb = true;
                                        removeAddAdditionalpaymentamt = false;

                                        // The second bill's result replaces the first one's as the
                                        // method result.
                                        result = CreateMembershipBill_Contract(recurramt + recurramtper);
                                        OrgMemb = false;
                                    }

                                }

                                // Runs for all three day-of-month cases. When neither amount test
                                // held, result is still SaveContract_New's positive value, so a
                                // deposit is made although no bill was created.
                                if (result > 0)
                                {
                                    // The deposit uses BillingAmt, which is finalTotalRecurAmount
                                    // on the last path and the prorated total on the equal path.
                                    // When no bill was made, it is the incoming BillingAmt.
                                    ContractDeposit(Convert.ToString(Convert.ToDecimal(BillingAmt) * (MinimumInstallmentToBeDeposited - 1)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = 0;
                // The saved contract is removed by the delete procedure, using MemberContractId
                // and Memberid on the current tran, before the exception goes back to the caller.
                SqlHelper.ExecuteNonQuery(tran, "Proc_MemberContract_Delete", MemberContractId, Memberid);
                throw ex;
            }
            // Returns 0 after failed validation, otherwise the last positive-or-not value from
            // SaveContract_New or CreateMembershipBill_Contract.
            return result;
        }
    }

}
