/*
 * Works out how a refund splits into still-deferred revenue, already-recognized revenue and
 * expense, for either a membership product or a POS bill, and writes that split through MySQL
 * stored procedures. Each constructor loads a monthly revenue schedule, freeze ranges and session
 * usage, then fills the public result properties by calling the private helpers in a fixed order.
 * Freeze ranges must be expanded into single days before any freeze count is taken, and used
 * sessions must be summed before the deferred and non-recognized figures are worked out. Both
 * static methods compare a refund amount with the deferred value and call the POS or the
 * membership write procedure; one uses a freshly built instance, the other uses values the caller
 * already holds.
 */
using NORROFEN;
using CylaRio;
using System;
using System.Web;
using Microsoft.ApplicationBlocks.Data;
using System.Data;
using MySql.Data.MySqlClient;

namespace PRITANIX.RevenueRecgnition
{
    /// <summary>
    /// All figures are computed once in a constructor; changing RefundDate or the tables afterwards
    /// does not refresh the public result properties.
    /// </summary>
    public class RefundRev
    {        
        /// <summary>
        /// Read by the transaction constructor to fetch a POS bill's amount by bill id alone.
        /// </summary>
        public const string proc_get_posrevenue_details = "proc_get_posrevenue_details";
        /// <summary>
        /// Read by the non-transaction constructor, which also filters by additional payment id.
        /// </summary>
        public const string proc_get_posrevenue_details_new = "proc_get_posrevenue_details_new";
        /// <summary>
        /// Write procedure for POS refunds; both static methods read its scalar result.
        /// </summary>
        public const string Proc_Delete_Update_Rev_Refund_Pos = "Proc_Delete_Update_Rev_Refund_Pos";
        /// <summary>
        /// Write procedure for membership refunds, keyed by refund month and member product info
        /// id.
        /// </summary>
        public const string Proc_Delete_Update_Rev_Refund = "Proc_Delete_Update_Rev_Refund";
        /// <summary>
        /// Must return four result sets: revenue schedule, product info, freeze ranges and session
        /// usage, read in that order by index.
        /// </summary>
        public const string Proc_GetRevDetails = "Proc_GetRevDetails";
        /// <summary>
        /// Monthly revenue schedule with Month, Year, ActiveDays, Days, PerDayValue and
        /// DiscountPerDayValue per row. Row 0 supplies the activation and expiry dates used in
        /// every calculation, and the last row supplies the session flag, session count and
        /// ExpiryDate property. It is only loaded on the membership path.
        /// </summary>
        private DataTable dtOlRevenue;
        /// <summary>
        /// Holds the raw freeze ranges at first and is then replaced by GetFreezDate with one row
        /// per distinct frozen day; GetNoofFreezDay reads the FreezDate column, so it needs the
        /// replaced form.
        /// </summary>
        private DataTable dtFreeze;

       
        /// <summary>
        /// Loads the refund figures for a caller-chosen refund date. It takes the POS branch or the
        /// membership branch as the caller says; it does not detect the kind itself.
        /// </summary>
        public RefundRev(int _memberProductInfoId, int additionalpaymentId,int billid, bool isPosProduct,DateTime refundReqDate)
        {
            // Set first because every helper called below measures days against RefundDate.
            RefundDate = refundReqDate;
            if (isPosProduct)
            {
                // Getting refund details in various properties for POS Product
                MySqlParameter[] arParams = new MySqlParameter[2];
                arParams[0] = new MySqlParameter("p_billid", billid);
                arParams[1] = new MySqlParameter("p_additionalpaymentid", additionalpaymentId);
                // Only the first row of the first result set is read.
                DataTable dt = SqlHelper.ExecuteDataset(NORROFEN.DataProvider.GetConnection(), proc_get_posrevenue_details_new, arParams).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    PosAmount = Convert.ToDecimal(dt.Rows[0]["Amount"]);
                    PosDiscountAmount = Convert.ToDecimal(dt.Rows[0]["DiscountAmount"]);
                    PosRecognizedDate = Convert.ToDateTime(dt.Rows[0]["RecognizedDate"]);
                    AdditionalPaymentId =Convert.ToInt32( dt.Rows[0]["additionalPaymentId"]);
                    // Only the request day is compared, while PosRecognizedDate keeps its time. If
                    // recognition falls on or after that day, the whole amount and discount are
                    // still deferred; otherwise both stay 0, so the sale counts as fully
                    // recognized.
                    if (refundReqDate.Date <= PosRecognizedDate)
                    {
                        DefferedValue = PosAmount;
                        DefferedDiscountValue = PosDiscountAmount;
                    }
                }
            }
            else
            {
                // Getting refund details in various properties for Membership
                MemberProdinfoId = _memberProductInfoId;
                MySqlParameter[] arParams = new MySqlParameter[2];
                // The same id is sent as both the old and the new member product info id.
                arParams[0] = new MySqlParameter("p_oldmepiid", MemberProdinfoId);
                arParams[1] = new MySqlParameter("p_newmepiid", MemberProdinfoId);
                DataSet ds = SqlHelper.ExecuteDataset(NORROFEN.DataProvider.GetConnection(), Proc_GetRevDetails, arParams);
                // With no result sets, all computed properties keep their defaults of zero.
                if (ds.Tables.Count > 0)
                {
                    dtOlRevenue = ds.Tables[0];
                    if (dtOlRevenue != null && dtOlRevenue.Rows.Count > 0)
                    {
                        // The last schedule row decides whether the product is counted in sessions
                        // rather than days.
                        IsSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                        NoOfSessions = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                        ExpiryDate =Convert.ToDateTime( dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ExpiryDate"]);
                    }
                    // Tables 1 to 3 are read by index, so once any result set exists the procedure
                    // must return all four.
                    dtMemberProdinfo = ds.Tables[1];
                    dtFreeze = ds.Tables[2];
                    Sessions = ds.Tables[3];
                    // Must follow the Sessions and IsSessionBased assignments above, which
                    // GetUsedSession reads.
                    TotalUsedSessions = GetUsedSession();
                    // Must run before the value and day helpers below, which count freeze days
                    // from the expanded table.
                    dtFreeze = GetFreezDate();
                    // The same day logic runs twice, once on the price column and once on the
                    // discount column.
                    DefferedValue = GetDefferedValue("PerDayValue");
                    DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");
                    CurrentMonthRecognized = GetCurrentMonthRecognized("PerDayValue");
                    CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("DiscountPerDayValue");
                    // Day counts are computed after the money values, but they share the same
                    // inputs and do not depend on them.
                    CurrentRecognizedDays = GetCurrentRecognizedDays();
                    NonRecognizedDays = GetNonRecognizedDay();
                }
            }
        }

