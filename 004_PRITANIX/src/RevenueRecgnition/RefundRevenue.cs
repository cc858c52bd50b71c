/*
 * Works out how much of a membership or POS sale is still unrecognised on a refund date, and books
 * the refund against revenue. The constructor loads revenue, freeze and session rows for one
 * membership. It then fills the public deferred and current-month values in a fixed order, because
 * each step reads fields set by the one before. Freeze ranges are expanded into single dates so
 * that any date window can be counted by direct comparison. The static method takes refund rows
 * that already carry these figures. It splits each amount into refunded, recognised and expense
 * parts and writes them through RevenueDAL within the caller's transaction.
 */
using System;
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using CylaRio;
namespace PRITANIX.RevenueRecgnition
{
    public class RefundRevenue
    {
        /// <summary>
        /// Monthly revenue rows with Month, Year and ActiveDays columns; the constructor reads the
        /// membership's dates, per-day values and session settings from its last row.
        /// </summary>
        DataTable dtOlRevenue;
        /// <summary>
        /// Holds the raw freeze ranges only until the constructor replaces it with the expanded
        /// single-date table that GetNoofFreezDay reads through its FreezDate column.
        /// </summary>
        DataTable dtFreeze;
        public decimal DefferedValue { get; set; }
        /// <summary>
        /// Kept without a time part so day differences against the date-only ActivationDate and
        /// ExpiryDate come out as whole days.
        /// </summary>
        private DateTime RefundDate { get; set; }
        public decimal DefferedDiscountValue { get; set; }
        public int NonRecognizedDays { get; set; }
        public int CurrentRecognizedDays { get; set; }
        private int MemberProductInfoId { get; set; }
        private DataTable dtMemberProdinfo { get; set; }
        private DataTable Sessions { get; set; }

        private int TotalUsedSessions { get; set; }
        private bool IsSessionBased { get; set; }
        private int NoOfSessions { get; set; }
        private decimal PosAmount { get; set; }
        private decimal PosDiscountAmount { get; set; }
        private DateTime PosRecognizedDate { get; set; }
        private int AdditionalPaymentId { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime ActivationDate { get; set; }

        public decimal CurrentMonthRecognized { get; set; }
        public decimal CurrentMonthDiscountRecognized { get; set; }
        public decimal PerDayValue { get; set; }
        public decimal DiscountPerDayValue { get; set; }


        #region Utility Functions
        /// <summary>
        /// Expands each freeze range into single dates, both ends included. A freeze from the 3rd
        /// to the 5th adds three rows. The distinct table built from the view is returned, so
        /// overlapping ranges leave each date only once in the returned table.
        /// </summary>
        private DataTable GetFreezDate()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FreezDate", typeof(System.DateTime));
            DataView view = new DataView();

            foreach (DataRow dr in dtFreeze.Rows)
            {
                DateTime startDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime endDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;

                for (DateTime date = startDate; date <= endDate; date = date.AddDays(1).Date)
                {
                    dt.Rows.Add(date.Date);
                }
            }

            view = new DataView(dt);
            dt = view.ToTable(true, "FreezDate");

            return dt;
        }

        /// <summary>
        /// Any valueType other than "perdayvalue", in any case, selects the discount rate. For
        /// example, a PerDayValue of 3.50 over 11 non-recognised days gives 38.50 deferred.
        /// </summary>
        private decimal GetDefferedValue(string valueType)
        {
            decimal defValue = 0M;
            if (valueType.ToLower() == "perdayvalue")
            {
                defValue = PerDayValue * NonRecognizedDays;
            }
            else
            {
                defValue = DiscountPerDayValue * NonRecognizedDays;
            }

            return defValue;
        }

