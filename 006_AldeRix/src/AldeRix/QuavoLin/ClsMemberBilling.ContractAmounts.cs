/*
 * Works out and writes the bills for a member contract whose start date may fall before the
 * billing cycle date. CreateContract validates and saves the contract. It then either bills one
 * full cycle when the start date equals the cycle date, or prorates the memberships up to the
 * cycle date with SetProMemberShip. In that second path it also prices percentage-based additional
 * payments through SetAdditionalPaymentAmount and caluclateTax, spreads the total over the payment
 * lines with SetSplitBillingPayment, and may add a second bill for the first full cycle. All of
 * these read and overwrite shared fields (membership and additional payment arrays, BillingAmt,
 * Additionalpaymentamt, payment lines, the tran transaction), so their call order matters.
 * GetBillCount repeats the bill-count decision without writing any field.
 */
using System;
using MySql.Data.MySqlClient;
using System.Collections;
using System.Data;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using System.Collections.Generic;
using PRITANIX;
using System.Linq;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        public DataSet RecurringBillingMembers_New(int days, int TenantId, int ContractId)
        {
            DataSet BillingMembers;
            MySqlParameter[] pParms = new MySqlParameter[3];
            try
            {
                tran = DataProvider.GetTransaction();
                pParms[0] = new MySqlParameter("@TenantId", TenantId);
                pParms[1] = new MySqlParameter("@ContractId", ContractId);
                pParms[2] = new MySqlParameter("@Billingcycledays", BillingcycleDays);
                BillingMembers = SqlHelper.ExecuteDataset(tran, "Proc_RecurringBilling_Member_GetAll_new", pParms);
                tran.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
            return BillingMembers;
        }

        public DataTable Contract_GetAll()
        {
            DataTable _ContractData;
            MySqlParameter[] pParms = new MySqlParameter[3];
            try
            {
                tran = DataProvider.GetTransaction();
                pParms[0] = new MySqlParameter("@TenantId", Tenantid);
                pParms[1] = new MySqlParameter("@Status", 1);
                pParms[2] = new MySqlParameter("@BillingcycleDate", BillingcycleDays);
                _ContractData = SqlHelper.ExecuteDataset(tran, "Proc_Contract_GetAll", pParms).Tables[0];
                tran.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return _ContractData;
        }
        /// <summary>
        /// Returns the recurring total: Mepi_RecurringPrice of every recurring membership plus the
        /// amount of every recurring additional payment computed as "fixed amt" or "variable amt".
        /// Through the ref argument it also returns the percentage-based charges on the membership
        /// part alone; that value stays 0 when EntAdditionalPayments is null or empty.
        /// </summary>
        public decimal GetRecurringAmount(ref decimal RecurringAdditionalAmt) 
        {
            decimal Recurringamt = 0;
            RecurringAdditionalAmt = 0;
            for (int i = 0; i < EntMemberships.Length; i++)
            {
                if (EntMemberships[i].Mepi_IsRecurring)
                {
                    Recurringamt = Recurringamt + Convert.ToDecimal(EntMemberships[i].Mepi_RecurringPrice);
                }
            }
            if (EntAdditionalPayments != null)
            {
                if (EntAdditionalPayments.Length != 0)
                {
                    // This runs before any fixed or variable amounts are added, so the percentages
                    // apply only to the membership sum. Example: recurring prices 100 and 50 give
                    // 150, and a recurring 10% "base" entry sets the ref value to 15. A recurring
                    // fixed amount of 20 then makes the return value 170.
                    RecurringAdditionalAmt = caluclateTax(Recurringamt, 1, null);
                    for (int i = 0; i < EntAdditionalPayments.Length; i++)
                    {
                        if (EntAdditionalPayments[i].IsRecurring && (Convert.ToString(EntAdditionalPayments[i].adpy_comuteType).ToLower() == "fixed amt" || Convert.ToString(EntAdditionalPayments[i].adpy_comuteType).ToLower() == "variable amt"))
                        {
                            Recurringamt = Recurringamt + Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                        }
                    }
                }
            }
            return Recurringamt;
        }
        /// <summary>
        /// Sums adpy_comuteAmount over the "fixed amt" and "variable amt" entries of
        /// EntAdditionalPayments, returning 0 when the array is null or empty. A positive
        /// isrecurring skips non-recurring entries. Unless getall is true, an entry counts only
        /// when its adpy_Type matches isrefundable, ignoring case. Example: "Non Refundable" fixed
        /// 40 and "Refundable" fixed 25 with getall false and isrefundable "Non Refundable" give
        /// 40.
        /// </summary>
        public decimal GetAdditionalPaymentAmount(string isrefundable, bool getall, int isrecurring)
        {
            decimal amt = 0;
            if (EntAdditionalPayments != null)
            {
                if (EntAdditionalPayments.Length != 0)
                {
                    for (int i = 0; i < EntAdditionalPayments.Length; i++)
                    {
                        if (isrecurring > 0 && !EntAdditionalPayments[i].IsRecurring)
                        {
                            continue;
                        }
                        else
                        {
                            if ((Convert.ToString(EntAdditionalPayments[i].adpy_comuteType).ToLower() == "fixed amt" || Convert.ToString(EntAdditionalPayments[i].adpy_comuteType).ToLower() == "variable amt") && (getall || Convert.ToString(EntAdditionalPayments[i].adpy_Type).ToLower() == isrefundable.ToLower()))
                                amt = amt + Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                        }
                    }
                }
            }
            return amt;
        }
        /// <summary>
        /// Turns percentage-type additional payments into an amount. Each entry's adpy_comuteAmount
        /// is read as a percent and applied to a base chosen by its lowercased adpy_comuteType.
        /// Items replaces EntAdditionalPaymentsOrg as the list to walk when it is given. "fixed
        /// amt", "variable amt" and any other unmatched type add nothing.
        /// </summary>
        public decimal caluclateTax(decimal _ProductBaseAmount, int isrecurring, ClsAdditionalPaymentDataOrg[] Items)
        {
            ClsAdditionalPaymentDataOrg[] _TemDepType = EntAdditionalPaymentsOrg;
            if (Items != null)
            {
                _TemDepType = Items;
            }

            string memDepType = "";
            decimal memDepAmt = 0;
            decimal memDepPerc = 0;
            // The guard tests EntAdditionalPaymentsOrg, not the list chosen above, so the result
            // is 0 whenever that field is null or empty, even when Items is passed.
            if (EntAdditionalPaymentsOrg != null)
            {
                if (EntAdditionalPaymentsOrg.Length != 0)
                {
                    for (int i = 0; i <= _TemDepType.Length - 1; i++)
                    {
                        if (isrecurring > 0 && !_TemDepType[i].IsRecurring)
                        {
                            continue;
                        }
                        memDepType = Convert.ToString(_TemDepType[i].adpy_comuteType).ToLower();
                        memDepPerc = Convert.ToDecimal(_TemDepType[i].adpy_comuteAmount);
                        // Example: base 200, non-refundable fixed total 40, rate 5. A "base" entry
                        // adds 200*5/100 = 10, an "all non refundable" entry adds 40*5/100 = 2,
                        // and "base + all non refundable" adds (200+40)*5/100 = 12. The
                        // non-refundable total comes from GetAdditionalPaymentAmount over
                        // EntAdditionalPayments, not from this list.
                        if (memDepType == "base" | memDepType == "base + all refundable")
                        {
                            memDepAmt = memDepAmt + _ProductBaseAmount * memDepPerc / 100;
                        }
                        else if (memDepType == "all non refundable" | memDepType == "all refundable + all non refundable")
                        {
                            memDepAmt = memDepAmt + GetAdditionalPaymentAmount("Non Refundable", false, isrecurring) * memDepPerc / 100;
                        }
                        else if (memDepType == "base + all non refundable" | memDepType == "base + all refundable + all non refundable")
                        {
                            memDepAmt = memDepAmt + (_ProductBaseAmount + GetAdditionalPaymentAmount("Non Refundable", false, isrecurring)) * memDepPerc / 100;
                        }
                    }
                }
            }
            return memDepAmt;
        }


        /// <summary>
        /// Decides how many bills a new contract produces without creating any. It uses the same
        /// start-date, per-day and BillingAmt comparisons as the prorated path of CreateContract.
        /// </summary>
        public IDictionary<string, object> GetBillCount()
        {
            ArrayList arrbillno = new ArrayList();
            int date = Convert.ToDateTime(EntContractData.ContractStartDate).Day;
            string Billings = "";
            int BillCount = 0;
            IDictionary<string, object> retStruct;
            // IF CONTRACT START DATE = BILLING CYCLE DATE,. CREATE SAME BILLING AND MEMBER SHIP ALSO
            int result = System.DateTime.Compare(Convert.ToDateTime(EntContractData.ContractStartDate), BillingCycleDate);
            // DateTime.Compare is exact, so a start date and cycle date on the same day but with
            // different times do not count as equal.
            if (result == 0)
            {
                Billings = "2 bills";
                BillCount = 2;
            }
            else
            {
                int DateDifference;
                decimal amtPerDay = 0,
                    InstallmentAmount = 0;
                decimal RecurringAmt = Convert.ToDecimal(BillingAmt);
                for (int i = 0; i < EntMemberships.Length; i++)
                {
                    if (EntMemberships[i].Mepi_IsRecurring)
                    {
                        // Per-day rate is each recurring membership's actual amount over its valid
                        // days, summed; a Validdays of 0 would throw a DivideByZeroException.
                        // Example: 300 over 30 days and 60 over 30 days give 12 per day.
                        amtPerDay = amtPerDay + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);
                    }
                }

                // Convert.ToInt32 rounds the fractional day count to the nearest whole number,
                // halves going to the even one. Example: start on the 20th and cycle date on the
                // 1st of the next 30-day month give 11 days, so with 12 per day InstallmentAmount
                // is 132.
                DateDifference = Convert.ToInt32(BillingCycleDate.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays);
                InstallmentAmount = DateDifference * amtPerDay;
                // A start day-of-month at or below PercentageOf_Days_ForInstallment always yields
                // a count of 2, before any amount comparison. Both sides of the later comparisons
                // are rounded to posdecimal places.
                if (date <= Convert.ToInt32(PercentageOf_Days_ForInstallment))
                {
                    Billings = "2 bills";
                    BillCount = 2;
                }
                else if (Math.Round(InstallmentAmount, posdecimal) == Math.Round(Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal))
                {
                    Billings = "2 bills";
                    BillCount = 2;
                }
                else if (Math.Round(Convert.ToDecimal(RecurringAmt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal) >= Math.Round(InstallmentAmount, posdecimal))
                {
                    Billings = "3 bills";
                    BillCount = 2;
                }
            }

            // The dictionary carries only BillCount, under the key "billcount". When no branch
            // matches, for example when the prorated amount exceeds BillingAmt plus the additional
            // amount, the count is 0.
            retStruct = (new Dictionary<string, object>
                {
        { "billcount", BillCount}
        });

            return retStruct;
        }

        /// <summary>
        /// Validates and saves the contract, then creates its bills and runs ContractDeposit when
        /// the last created bill id is positive. Returns that id, or the saved contract's id when
        /// the prorated path creates no bill. On any exception it deletes the member contract
        /// through the shared tran and rethrows.
        /// </summary>
        public int CreateContract()
        {
            int billid = 0;
            int date = Convert.ToDateTime(EntContractData.ContractStartDate).Day;
            // Additionalpaymentamt is rewritten as a string rounded to posdecimal places. Every
            // later split and comparison reads this rounded value.
            Additionalpaymentamt = Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal).ToString();
            decimal RecurringAmount_FirstBill = default(decimal), RecurringAmount = default(decimal);
            decimal totalchargedamt = 0, InstallmentAmount = 0;
            int DateDifference;
            decimal amtPerDay, amountPayable = 0;
            string days = string.Empty;

            decimal OneTimeAmount = 0;

            decimal TotalRecurringAmount = 0,
                    AddPaymentRecurring = 0;

            int ContractDays = 0;
            decimal installmentsum;
            try
            {
                if (SaveContract_Validate())
                {
                    // Deposit payments are dropped from EntAdditionalPayments before any total is
                    // taken, so GetRecurringAmount and the percentage pricing below never see
                    // them.
                    EntAdditionalPayments = _AllAdditionalPayment
                        .Where(o => !o.isDepositePayment).ToArray();

                    billid = SaveContract_New();

                    if (billid > 0)
                    {
                        // RecurringAmount_FirstBill holds the recurring membership plus
                        // fixed/variable total. RecurringAmount receives the percentage charges on
                        // the membership part; both feed the amounts handed to
                        // CreateMembershipBill_Contract.
                        RecurringAmount_FirstBill = GetRecurringAmount(ref RecurringAmount);
                        RecurringAmount_FirstBill = Convert.ToDecimal(Math.Round(RecurringAmount_FirstBill, posdecimal));
                        // When the contract starts exactly on the billing cycle date, no proration
                        // is needed and a single full-cycle bill is built.
                        if (System.DateTime.Compare(Convert.ToDateTime(EntContractData.ContractStartDate), BillingCycleDate) == 0)
                        {
                            AddAdditionalpaymentamt = true;
                            // The loop runs once with Month 0, so AddMonths(Prod_ProductMonth * 0)
                            // leaves Actdate on the cycle date.
                            for (int Month = 0; Month < 1; Month++)
                            {
                                for (int i = 0; i < EntMemberships.Length; i++)
                                {
                                    // Example: cycle date 1 March and Prod_ProductMonth 1 give
                                    // Actdate 1 March, expiry 31 March (one month on, minus a day)
                                    // and Validdays 30. The same dates are written to both
                                    // membership arrays, and both arrays' actual amounts go into
                                    // TotalRecurringAmount.
                                    EntMemberships[i].Actdate = BillingCycleDate.AddMonths(EntMemberships[i].Prod_ProductMonth * Month).ToString();
                                    EntMemberships[i].Mepi_ExpiryDate = BillingCycleDate.AddMonths((EntMemberships[i].Prod_ProductMonth * (Month + 1))).AddDays(-1).ToString();
                                    EntMemberships[i].Validdays = Convert.ToDateTime(EntMemberships[i].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[i].Actdate)).TotalDays.ToString();
                                    TotalRecurringAmount = TotalRecurringAmount + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                                }
                                for (int j = 0; j < EntMembershipsOrg.Length; j++)
                                {
                                    EntMembershipsOrg[j].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[j].Prod_ProductMonth * Month).ToString();
                                    EntMembershipsOrg[j].Mepi_ExpiryDate = BillingCycleDate.AddMonths((EntMembershipsOrg[j].Prod_ProductMonth * (Month + 1))).AddDays(-1).ToString();
                                    EntMembershipsOrg[j].Validdays = Convert.ToDateTime(EntMembershipsOrg[j].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[j].Actdate)).TotalDays.ToString();
                                    TotalRecurringAmount = TotalRecurringAmount + Convert.ToDecimal(EntMembershipsOrg[j].Mepi_ActualAmount);

                                }

                                AddPaymentRecurring = GetRecurringAmount(ref RecurringAmount);
                                if (!string.IsNullOrEmpty(Additionalpaymentamt))
                                {
                                    OneTimeAmount = Convert.ToDecimal(Additionalpaymentamt);
                                }
                                amountPayable = 0;
                                // Same proportional split as SetSplitBillingPayment, with
                                // OneTimeAmount plus TotalRecurringAmount as the new total; the
                                // last line takes the remainder so the lines add up exactly.
                                for (int f = 0; f <= EntPaymentOrg.Length - 1; f++)
                                {
                                    if (Convert.ToDecimal(membershiptotal) > 0)
                                        EntPayment[f].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[f].Bipy_AmountPaid) * (OneTimeAmount + TotalRecurringAmount) / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                                    if (f == EntPaymentOrg.Length - 1)
                                        EntPayment[f].Bipy_AmountPaid = Convert.ToString(Math.Round(OneTimeAmount + TotalRecurringAmount - amountPayable, posdecimal));
                                    else
                                        amountPayable = amountPayable + Convert.ToDecimal(EntPayment[f].Bipy_AmountPaid);
                                    EntPayment[f].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[f].Bipy_AmountPaid), posdecimal).ToString();
                                    EntPayment[f].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[f].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[f].Bipy_TotalAmountPaidInBill) + Convert.ToDecimal(EntPayment[f].Bipy_AmountPaid));
                                }
                                // BillingAmt becomes the full-cycle membership total before the
                                // bill is written. External bill and receipt numbers are fresh
                                // GUID strings only when ExternalBillingReq is set, and empty
                                // otherwise.
                                BillingAmt = TotalRecurringAmount.ToString();
                                ExternalBillno = string.Empty;
                                ExternalReceiptno = string.Empty;
                                if (ExternalBillingReq)
                                {
                                    ExternalBillno = Guid.NewGuid().ToString();
                                    ExternalReceiptno = Guid.NewGuid().ToString();
                                }
                                billid = CreateMembershipBill_Contract(AddPaymentRecurring);
                            }
                            if (billid > 0)
                                ContractDeposit();
                        }
                        else
                        {
                            days = string.Empty;
                            ContractDays = 0;
                            amtPerDay = 0;
                            InstallmentAmount = 0;
                            // totalchargedamt keeps BillingAmt as it was on entry. BillingAmt is
                            // cleared further down and rebuilt from prorated amounts, but the
                            // later comparison uses this original value.
                            totalchargedamt = Convert.ToDecimal(BillingAmt);
                            OneTimeAmount = TotalRecurringAmount = 0;
                            AddPaymentRecurring = 0;
                            AddAdditionalpaymentamt = true;
                            days = string.Empty;

                            for (int i = 0; i < EntMemberships.Length; i++)
                            {
                                if (EntMemberships[i].Mepi_IsRecurring)
                                {
                                    amtPerDay = amtPerDay + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);
                                }
                            }

                            // Per-day rate and InstallmentAmount are taken from the full-cycle
                            // amounts and valid days, before SetProMemberShip rewrites them.
                            // Example: 12 per day over 11 days gives 132.
                            ContractDays = Convert.ToInt32(EntContractData.ContractEndDate.Subtract(EntContractData.ContractStartDate).TotalDays);

                            DateDifference = Convert.ToInt32(BillingCycleDate.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate)).TotalDays);

                            InstallmentAmount = DateDifference * amtPerDay;
                            // Must be "0" here because SetProMemberShip adds every membership's
                            // amount onto BillingAmt; any earlier value would be counted twice.
                            BillingAmt = "0";

                            AddAdditionalpaymentamt = true;
                            // Prorates recurring memberships to the days from contract start to
                            // the cycle date, adding them to TotalRecurringAmount, and adds
                            // non-recurring ones to OneTimeAmount. The resulting BillingAmt is the
                            // base that SetAdditionalPaymentAmount uses to price percentage
                            // entries.
                            SetProMemberShip(ref TotalRecurringAmount, ref OneTimeAmount);
                            AddPaymentRecurring = SetAdditionalPaymentAmount(RecurringAmount, false, ref TotalRecurringAmount, ref AddAdditionalpaymentamt);
                            // Payment lines are scaled to the prorated total: memberships,
                            // percentage charges and fixed/variable additional amounts.
                            SetSplitBillingPayment(TotalRecurringAmount + AddPaymentRecurring + OneTimeAmount);
                            // An early start day produces one bill at the recurring amounts
                            // (recurring total plus membership percentage charges), with no
                            // separate full-cycle bill.
                            if (date <= Convert.ToInt32(PercentageOf_Days_ForInstallment))
                            {
                                billid = CreateMembershipBill_Contract(RecurringAmount + RecurringAmount_FirstBill);
                                if (billid > 0)  // Deposite part
                                    ContractDeposit();
                            }
                            else
                            {
                                // When the prorated amount equals the prorated BillingAmt plus the
                                // additional amount after rounding, one bill is made from
                                // BillingAmt plus the percentage charges.
                                if (Math.Round(InstallmentAmount, posdecimal) == Math.Round(Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal))
                                {
                                    billid = CreateMembershipBill_Contract(Convert.ToDecimal(BillingAmt) + RecurringAmount);
                                }

                                else if (Math.Round(Convert.ToDecimal(totalchargedamt) + Convert.ToDecimal(Additionalpaymentamt), posdecimal) >= Math.Round(InstallmentAmount, posdecimal))
                                {
                                    // First bill covers the prorated part. The loop below, which
                                    // runs once with Month 0, reuses the objects to build the bill
                                    // for the first full cycle starting on the cycle date.
                                    billid = CreateMembershipBill_Contract(RecurringAmount + RecurringAmount_FirstBill);
                                    for (int Month = 0; Month < 1; Month++)
                                    {
                                        // A new transaction replaces the shared tran field; the
                                        // catch block uses whichever transaction tran holds at
                                        // that point.
                                        tran = DataProvider.GetTransaction();
                                        for (int i = 0; i < EntMemberships.Length; i++)
                                        {
                                            EntMemberships[i].Actdate = BillingCycleDate.AddMonths(EntMemberships[i].Prod_ProductMonth * Month).ToString();
                                            EntMemberships[i].Mepi_ExpiryDate = BillingCycleDate.AddMonths((EntMemberships[i].Prod_ProductMonth * (Month + 1))).AddDays(-1).ToString();
                                            EntMemberships[i].Validdays = Convert.ToDateTime(EntMemberships[i].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMemberships[i].Actdate)).TotalDays.ToString();
                                        }
                                        for (int i = 0; i < EntMembershipsOrg.Length; i++)
                                        {
                                            EntMembershipsOrg[i].Actdate = BillingCycleDate.AddMonths(EntMembershipsOrg[i].Prod_ProductMonth * Month).ToString();
                                            EntMembershipsOrg[i].Mepi_ExpiryDate = BillingCycleDate.AddMonths((EntMembershipsOrg[i].Prod_ProductMonth * (Month + 1))).AddDays(-1).ToString();
                                            EntMembershipsOrg[i].Validdays = Convert.ToDateTime(EntMembershipsOrg[i].Mepi_ExpiryDate).Subtract(Convert.ToDateTime(EntMembershipsOrg[i].Actdate)).TotalDays.ToString();
                                        }
                                        // For the full-cycle bill only recurring additional
                                        // payments are kept, taken from the whole list, and
                                        // BillingAmt becomes the sum of recurring membership
                                        // prices.
                                        EntAdditionalPayments = _AllAdditionalPayment
                                           .Where(o => o.IsRecurring).ToArray();
                                          installmentsum = EntMemberships.Where(o => o.Mepi_IsRecurring).Select(o => Convert.ToDecimal(o.Mepi_RecurringPrice)).Sum();
                                        BillingAmt = Convert.ToString(installmentsum);
                                        // The flag is cleared first; SetAdditionalPaymentAmount
                                        // sets it back to true only if some original additional
                                        // payment is recurring.
                                        TotalRecurringAmount = RecurringAmount_FirstBill;
                                        AddAdditionalpaymentamt = false;
                                        AddPaymentRecurring = SetAdditionalPaymentAmount(RecurringAmount, true, ref TotalRecurringAmount, ref AddAdditionalpaymentamt);
                                        ExternalBillno = string.Empty;
                                        ExternalReceiptno = string.Empty;
                                        if (ExternalBillingReq)
                                        {
                                            ExternalBillno = Guid.NewGuid().ToString();
                                            ExternalReceiptno = Guid.NewGuid().ToString();
                                        }
                                        SetSplitBillingPayment(TotalRecurringAmount);
                                        // OrgMemb is true only for this one
                                        // CreateMembershipBill_Contract call and is reset right
                                        // after it.
                                        OrgMemb = true;
                                        removeAddAdditionalpaymentamt = false;
                                        billid = CreateMembershipBill_Contract(RecurringAmount + RecurringAmount_FirstBill);
                                        OrgMemb = false;
                                    }
                                }

                                // billid now holds the last bill created. If neither amount branch
                                // matched, it still holds the saved contract's id, so the deposit
                                // is recorded in that case too.
                                if (billid > 0)  // Deposite part
                                    ContractDeposit();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure cleanup removes the member contract with the MemberContractId and
                // Memberid fields before the exception goes to the caller.
                billid = 0;
                SqlHelper.ExecuteNonQuery(tran, "Proc_MemberContract_Delete", MemberContractId, Memberid);
                throw ex;
            }
            return billid;
        }

        private void SetSplitBillingPayment(decimal TotalPayment)
        {
            decimal amountPayable = 0;
            for (int i = 0; i <= EntPaymentOrg.Length - 1; i++)
            {
                if (Convert.ToDecimal(membershiptotal) > 0)
                    EntPayment[i].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[i].Bipy_AmountPaid) * TotalPayment / (Convert.ToDecimal(membershiptotal) + Convert.ToDecimal(Additionalpaymentamt)));
                if (i == EntPaymentOrg.Length - 1)
                    EntPayment[i].Bipy_AmountPaid = Convert.ToString(Math.Round(TotalPayment - amountPayable, posdecimal));
                else
                    amountPayable = amountPayable + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid);
                EntPayment[i].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid), posdecimal).ToString();
                // Each line's new amount is added to its running Bipy_TotalAmountPaidInBill, with
                // an empty value treated as 0.
                EntPayment[i].Bipy_TotalAmountPaidInBill = Convert.ToString(Convert.ToDecimal(string.IsNullOrEmpty(EntPayment[i].Bipy_TotalAmountPaidInBill) ? "0" : EntPayment[i].Bipy_TotalAmountPaidInBill) + Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid));
            }
        }
        /// <summary>
        /// Prorates each recurring membership to the days from contract start to the billing cycle
        /// date, adding its discounted amount to TotalAmountPaid. Non-recurring memberships only
        /// get the start date as Actdate and add their amount to oneTimeAmt. Each membership's
        /// resulting amount is also added onto BillingAmt, which the caller must reset first.
        /// </summary>
        private void SetProMemberShip(ref decimal TotalAmountPaid, ref decimal oneTimeAmt)
        {
            int NumberOfDays = Convert.ToInt32((BillingCycleDate.Subtract(Convert.ToDateTime(EntContractData.ContractStartDate))).TotalDays);
            for (int i = 0; i < EntMemberships.Length; i++)
            {
                if (EntMemberships[i].Mepi_IsRecurring)
                {
                    decimal BaseCost = Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost);
                    // The original Validdays, base cost, sessions and usable days are read before
                    // the fields are overwritten, because the scaling below divides by the
                    // original Validdays.
                    int Validdays = Convert.ToInt32(EntMemberships[i].Validdays);
                    int NoOfSession = Convert.ToInt32(EntMemberships[i].Mepi_NoOfSession);
                    int ProdUsableDays = Convert.ToInt32(EntMemberships[i].Mepi_ProdUsableDays);
                    string ExpiryDate = EntMemberships[i].Mepi_ExpiryDate;

                    decimal Amtper_Day = Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount) / Convert.ToInt32(EntMemberships[i].Validdays);

                    EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                    EntMemberships[i].Validdays = NumberOfDays.ToString();
                    EntMemberships[i].Mepi_ExpiryDate = EntContractData.ContractStartDate.AddDays(NumberOfDays).ToString();
                    EntMemberships[i].Expdate = EntContractData.ContractStartDate.AddDays(NumberOfDays).ToString();
                    // Example: base cost 300, Validdays 30 and 11 days to the cycle date give a
                    // prorated base cost of 110.
                    EntMemberships[i].Mepi_BaseCost = (BaseCost * NumberOfDays / Validdays).ToString();
                    // Sessions and usable days use integer arithmetic and truncate. Example: 12
                    // sessions * 11 days / 30 = 4. Mepi_ProdValidDays receives the same truncated
                    // usable-day figure.
                    EntMemberships[i].Mepi_ProdUsableDays = (NumberOfDays * ProdUsableDays / Validdays).ToString();
                    EntMemberships[i].Mepi_NoOfSession = (NumberOfDays * NoOfSession / Validdays).ToString();

                    // proDiscount is applied as a percent of the prorated base cost. Example: 110
                    // at 10% gives an actual amount of 99 and a discount amount of 11.
                    decimal DiscountedAmount = (Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) - Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[i].proDiscount) / 100);
                    EntMemberships[i].Mepi_ActualAmount = DiscountedAmount.ToString();
                    EntMemberships[i].Mepi_DiscountPercent = EntMemberships[i].proDiscount;
                    EntMemberships[i].Mepi_userdiscount = EntMemberships[i].proDiscount;
                    EntMemberships[i].Mepi_DiscountAmount = (Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost) * Convert.ToDecimal(EntMemberships[i].proDiscount) / 100).ToString();
                    EntMemberships[i].Mepi_ProdValidDays = (NumberOfDays * ProdUsableDays / Validdays).ToString();

                    TotalAmountPaid = TotalAmountPaid + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                }
                else
                {
                    EntMemberships[i].Actdate = EntContractData.ContractStartDate.ToString();
                    oneTimeAmt = oneTimeAmt + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount);
                }
                BillingAmt = (Convert.ToDecimal(BillingAmt) + Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount)).ToString();
            }
        }

        /// <summary>
        /// Prices every percentage-type original additional payment against BillingAmt and writes
        /// the amount into each EntAdditionalPayments entry with the same adpy_Name. Each match is
        /// added to TotalAmountPaid. Returns the fixed/variable total of EntAdditionalPayments.
        /// When Additionalpaymentamt is null or empty, nothing changes and 0 is returned.
        /// </summary>
        private decimal SetAdditionalPaymentAmount(decimal RecurringAdditionalAmt, bool isrecurring, ref decimal TotalAmountPaid, ref bool AddAdditionalpaymentamt)
        {
            decimal AddPaymentRecurring = default(decimal);
            if (!string.IsNullOrEmpty(Additionalpaymentamt))
            {
                // Runs before percentages are replaced by amounts, so RecurringPercentage on
                // recurring entries keeps the rate rather than the priced amount.
                SetAdditionalPaymentRecurringAmount(RecurringAdditionalAmt);
                // Taken before the loop. Only fixed/variable entries are summed, and the loop
                // overwrites only the other types, so the overwrites never change this sum or the
                // non-refundable totals that caluclateTax reads.
                AddPaymentRecurring = EntAdditionalPayments
                    .Where(o => Convert.ToString(o.adpy_comuteType).ToLower() == "fixed amt" || Convert.ToString(o.adpy_comuteType).ToLower() == "variable amt")
                    .Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();
                for (int i = 0; i <= EntAdditionalPaymentsOrg.Length - 1; i++)
                {
                    string adpy_comuteType = Convert.ToString(EntAdditionalPaymentsOrg[i].adpy_comuteType).ToLower();

                    // With isrecurring true, non-recurring entries are skipped and any recurring
                    // entry sets the caller's AddAdditionalpaymentamt flag.
                    if (isrecurring)
                    {
                        if (!EntAdditionalPaymentsOrg[i].IsRecurring) continue;
                        if (EntAdditionalPaymentsOrg[i].IsRecurring) AddAdditionalpaymentamt = true;
                    }
                    if (adpy_comuteType != "fixed amt" && adpy_comuteType != "variable amt")
                    {
                        ClsAdditionalPaymentDataOrg[] tempDepType = new ClsAdditionalPaymentDataOrg[1];
                        tempDepType[0] = EntAdditionalPaymentsOrg[i];
                        // Passing a single-entry array prices this entry alone. Example:
                        // BillingAmt 110 and a 5% "base" entry give 5.50 after rounding to
                        // posdecimal places.
                        string _memfeetaxamt = Convert.ToString(Math.Round(caluclateTax(Convert.ToDecimal(BillingAmt), 0, tempDepType), posdecimal));
                        foreach (ClsAdditionalPaymentData item in EntAdditionalPayments)
                        {
                            if (item.adpy_Name == tempDepType[0].adpy_Name)
                            {
                                item.adpy_comuteAmount = _memfeetaxamt;
                                TotalAmountPaid = TotalAmountPaid + Convert.ToDecimal(_memfeetaxamt);
                            }
                        }
                    }
                }
            }
            return AddPaymentRecurring;
        }
        /// <summary>
        /// On every recurring entry of EntAdditionalPayments, stores the given amount as
        /// RecurringAmount and the current adpy_comuteAmount as RecurringPercentage. Nothing is
        /// written when Additionalpaymentamt is null or empty.
        /// </summary>
        private void SetAdditionalPaymentRecurringAmount(decimal RecurringAdditionalAmt)
        {
            if (!string.IsNullOrEmpty(Additionalpaymentamt))
            {
                for (int i = 0; i <= EntAdditionalPayments.Length - 1; i++)
                {
                    if (EntAdditionalPayments[i].IsRecurring)
                    {
                        EntAdditionalPayments[i].RecurringAmount = RecurringAdditionalAmt;
                        EntAdditionalPayments[i].RecurringPercentage = Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount);
                    }
                }
            }
        }
    }
}