        /// <summary>
        /// Used by ProcessRev inside the caller's transaction, with today's date as the refund
        /// date. A member product row found for the bill selects the membership path; otherwise the
        /// bill is treated as POS and the method returns early.
        /// </summary>
        public RefundRev(int billid,int _memberProductInfoId,MySqlTransaction tran)
        {
            RefundDate = DateTime.Now.Date;
            MySqlParameter[] arParams = new MySqlParameter[2];
            // A zero id is sent as DBNull, so the procedure receives no value for it.
            arParams[0] = new MySqlParameter("p_RevRecog", billid == 0 ? System.DBNull.Value : (object)billid);
            arParams[1] = new MySqlParameter("p_memberproductinfoid", _memberProductInfoId == 0 ? System.DBNull.Value : (object)_memberProductInfoId);
            DataTable dt = new DataTable();
            dt = SqlHelper.ExecuteDataset(tran, "Proc_GetMemberProductInfo", arParams).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row's id is used.
                MemberProdinfoId = Convert.ToInt32(dt.Rows[0]["Mepi_MemberProductInfoId"]);
            }
            else
            {
                // This is the only place isPosbill is set; on the membership path it stays false.
                isPosbill = true;
                arParams = new MySqlParameter[1];
                arParams[0] = new MySqlParameter("p_billid", billid);
                DataTable dtt = SqlHelper.ExecuteDataset(tran, proc_get_posrevenue_details, arParams).Tables[0];
                if (dtt.Rows.Count > 0)
                {
                    PosAmount = Convert.ToDecimal(dtt.Rows[0]["Amount"]);
                    PosDiscountAmount = Convert.ToDecimal(dtt.Rows[0]["DiscountAmount"]);
                    PosRecognizedDate = Convert.ToDateTime(dtt.Rows[0]["RecognizedDate"]);
                    AdditionalPaymentId = Convert.ToInt32(dtt.Rows[0]["AdditionalPaymentId"]);
                    // As in the other constructor, the amount stays deferred only if recognition
                    // falls on or after today.
                    if (DateTime.Now.Date <= PosRecognizedDate)
                    {
                        DefferedValue = PosAmount;
                        DefferedDiscountValue = PosDiscountAmount;
                    }
                }
                // Returning here skips the membership loading, so dtOlRevenue and the day counts
                // stay unset for POS bills.
                return;
            }