        /// <summary>
        /// Same rate selection as GetDefferedValue, but multiplied by the days already used in the
        /// refund month instead of the days left.
        /// </summary>
        private decimal GetCurrentMonthRecognized(string valueType)
        {
            decimal amt = 0M;
            if (valueType.ToLower() == "perdayvalue")
            {
                amt = PerDayValue * CurrentRecognizedDays;
            }
            else
            {
                amt = DiscountPerDayValue * CurrentRecognizedDays;
            }

            return amt;
        }
        /// <summary>
        /// Counts the days of the refund month already used, stopping before the refund date
        /// itself. A refund date outside activation to expiry yields 0.
        /// </summary>
        private int GetCurrentRecognizedDays()
        {
            int activeDays = 0;


            if (IsSessionBased)
            {

                // For session-based products the day count comes from the revenue row for the
                // refund's month and year, or 0 when no such row exists.
                DataView view = new DataView(dtOlRevenue);
                view.RowFilter = "Month=" + RefundDate.Month + " and Year=" + RefundDate.Year + ""; ;

                DataTable tbl = view.ToTable();
                if (tbl.Rows.Count > 0)
                {
                    activeDays = Convert.ToInt32(tbl.Rows[0]["ActiveDays"]);
                }
            }
            else
            {

                if (RefundDate >= ActivationDate && RefundDate <= ExpiryDate)
                {
                    // If the membership began in the refund month, counting starts at activation.
                    // Activation on the 5th and refund on the 15th gives 10 days (5th to 14th),
                    // less any freeze dates in that range.
                    if (RefundDate.Month == ActivationDate.Month && RefundDate.Year == ActivationDate.Year)
                    {
                        activeDays = (RefundDate - ActivationDate).Days;
                        activeDays = activeDays - GetNoofFreezDay(ActivationDate, RefundDate.AddDays(-1).Date);
                    }
                    else
                    {
                        // Otherwise counting starts on the 1st, so a refund on the 15th gives 14
                        // days (1st to 14th), less freeze dates from the 1st to the 14th.
                        var startDateOfCurrentMonth = new DateTime(RefundDate.Year, RefundDate.Month, 1).Date;
                        activeDays = (RefundDate - startDateOfCurrentMonth).Days;
                        activeDays = activeDays - GetNoofFreezDay(startDateOfCurrentMonth, RefundDate.AddDays(-1).Date);
                    }
                }
            }

            return activeDays;
        }
        /// <summary>
        /// Returns what is left to refund: sessions for session-based products, days otherwise. A
        /// refund after expiry leaves 0.
        /// </summary>
        private int GetNonRecognizedDay()
        {
            int activeDays = 0;
            if (RefundDate >= ActivationDate && RefundDate <= ExpiryDate)
            {

                if (IsSessionBased)
                {
                    // With 10 sessions and 4 used this gives 6; TotalUsedSessions must already be
                    // set.
                    activeDays = NoOfSessions - TotalUsedSessions;
                }
                else
                {
                    // Refund on the 10th and expiry on the 20th gives 11 days; with 2 freeze dates
                    // in that span, 9 remain.
                    activeDays = (ExpiryDate - RefundDate).Days + 1;//plus 1 to include today date
                    activeDays -= GetNoofFreezDay(RefundDate, this.ExpiryDate); //getting freez days to deduct from actual duration
                }
            }
            else if (RefundDate < ActivationDate)
            {

                if (IsSessionBased)
                {
                    activeDays = NoOfSessions - TotalUsedSessions;
                }
                else
                {
                    // Before activation nothing has been used, so every day in all revenue rows
                    // counts as unrecognised.
                    activeDays = Convert.ToInt32(dtOlRevenue.Compute("Sum(ActiveDays)", ""));

                }

            }

            return activeDays;
        }
        /// <summary>
        /// Counts freeze dates between the two dates, both ends included. This requires dtFreeze to
        /// be the expanded table, one row per date.
        /// </summary>
        private int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int freezDay = 0;
            if (dtFreeze.Rows.Count > 0)
            {
                for (int i = 0; i < dtFreeze.Rows.Count; i++)
                {
                    DateTime date = Convert.ToDateTime(dtFreeze.Rows[i]["FreezDate"]).Date;

                    if (date >= startDate.Date && date <= endDate.Date)
                    {
                        freezDay++;
                    }
                }
            }