            // From here on the steps match the membership branch of the other constructor, but
            // each query runs on the caller's transaction.
            arParams = new MySqlParameter[2];
            arParams[0] = new MySqlParameter("p_oldmepiid", MemberProdinfoId);
            arParams[1] = new MySqlParameter("p_newmepiid", MemberProdinfoId);
            DataSet ds = SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails, arParams);            
            if (ds.Tables.Count > 0)
            {
                dtOlRevenue = ds.Tables[0];
                if (dtOlRevenue != null && dtOlRevenue.Rows.Count > 0)
                {
                    IsSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                    NoOfSessions = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                    ExpiryDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ExpiryDate"]);
                }
                dtMemberProdinfo = ds.Tables[1];
                dtFreeze = ds.Tables[2];
                Sessions = ds.Tables[3];
                TotalUsedSessions = GetUsedSession();
                dtFreeze = GetFreezDate();
                DefferedValue = GetDefferedValue("PerDayValue");
                DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");
                CurrentMonthRecognized = GetCurrentMonthRecognized("PerDayValue");
                CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("DiscountPerDayValue");
                CurrentRecognizedDays = GetCurrentRecognizedDays();
                NonRecognizedDays = GetNonRecognizedDay();
            }
        }

        #region Properties
        private int MemberProdinfoId { get; set; }
        private DataTable dtMemberProdinfo { get; set; }
        private DataTable Sessions { get; set; }
        /// <summary>
        /// Sum of TotalUsed rows; stays 0 for day-based products.
        /// </summary>
        private int TotalUsedSessions { get; set; }
        private bool IsSessionBased { get; set; }
        private int NoOfSessions { get; set; }
        /// <summary>
        /// True when the transaction constructor found no member product row for the bill.
        /// </summary>
        public bool isPosbill { get; set; }
        private decimal PosAmount { get; set; }
        private decimal PosDiscountAmount { get; set; }
        private DateTime PosRecognizedDate { get; set; }
        private int AdditionalPaymentId { get; set; }
        /// <summary>
        /// Taken from the last schedule row, whereas the calculations use the ExpiryDate of row 0.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        #endregion
        #region Methods
        //This function get all freez Dates
        private DataTable GetFreezDate()
        {
            // Turns each freeze range into one row per calendar day, both ends included; for
            // example, a range from day 3 to day 5 gives rows for days 3, 4 and 5.
            DataTable dt = new DataTable();
            dt.Columns.Add("FreezDate", typeof(DateTime));
            foreach (DataRow dr in dtFreeze.Rows)
            {
                DateTime fromDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime toDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;
                // A range whose end date is before its start date adds no rows.
                for (DateTime dtFreez = fromDate; dtFreez <= toDate; dtFreez = dtFreez.AddDays(1).Date)
                {
                    dt.Rows.Add(dtFreez);
                }
            }
            DataView dw = new DataView(dt);
            // The distinct copy drops repeated days from overlapping ranges, so a frozen day is
            // subtracted only once.
            dt = dw.ToTable(true, new string[] { "FreezDate" });
            return dt;
        }

        /// <summary>
        /// For membership this is the remaining value from the refund date onward; for POS it is
        /// the whole amount or 0.
        /// </summary>
        public decimal DefferedValue { get; set; }
        /// <summary>
        /// Private; the transaction constructor sets it to today's date at midnight, the other
        /// constructor to the caller's request date.
        /// </summary>
        private DateTime RefundDate { get; set; }
        //This function returns deffered value against day and session based
        private decimal GetDefferedValue(string valueType)
        {
            // valueType names the per-unit column to multiply, PerDayValue or DiscountPerDayValue.
            // The branch depends on where RefundDate lies against row 0's activation and expiry
            // dates: inside the window only the refund month onward counts, before activation the
            // whole schedule counts, and after expiry the result is 0.
            decimal defferedValue = 0.0M;
            int noOfActiveMonth = 0;
            DataTable dt = dtOlRevenue;
            if (dt.Rows.Count > 0)
            {
                DateTime actiDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                // Both bounds are inclusive, and the comparison uses the full DateTime values.
                if (RefundDate >= actiDate && RefundDate <= expDate)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int currentMonth = RefundDate.Month;
                        int dayOfRefund = RefundDate.Day;
                        int year = RefundDate.Year;
                        int revMonth = Convert.ToInt32(dt.Rows[i]["Month"]);
                        int revYear = Convert.ToInt32(dt.Rows[i]["Year"]);
                        int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        int days = Convert.ToInt32(dt.Rows[i]["Days"]);
                        // Session products ignore days: remaining sessions times the first row's
                        // per-unit value, then the loop stops.
                        if (IsSessionBased)
                        {
                            defferedValue = Convert.ToDecimal(NoOfSessions - TotalUsedSessions) * Convert.ToDecimal(dt.Rows[i][valueType]);
                            break;
                        }
                        else if (revMonth == currentMonth && revYear == year)
                        {
                            noOfActiveMonth++;
                            if (revMonth == expDate.Month && revMonth == actiDate.Month && revYear == expDate.Year && revYear == actiDate.Year)
                            {
                                // Activation and expiry are in the same month as the refund, so
                                // the days from the refund day to the expiry day are counted, both
                                // inclusive. For example, refund on day 12 and expiry on day 20
                                // gives 9 days, less any frozen days in that span.
                                int diff = expDate.Date.Subtract(RefundDate.Date).Days + 1;
                                diff = diff - GetNoofFreezDay(RefundDate.Date, expDate.Date);
                                defferedValue += Convert.ToDecimal(diff) * Convert.ToDecimal(dt.Rows[i][valueType]);
                            }
                            else
                            {
                                // Days is the month's day count unless the product expires this
                                // month, in which case counting stops at the expiry day. For
                                // example, refund on day 10 of a 30-day month gives 21 deferred
                                // days.
                                days = (expDate.Month == revMonth && expDate.Year == revYear) ? expDate.Day : days;
                                // The refund's own day is reused in the schedule row's month and
                                // year.
                                DateTime startDate = new DateTime(revYear, revMonth, dayOfRefund).Date;
                                DateTime endDate = new DateTime(revYear, revMonth, days).Date;
                                int diff = (endDate - startDate).Days + 1;
                                diff = diff - GetNoofFreezDay(startDate, endDate);
                                defferedValue += Convert.ToDecimal(diff) * Convert.ToDecimal(dt.Rows[i][valueType]);
                            }
                        }
                        else if (noOfActiveMonth > 0)
                        {
                            // Months after the refund month add their stored ActiveDays, so the
                            // freeze days here come from the table rather than from dtFreeze.
                            defferedValue += Convert.ToDecimal(dt.Rows[i]["ActiveDays"]) * Convert.ToDecimal(dt.Rows[i][valueType]);
                        }
                    }
                }
                else if (RefundDate < actiDate)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (IsSessionBased)
                        {
                            defferedValue = Convert.ToDecimal(NoOfSessions - TotalUsedSessions) * Convert.ToDecimal(dt.Rows[i][valueType]);
                            break;
                        }
                        defferedValue += Convert.ToDecimal(dt.Rows[i]["ActiveDays"]) * Convert.ToDecimal(dt.Rows[i][valueType]);
                    }
                }
            }
            return defferedValue;
        }

        /// <summary>
        /// The same calculation as DefferedValue, run on the DiscountPerDayValue column.
        /// </summary>
        public decimal DefferedDiscountValue { get; set; }
        //This function return Current month Recognized value on brases of day wise, discount, session.
        public decimal GetCurrentMonthRecognized(string valueType)
        {
            // Value already recognized in the refund's month, up to the day before the refund.
            // Only the schedule row for that month and year is used, and the loop stops after it.
            // Freeze days are subtracted, and a negative result is returned as 0.
            decimal defferedValue = 0.0M;
            if (dtOlRevenue.Rows.Count > 0)
            {
                DataTable dt = dtOlRevenue;
                DateTime actiDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int revMonth = Convert.ToInt32(dt.Rows[i]["Month"]);
                    int revYear = Convert.ToInt32(dt.Rows[i]["Year"]);
                    int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                    int days = Convert.ToInt32(dt.Rows[i]["Days"]);
                    if (revMonth == RefundDate.Month && revYear == RefundDate.Year)
                    {
                        if (IsSessionBased)
                        {
                            // Session products take the month's stored ActiveDays times the value.
                            defferedValue += Convert.ToDecimal(activeDays) * Convert.ToDecimal(dt.Rows[i][valueType]);
                            break;
                        }
                        else if (revMonth == actiDate.Month && revMonth == expDate.Month && revYear == actiDate.Year && revYear == expDate.Year)
                        {
                            // The refund day itself is excluded: activation on day 5 and refund on
                            // day 12 gives 7 days (5 through 11), less the frozen days from 5 to
                            // 12 inclusive.
                            int diff = RefundDate.Subtract(actiDate.Date).Days;
                            diff = diff - GetNoofFreezDay(actiDate, RefundDate.Date);
                            defferedValue += Convert.ToDecimal(diff) * Convert.ToDecimal(dt.Rows[i][valueType]);
                        }
                        else if (revMonth == actiDate.Month && revYear == actiDate.Year)
                        {
                            int diff = RefundDate.Date.Subtract(actiDate.Date).Days;
                            diff = diff - GetNoofFreezDay(actiDate, RefundDate.Date);
                            defferedValue += Convert.ToDecimal(diff) * Convert.ToDecimal(dt.Rows[i][valueType]);
                        }
                        else
                        {
                            // The month started before the refund, so days 1 through the day
                            // before the refund count; for example, a refund on day 12 gives 11
                            // days.
                            int diff = RefundDate.Day - 1;
                            // Freeze days are counted from the 1st up to the expiry day if expiry
                            // is this month, otherwise up to the refund day.
                            days = (revMonth == expDate.Month && revYear == expDate.Year) ? expDate.Day : RefundDate.Day;
                            diff = diff - GetNoofFreezDay(new DateTime(revYear, revMonth, 1).Date, new DateTime(revYear, revMonth, days).Date);
                            defferedValue += Convert.ToDecimal(diff) * Convert.ToDecimal(dt.Rows[i][valueType]);
                        }
                        break;
                    }
                }
            }
            // The clamp stops freeze subtraction or a refund before activation from giving a
            // negative figure.
            return defferedValue >= 0 ? defferedValue : 0;
        }
        //this function return Current Month recognized days
        public int GetCurrentRecognizedDays()
        {
            // Counts days rather than money, using the same branches as GetCurrentMonthRecognized
            // for the refund's month, and clamps a negative result to 0. For session products it
            // returns that month's ActiveDays.
            int diff = 0;
            if (dtOlRevenue.Rows.Count > 0)
            {
                DataTable dt = dtOlRevenue;
                DateTime actiDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int revMonth = Convert.ToInt32(dt.Rows[i]["Month"]);
                    int revYear = Convert.ToInt32(dt.Rows[i]["Year"]);
                    int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                    int days = Convert.ToInt32(dt.Rows[i]["Days"]);
                    if (revMonth == RefundDate.Month && revYear == RefundDate.Year)
                    {
                        if (IsSessionBased)
                        {
                            diff = activeDays;
                            break;
                        }
                        else if (revMonth == actiDate.Month && revMonth == expDate.Month && revYear == actiDate.Year && revYear == expDate.Year)
                        {
                            // Activation on day 5 and refund on day 12 gives 7, less the frozen
                            // days from 5 to 12 inclusive.
                            int diff2 = RefundDate.Subtract(actiDate.Date).Days;
                            diff2 = diff2 - GetNoofFreezDay(actiDate, RefundDate.Date);
                            diff = diff2;
                        }
                        else if (revMonth == actiDate.Month && revYear == actiDate.Year)
                        {
                            int diff2 = RefundDate.Date.Subtract(actiDate.Date).Days;
                            diff = diff2 - GetNoofFreezDay(actiDate, RefundDate.Date);
                        }
                        else
                        {
                            // The days from the 1st of the month to the refund date, not including
                            // the refund day, which is the refund day number minus one.
                            int diff2 = RefundDate.Date.Subtract(new DateTime(revYear, revMonth, 1).Date).Days;
                            days = (revMonth == expDate.Month) ? expDate.Day : RefundDate.Day;
                            // Frozen days are counted from the 1st through the refund date
                            // inclusive.
                            diff = diff2 - GetNoofFreezDay(new DateTime(revYear, revMonth, 1).Date, RefundDate.Date);
                        }
                        break;
                    }
                }
            }
            return diff < 0 ? 0 : diff;
        }
        /// <summary>
        /// Either remaining days from the refund onward or remaining sessions, depending on
        /// IsSessionBased.
        /// </summary>
        public int NonRecognizedDays { get; set; }
        //this function provide no of Non Recognized days.
        public int GetNonRecognizedDay()
        {
            // Follows the branch layout of GetDefferedValue but returns a count. Inside the
            // activation and expiry window it counts days from the refund day to month end or
            // expiry, then adds ActiveDays of later rows. Outside the window on either side, it
            // returns the full ActiveDays total or the remaining sessions.
            int diff = 0;
            int diff2 = 0;
            if (dtOlRevenue.Rows.Count > 0)
            {
                DataTable dt = dtOlRevenue;
                DateTime actiDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                if (RefundDate >= actiDate && RefundDate <= expDate)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        int revMonth = Convert.ToInt32(dt.Rows[i]["Month"]);
                        int revYear = Convert.ToInt32(dt.Rows[i]["Year"]);
                        int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        int days = Convert.ToInt32(dt.Rows[i]["Days"]);
                        if (IsSessionBased)
                        {
                            // Remaining sessions are the product's session count less the total
                            // used.
                            diff = NoOfSessions - TotalUsedSessions;
                            break;
                        }
                        else if (revMonth == RefundDate.Month && revYear == RefundDate.Year)
                        {
                            // Marks that the refund month was found, so later rows add their
                            // ActiveDays.
                            diff2++;
                            if (revMonth == expDate.Month && revMonth == actiDate.Month && revYear == expDate.Year && revYear == actiDate.Year)
                            {
                                // Same inclusive count as GetDefferedValue: refund on day 12 and
                                // expiry on day 20 gives 9, less frozen days.
                                diff = expDate.Date.Subtract(RefundDate.Date).Days + 1;
                                diff -= GetNoofFreezDay(RefundDate.Date, expDate.Date);
                            }
                            else
                            {
                                days = (revMonth == expDate.Month && revYear == expDate.Year) ? expDate.Day : days;
                                // Inclusive of both ends: refund on day 10 with Days 30 gives 21.
                                diff = new DateTime(revYear, revMonth, days).Date.Subtract(RefundDate.Date).Days + 1;
                                diff -= GetNoofFreezDay(RefundDate, new DateTime(revYear, revMonth, days).Date);
                            }
                        }
                        else if (diff2 > 0)
                        {
                            diff += Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        }
                    }
                }
                else
                {
                    if (IsSessionBased)
                    {
                        diff = NoOfSessions - TotalUsedSessions;
                    }
                    else
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            diff += Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        }
                    }
                }
            }
            return diff;
        }
        public int CurrentRecognizedDays { get; set; }
        public decimal CurrentMonthRecognized { get; set; }
        public decimal CurrentMonthDiscountRecognized { get; set; }
        //this function return no of freez days.
        private int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            // Counts expanded freeze days from startDate through endDate, both included and
            // compared by date only. A start date after the end date gives 0, so the counting
            // steps above it depend on dtFreeze already holding one row per day.
            int diff = 0;
            if (dtFreeze.Rows.Count > 0)
            {
                for (int i = 0; i < dtFreeze.Rows.Count; i++)
                {
                    DateTime fdate = Convert.ToDateTime(dtFreeze.Rows[i]["FreezDate"]).Date;
                    if (fdate >= startDate.Date && fdate <= endDate.Date)
                    {
                        diff++;
                    }
                }
            }
            return diff;
        }
        //This function return no of used sessions
        public int GetUsedSession()
        {
            // Sums TotalUsed over the session rows. The result is 0 for day-based products and
            // when no session rows exist.
            int usedSession = 0;
            if (IsSessionBased)
            {
                if (Sessions.Rows.Count > 0)
                {
                    usedSession = Convert.ToInt32(Sessions.Compute("Sum(TotalUsed)", ""));
                }
            }

            return usedSession;
        }

        /// <summary>
        /// Posts a refund for each entry of an array whose figures were computed earlier, for
        /// example from an earlier RefundRev. Each entry compares its refund with its deferred
        /// value and writes through the POS or the membership procedure on the caller's
        /// transaction. Entries are processed in array order, and nothing is rolled back here if
        /// one write fails.
        /// </summary>
        public static void ProcessRevMultileMembreshipsAndPosProd(int userId, MySqlTransaction tran, Refund_Membership_Pos[] refundArry)
        {
            decimal defferedValue = 0.0M;
            decimal expanceAmount = 0.0M;
            decimal refundAmount = 0.0M;
            decimal currentMonthRev = 0.0M;
            decimal refundRecognized = 0.0M;
            decimal currentMonthdiscountrecognized = 0.0M;
            int recognizedDays = 0;
            int result = 0;
            // A null or empty array writes nothing.
            if (refundArry != null && refundArry.Length > 0)
            {
                for (int i = 0; i < refundArry.Length; i++) // running for each product
                {
                    decimal refundAmount2 = Convert.ToDecimal(refundArry[i].Refund);
                    decimal defferedValue2 = Convert.ToDecimal(refundArry[i].Deffered);
                    decimal CurrentMonthRecognized = Convert.ToDecimal(refundArry[i].CurrentMonthRecognized);
                    // Only the text "1" marks a POS entry.
                    bool isPosProduct = refundArry[i].isPosprod == "1" ? true : false;
                    int CurrentRecognizedDays = Convert.ToInt32(refundArry[i].CurrentRecognizedDays);
                    int NonRecognizedDays = Convert.ToInt32(refundArry[i].NonRecognizedDays);
                    int BillId = Convert.ToInt32(refundArry[i].BillId);
                    int AdditionalPaymentId = Convert.ToInt32(refundArry[i].additionalpaymentid);
                    DateTime RefundDate = refundArry[i].RefundDate;
                    DateTime PosRecognizedDate = refundArry[i].PosRecognizedDate;
                    int MemberProductinfoid = Convert.ToInt32(refundArry[i].MemberProductinfoid);

                    // Money values are reset for each entry so a previous entry's split is not
                    // written again; the recognized day count is set afresh by each branch below
                    // for membership entries.
                    refundRecognized = 0;
                    currentMonthdiscountrecognized = 0;
                    currentMonthRev = 0;
                    refundAmount = 0;
                    expanceAmount = 0;
                    defferedValue = 0;

                    // Refund below deferred. For example, deferred 300, refund 100 and current
                    // month recognized 50 give a new value of 250, of which 200 stays recognized.
                    // With 10 recognized and 20 non-recognized days, the new per-day value is 250
                    // / 30.
                    if (refundAmount2 < defferedValue2)
                    {
                        defferedValue = defferedValue2 - refundAmount2 + CurrentMonthRecognized;
                        refundRecognized = defferedValue2 - refundAmount2;
                        if (!isPosProduct)
                        {
                            recognizedDays = CurrentRecognizedDays + NonRecognizedDays;
                            // A zero day count gives 0 instead of a division by zero.
                            currentMonthRev = recognizedDays == 0 ? 0 : defferedValue / Convert.ToDecimal(recognizedDays);
                        }
                        refundAmount = refundAmount2;

                    }
                    // Refund above deferred. For example, deferred 300 and refund 400 give an
                    // expense of 100 and a refund of 300, and the per-day value keeps the current
                    // month's recognized value spread over its recognized days.
                    if (refundAmount2 > defferedValue2)
                    {
                        expanceAmount = refundAmount2 - defferedValue2;
                        refundAmount = defferedValue2;
                        if (!isPosProduct)
                        {
                            recognizedDays = CurrentRecognizedDays;
                            currentMonthRev = recognizedDays == 0 ? 0 : CurrentMonthRecognized / Convert.ToDecimal(recognizedDays);
                        }
                    }
                    // Exact match: no expense and no recognized remainder.
                    if (refundAmount2 == defferedValue2)
                    {
                        expanceAmount = 0;
                        refundAmount = refundAmount2;
                        defferedValue = refundAmount2;
                        if (!isPosProduct)
                        {
                            recognizedDays = CurrentRecognizedDays;
                            currentMonthRev = recognizedDays == 0 ? 0 : CurrentMonthRecognized / Convert.ToDecimal(recognizedDays);
                        }
                    }
                    // POS entries write bill-level figures and no day counts.
                    if (isPosProduct)
                    {
                        MySqlParameter[] arParams2 = new MySqlParameter[8];
                        arParams2[0] = new MySqlParameter("p_billid", BillId);
                        arParams2[1] = new MySqlParameter("p_additionalpaymentid", AdditionalPaymentId);
                        arParams2[2] = new MySqlParameter("p_refundamount", refundAmount);
                        arParams2[3] = new MySqlParameter("p_expance", expanceAmount);
                        arParams2[4] = new MySqlParameter("p_refundrecognized", refundRecognized);
                        // Dates are sent as text in the year-month-day hour:minute:second pattern.
                        arParams2[5] = new MySqlParameter("p_refundDate", RefundDate.ToString("yyyy-MM-dd HH:mm:ss"));
                        arParams2[6] = new MySqlParameter("p_recognizedDate", PosRecognizedDate.ToString("yyyy-MM-dd HH:mm:ss"));                        
                        arParams2[7] = new MySqlParameter("p_refundby", userId);
                        result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Refund_Pos, arParams2));
                    }
                    else
                    {
                        // The membership write sends only the refund month, not its year, with the
                        // new and old day counts and per-day values.
                        MySqlParameter[] arParams = new MySqlParameter[11];
                        arParams[0] = new MySqlParameter("p_month", RefundDate.Month);
                        arParams[1] = new MySqlParameter("p_memberprodinfoid", MemberProductinfoid);
                        arParams[2] = new MySqlParameter("p_refundamount", refundAmount);
                        arParams[3] = new MySqlParameter("p_expance", expanceAmount);
                        arParams[4] = new MySqlParameter("p_ActiveDays", recognizedDays);
                        arParams[5] = new MySqlParameter("p_perdayvalue", currentMonthRev);
                        arParams[6] = new MySqlParameter("p_DiscountPerDayValue", currentMonthdiscountrecognized);
                        arParams[7] = new MySqlParameter("p_oldActiveDays", CurrentRecognizedDays);
                        arParams[8] = new MySqlParameter("p_refundrecognized", refundRecognized);
                        arParams[9] = new MySqlParameter("p_refundby", userId);
                        arParams[10] = new MySqlParameter("p_refunddate", RefundDate.ToString("yyyy-MM-dd HH:mm:ss"));
                        result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Refund, arParams));
                    }
                }
            }            
        }
        

        /// <summary>
        /// Refunds one bill inside the caller's transaction. It builds a RefundRev with product id
        /// 0, so the lookup sends DBNull for the product and relies on the bill id. It then applies
        /// the same three-way split as the batch method and writes through the POS or membership
        /// procedure.
        /// </summary>
        public static void ProcessRev(int billid,decimal refundAmont,int userId,MySqlTransaction tran)
        {
            RefundRev rev = new RefundRev(billid, 0,tran);
            decimal defferedValue = 0.0M;
            decimal expanceAmount = 0.0M;
            decimal refundAmount = 0.0M;
            decimal currentMonthRev = 0.0M;

            decimal currentMonthdiscountrecognized = 0.0M;
            decimal refundRecognized = 0.0M;
            int recognizedDays = 0;
            int result = 0;
            // Same split as the batch method, with the instance's computed figures instead of
            // caller-supplied ones.
            if (refundAmont < rev.DefferedValue)
            {
                // The remaining deferred value plus what the current month has already recognized
                // becomes the value spread over all remaining and recognized days.
                defferedValue = rev.DefferedValue - refundAmont + rev.CurrentMonthRecognized;
                refundRecognized = rev.DefferedValue - refundAmont;
                if (!rev.isPosbill)
                {
                    recognizedDays = rev.CurrentRecognizedDays + rev.NonRecognizedDays;
                    currentMonthRev = recognizedDays == 0 ? 0 : defferedValue / Convert.ToDecimal(recognizedDays);
                }
                refundAmount = refundAmont;

            }
            // Any refund above the deferred value is booked as expense, and only the deferred part
            // counts as refund.
            if (refundAmont > rev.DefferedValue)
            {
                expanceAmount = refundAmont - rev.DefferedValue;
                refundAmount = rev.DefferedValue;
                if (!rev.isPosbill)
                {
                    recognizedDays = rev.CurrentRecognizedDays;
                    currentMonthRev = recognizedDays == 0 ? 0 : rev.CurrentMonthRecognized / Convert.ToDecimal(recognizedDays);
                }
            }
            if (refundAmont == rev.DefferedValue)
            {
                expanceAmount = 0;
                refundAmount = refundAmont;
                defferedValue = refundAmont;
                if (!rev.isPosbill)
                {
                    recognizedDays = rev.CurrentRecognizedDays;
                    currentMonthRev = recognizedDays == 0 ? 0 : rev.CurrentMonthRecognized / Convert.ToDecimal(recognizedDays);
                }
            }
            // isPosbill is true when no member product row was found for the bill.
            if (rev.isPosbill)
            {
                MySqlParameter[] arParams2 = new MySqlParameter[8];
                arParams2[0] = new MySqlParameter("p_billid", billid);
                arParams2[1] = new MySqlParameter("p_additionalpaymentid", rev.AdditionalPaymentId);
                arParams2[2] = new MySqlParameter("p_refundamount", refundAmount);
                arParams2[3] = new MySqlParameter("p_expance", expanceAmount);
                arParams2[4] = new MySqlParameter("p_refundrecognized", refundRecognized);
                // The POS refund date is the current date and time, while the membership branch
                // sends rev.RefundDate, which is today's date at midnight.
                arParams2[5] = new MySqlParameter("p_refundDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                arParams2[6] = new MySqlParameter("p_recognizedDate", rev.PosRecognizedDate.ToString("yyyy-MM-dd HH:mm:ss"));
                arParams2[7] = new MySqlParameter("p_refundby", userId);
                result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Refund_Pos, arParams2));
            }
            else
            {
                MySqlParameter[] arParams = new MySqlParameter[11];
                // Only the month of the refund date is sent; the procedure receives no year.
                arParams[0] = new MySqlParameter("p_month", rev.RefundDate.Month);
                arParams[1] = new MySqlParameter("p_memberprodinfoid", rev.MemberProdinfoId);
                arParams[2] = new MySqlParameter("p_refundamount", refundAmount);
                arParams[3] = new MySqlParameter("p_expance", expanceAmount);
                arParams[4] = new MySqlParameter("p_ActiveDays", recognizedDays);
                arParams[5] = new MySqlParameter("p_perdayvalue", currentMonthRev);
                arParams[6] = new MySqlParameter("p_DiscountPerDayValue", currentMonthdiscountrecognized);
                arParams[7] = new MySqlParameter("p_oldActiveDays", rev.CurrentRecognizedDays);
                arParams[8] = new MySqlParameter("p_refundrecognized", refundRecognized);
                arParams[9] = new MySqlParameter("p_refundby", userId);
                arParams[10] = new MySqlParameter("p_refunddate", rev.RefundDate.ToString("yyyy-MM-dd HH:mm:ss"));
                result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Refund, arParams));
            }
        }
        #endregion
    }
}