            return freezDay;
        }
        /// <summary>
        /// Returns 0 for products that are not session based and when no session rows were loaded.
        /// </summary>
        public int GetUsedSession()
        {
            int usedSession = 0;
            if (IsSessionBased)
            {
                if (Sessions != null && Sessions.Rows.Count > 0)
                {
                    usedSession = Convert.ToInt32(Sessions.Compute("Sum(TotalUsed)", ""));
                }
            }

            return usedSession;
        }
        #endregion utility functions
        /// <summary>
        /// Each array entry is handled on its own. The running totals are reset at the top of every
        /// pass, so nothing carries over between entries. The config switch skips all writes.
        /// </summary>
        public static void ProcessRevMultileMembreshipsAndPosProd(int userId, MySqlTransaction tran, Refund_Membership_Pos[] refundArry)
        {
            if (ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1") return;

            decimal DefferedPerDayValue = 0M;
            decimal CurrentMonthRecognized = 0M;
            decimal CurrentMonthDiscountRecognized = 0M;
            decimal MembershipRefundRecognized = 0M;
            decimal membershipDiscountValue = 0M;
            decimal DiscountRefundrecognized = 0M;

            int oldActiveDays = 0;
            int membershipResult = 0;

            if (refundArry != null && refundArry.Length > 0)
            {
                for (int i = 0; i < refundArry.Length; i++)
                {
                    decimal refundAmount = Convert.ToDecimal(refundArry[i].Refund);
                    decimal deffered = Convert.ToDecimal(refundArry[i].Deffered);
                    decimal currentRecognized = Convert.ToDecimal(refundArry[i].CurrentMonthRecognized);
                    // Only the string "1" marks a POS product; any other value takes the
                    // membership path.
                    bool isPospProd = refundArry[i].isPosprod == "1" ? true : false;
                    int currentMonthRecognizedDays = Convert.ToInt32(refundArry[i].CurrentRecognizedDays);
                    int nonRecognizedDays = Convert.ToInt32(refundArry[i].NonRecognizedDays);
                    int billId = Convert.ToInt32(refundArry[i].BillId);
                    int additionalPaymentId = Convert.ToInt32(refundArry[i].additionalpaymentid);
                    DateTime refundDate = refundArry[i].RefundDate;
                    DateTime posRecognizedDate = refundArry[i].PosRecognizedDate;
                    int memberProductInfoId = Convert.ToInt32(refundArry[i].MemberProductinfoid);
                    DiscountRefundrecognized = 0M;
                    DefferedPerDayValue = 0M;
                    MembershipRefundRecognized = 0M;
                    membershipDiscountValue = 0M;
                    CurrentMonthDiscountRecognized = 0M;
                    CurrentMonthRecognized = 0M;
                    // Refund below deferred: the leftover deferred amount is recognised now.
                    // Deferred 100, refund 60 and current 20 give CurrentMonthRecognized 60 and
                    // refund-recognised 40. Over 10 days the per-day value is 6.
                    if (refundAmount < deffered)
                    {
                        CurrentMonthRecognized = deffered - refundAmount + currentRecognized;//deferred amount-refund amount+current recognized amount
                        DiscountRefundrecognized = deffered - refundAmount;
                        if (!isPospProd)
                        {
                            oldActiveDays = currentMonthRecognizedDays;
                            // A zero day count gives a per-day value of 0 rather than dividing by
                            // zero.
                            CurrentMonthDiscountRecognized = oldActiveDays != 0 ? CurrentMonthRecognized / Convert.ToDecimal(oldActiveDays) : 0;

                        }
                        MembershipRefundRecognized = refundAmount;

                    }
                    // Refund above deferred: the excess becomes expense. Refund 130 against
                    // deferred 100 gives expense 30 and refund 100. The per-day value uses the
                    // current recognised amount alone, so 20 over 10 days gives 2.
                    if (refundAmount > deffered)
                    {
                        membershipDiscountValue = refundAmount - deffered;//remained non recognized amount
                        MembershipRefundRecognized = deffered;
                        if (!isPospProd)
                        {
                            oldActiveDays = currentMonthRecognizedDays;
                            CurrentMonthDiscountRecognized = oldActiveDays != 0 ? currentRecognized / Convert.ToDecimal(oldActiveDays) : 0;
                        }
                    }

                    // Exact match: no expense, and refund-recognised stays 0 from the reset above.
                    if (refundAmount == deffered)
                    {
                        membershipDiscountValue = 0M;
                        MembershipRefundRecognized = refundAmount;
                        CurrentMonthRecognized = refundAmount;
                        if (!isPospProd)
                        {
                            oldActiveDays = currentMonthRecognizedDays;
                            CurrentMonthDiscountRecognized = oldActiveDays != 0 ? currentRecognized / Convert.ToDecimal(oldActiveDays) : 0;
                        }
                    }
                    // POS refunds are keyed by bill and additional payment. Memberships are keyed
                    // by member product info and refund month.
                    if (isPospProd)
                    {
                        MySqlParameter[] arrRevenuePay = new MySqlParameter[8];
                        arrRevenuePay[0] = new MySqlParameter("p_billid", billId);
                        arrRevenuePay[1] = new MySqlParameter("p_additionalpaymentid", additionalPaymentId);
                        arrRevenuePay[2] = new MySqlParameter("p_refundamount", MembershipRefundRecognized);
                        arrRevenuePay[3] = new MySqlParameter("p_expance", membershipDiscountValue);
                        arrRevenuePay[4] = new MySqlParameter("p_refundrecognized", DiscountRefundrecognized);
                        // Dates are sent as formatted strings, with time for the refund and
                        // recognised dates.
                        arrRevenuePay[5] = new MySqlParameter("p_refundDate", refundDate.ToString("yyyy-MM-dd HH:mm:ss"));
                        arrRevenuePay[6] = new MySqlParameter("p_recognizedDate", posRecognizedDate.ToString("yyyy-MM-dd HH:mm:ss"));
                        arrRevenuePay[7] = new MySqlParameter("p_refundby", userId);

                        membershipResult = RevenueDAL.UpdateDeletePosRefundRevenue(arrRevenuePay, tran);
                    }
                    else
                    {
                        MySqlParameter[] arrRevenueMep = new MySqlParameter[13];
                        arrRevenueMep[0] = new MySqlParameter("p_month", refundDate.Month);
                        arrRevenueMep[1] = new MySqlParameter("p_memberprodinfoid", memberProductInfoId);
                        arrRevenueMep[2] = new MySqlParameter("p_refundamount", MembershipRefundRecognized);
                        arrRevenueMep[3] = new MySqlParameter("p_expance", membershipDiscountValue);
                        arrRevenueMep[4] = new MySqlParameter("p_ActiveDays", oldActiveDays);
                        arrRevenueMep[5] = new MySqlParameter("p_perdayvalue", CurrentMonthDiscountRecognized);
                        arrRevenueMep[6] = new MySqlParameter("p_DiscountPerDayValue", DefferedPerDayValue);
                        arrRevenueMep[7] = new MySqlParameter("p_oldActiveDays", currentMonthRecognizedDays);
                        arrRevenueMep[8] = new MySqlParameter("p_refundrecognized", DiscountRefundrecognized);
                        arrRevenueMep[9] = new MySqlParameter("p_refundby", userId);
                        arrRevenueMep[10] = new MySqlParameter("p_refunddate", refundDate.ToString("yyyy-MM-dd HH:mm:ss"));
                        // Activation and expiry are sent as date-only strings, converted from
                        // whatever values the refund entry carries.
                        arrRevenueMep[11] = new MySqlParameter("p_activationdate", Convert.ToDateTime(refundArry[i].ActivationDate).ToString("yyyy-MM-dd"));
                        arrRevenueMep[12] = new MySqlParameter("p_expirydate", Convert.ToDateTime(refundArry[i].ExpiryDate).ToString("yyyy-MM-dd"));

                        membershipResult = RevenueDAL.UpdateDeleteMembershipRefundRevenue(arrRevenueMep, tran);

                    }

                }
            }
        }
        /// <summary>
        /// With the config switch set, the constructor returns at once and every public value stays
        /// at its default of zero.
        /// </summary>
        public RefundRevenue(int _memberProductInfoId, int additionalpaymentId, int billid, bool isPosProduct, DateTime refundReqDate)
        {
            if (ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1") return;

            RefundDate = refundReqDate.Date;
            if (isPosProduct)
            {
                MySqlParameter[] arr = new MySqlParameter[2];
                arr[0] = new MySqlParameter("p_billid", billid);
                arr[1] = new MySqlParameter("p_additionalpaymentid", additionalpaymentId);
                DataTable tbl = RevenueDAL.GetAdditionalPaymentRevenue(DataProvider.GetConnection(), arr);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    PosAmount = Convert.ToDecimal(tbl.Rows[0]["Amount"]);
                    PosDiscountAmount = Convert.ToDecimal(tbl.Rows[0]["DiscountAmount"]);
                    PosRecognizedDate = Convert.ToDateTime(tbl.Rows[0]["RecognizedDate"]);
                    AdditionalPaymentId = Convert.ToInt32(tbl.Rows[0]["additionalPaymentId"]);
                    // POS revenue counts as deferred only while the refund date is on or before
                    // the recognised date. A later refund leaves DefferedValue and
                    // DefferedDiscountValue at 0.
                    if (refundReqDate.Date <= PosRecognizedDate)
                    {
                        DefferedValue = PosAmount;
                        DefferedDiscountValue = PosDiscountAmount;
                    }
                }
            }
            else
            {
                MySqlParameter[] arr = new MySqlParameter[2];
                arr[0] = new MySqlParameter("p_oldmepiid", _memberProductInfoId);
                // The same id is passed as both the old and new member product info id.
                arr[1] = new MySqlParameter("p_newmepiid", _memberProductInfoId);

                DataSet ds = RevenueDAL.GetMembershipAndRevenue(DataProvider.GetConnection(), arr);

                if (ds != null && ds.Tables.Count > 0)
                {
                    // Every membership value depends on at least one revenue row. Without one, all
                    // public values stay zero.
                    if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                    {
                        dtOlRevenue = ds.Tables[0];
                        dtMemberProdinfo = ds.Tables[1];
                        dtFreeze = ds.Tables[2];
                        Sessions = ds.Tables[3];
                        // This must follow the assignment of Tables[2], since GetFreezDate reads
                        // the raw prfr_ range columns before the table is replaced with single
                        // dates.
                        dtFreeze = GetFreezDate();
                        MemberProductInfoId = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["MemberProductInfoId"]);

                        NoOfSessions = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                        ActivationDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ActivationDate"]).Date;
                        ExpiryDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ExpiryDate"]).Date;
                        PerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["PerDayValue"]);
                        DiscountPerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["DiscountPerDayValue"]);
                        IsSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                        // Order matters: used sessions feed GetNonRecognizedDay, its day count
                        // feeds both deferred values, and the current-month amounts need
                        // CurrentRecognizedDays set first.
                        TotalUsedSessions = GetUsedSession();
                        NonRecognizedDays = GetNonRecognizedDay();
                        DefferedValue = GetDefferedValue("PerDayValue");
                        DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");
                        CurrentRecognizedDays = GetCurrentRecognizedDays();
                        CurrentMonthRecognized = GetCurrentMonthRecognized("PerDayValue");
                        CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("DiscountPerDayValue");
                    }
                }
            }
        }
    }
}
