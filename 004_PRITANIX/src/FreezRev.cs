/*
 * Rebuilds the monthly revenue-recognition rows of one member product after a freeze is added,
 * cancelled, stopped or moved. ProcessRevenueForFreez loads three tables through
 * Proc_GetRevDetails: old revenue rows, current product rows and freeze ranges. It then fills a
 * FreezRev instance and deletes, then re-inserts, revenue from the freeze start month onward. Each
 * freeze range is expanded into distinct days, and every rebuilt month loses one active day per
 * frozen day in it. The rows are sent as one JSON array in the same MySQL transaction, and the
 * freeze charge's recognized date is updated when a freeze is new or cancelled.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace PRITANIX
{
    /// <summary>
    /// Each instance serves one call of ProcessRevenueForFreez; its fields carry state between the
    /// helper methods, so they must be set before those methods run.
    /// </summary>
    public class FreezRev
    {
        private const string Proc_GetRevDetails = "Proc_GetRevDetails";
        private const string Proc_Delete_RevenueRecognition_Freez = "Proc_Delete_RevenueRecognition_Freez";
        /// <summary>
        /// Filled from the first result table; its first row's ActivationDate, PerDayValue and
        /// DiscountPerDayValue take precedence when rows are rebuilt.
        /// </summary>
        private DataTable dtOldMepiRev = new DataTable();
        /// <summary>
        /// Filled from the second result table; one revenue schedule is built per row.
        /// </summary>
        private DataTable dtnewMepi = new DataTable();
        private MySqlTransaction _tran;
        private int UserID = 0;
        private DataTable dtFreezeDate = new DataTable();
        /// <summary>
        /// Holds the raw freeze ranges at first, and then the deduplicated one-column day table
        /// built by GetFreezDate.
        /// </summary>
        public DataTable dtFreez = new DataTable();
        private DateTime _MinFreezDate;
        private int MemberProdinfoId = 0;
        private DateTime FreezStart { get; set; }
        private DateTime FreezEndDate { get; set; }
        private bool isFreezStop { get; set; }
        private bool isFreezDateChange { get; set; }
        private bool IsSessionBased { get; set; }
        private int NoOfSessions { get;set; }
        private DataTable Sessions { get; set; }
        private int TotalUsedSessions { get; set; }

        /// <summary>
        /// Activation date of the first current product row, time part included; it stays
        /// DateTime.MinValue when that table is empty.
        /// </summary>
        private DateTime ActDate;
        /// <summary>
        /// Runs every database call on the caller's transaction, so all the deletes and inserts
        /// commit or roll back together.
        /// </summary>
        public static void ProcessRevenueForFreez(DateTime freezStart, DateTime freezEnd, int memberProductInfoId, int userID, bool isNewFreez, bool isFreezCancel, DateTime freezChargeRecognizedDate, int freezCharegeBillid, bool isFreeStop, bool isFreezDateChange, MySqlTransaction tran)
        {
            DataSet ds = new DataSet();
            MySqlParameter[] mySqlParameters = new MySqlParameter[2];
            FreezRev freeze = new FreezRev();
            freeze.FreezEndDate = freezEnd;
            mySqlParameters[0] = new MySqlParameter("p_oldmepiid", memberProductInfoId);
            mySqlParameters[1] = new MySqlParameter("p_newmepiid", memberProductInfoId);
            // The same id is passed as both the old and the new id; the three result tables are
            // read by position below.
            ds = SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails, mySqlParameters);
            // When no table comes back, every field keeps its default, and the steps below run
            // with empty tables and default dates.
            if (ds.Tables.Count > 0)

            {
                freeze.dtOldMepiRev = ds.Tables[0];
                freeze.dtnewMepi = ds.Tables[1];
                freeze.dtFreez = ds.Tables[2];
                // Must run before any freeze-day count, because GetNoofFreezDay reads the
                // FreezDate column, which only the converted table has.
                freeze.dtFreez = freeze.GetFreezDate();
                freeze.SetActDate();
                freeze.FreezStart = freezStart;
                freeze.isFreezStop = isFreeStop;
                freeze.isFreezDateChange = isFreezDateChange;
                // Depends on ActDate, FreezStart and both flags, so it has to follow the
                // assignments above.
                freeze._MinFreezDate = freeze.GetMinFreezDate();
                freeze.UserID = userID;
                freeze._tran = tran;
                freeze.MemberProdinfoId = memberProductInfoId;
            }
            // Both branches delete and then rebuild revenue; deleting first keeps the rebuilt
            // months from doubling the stored rows.
            if (DateTime.Now.Date < freeze.ActDate)
            {
                freeze.DeleteOldRevenue();
                freeze.Insert_RevenueRecognition();
            }
            else
            {
                freeze.DeleteOldRevenue();
                freeze.Insert_RevenueRecognition();
            }
            // The non-short-circuit OR gives the same result as || here, since both operands are
            // plain bools.
            if (isNewFreez | isFreezCancel)
            {
                mySqlParameters = new MySqlParameter[5];
                mySqlParameters[0] = new MySqlParameter("p_freezchargebillid", freezCharegeBillid);
                // The date goes as a yyyy-MM-dd string, and its month and year are also passed as
                // separate numbers.
                mySqlParameters[1] = new MySqlParameter("p_freezchargerecognizeddate", freezChargeRecognizedDate.ToString("yyyy-MM-dd"));
                mySqlParameters[2] = new MySqlParameter("p_freezchargemonth", freezChargeRecognizedDate.Month);
                mySqlParameters[3] = new MySqlParameter("p_freezchargeyear", freezChargeRecognizedDate.Year);
                mySqlParameters[4] = new MySqlParameter("p_updatedby", userID);
                int res = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_UpdateFreezCharegeRecognizedDate", mySqlParameters));
            }

        }
        /// <summary>
        /// Calls Proc_Delete_RevenueRecognition_Freez with the member product id and the month and
        /// year of FreezStart.
        /// </summary>
        public void DeleteOldRevenue()
        {
            MySqlParameter[] mySqlParameters = new MySqlParameter[3];
            mySqlParameters[0] = new MySqlParameter("P_MemberProductInfoId", MemberProdinfoId);
            mySqlParameters[1] = new MySqlParameter("p_month", FreezStart.Date.Month);
            mySqlParameters[2] = new MySqlParameter("p_year", FreezStart.Date.Year);
            int res = Convert.ToInt32(SqlHelper.ExecuteScalar(_tran, Proc_Delete_RevenueRecognition_Freez, mySqlParameters));
        }
        /// <summary>
        /// One DateTime column named FreezDate; GetNoofFreezDay reads rows by this name.
        /// </summary>
        public DataTable GetFreezDateStructure()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FreezDate", typeof(DateTime));
            return dt;
        }
        /// <summary>
        /// Turns every freeze range into one row per day, both ends included. Overlapping ranges
        /// share days, so a distinct copy is returned; for example, Mar 1–3 and Mar 3–4 give four
        /// rows, not five.
        /// </summary>
        public DataTable GetFreezDate()
        {
            DataTable dtFreezDate = GetFreezDateStructure();
            DataView view = new DataView();
            foreach (DataRow dr in dtFreez.Rows)
            {
                DateTime frezFrom = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime frezTo = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;
                for (DateTime date = frezFrom; date.Date <= frezTo.Date; date = date.AddDays(1).Date)
                {
                    dtFreezDate.Rows.Add(date);
                }
            }
            view = new DataView(dtFreezDate);
            // ToTable with distinct set to true drops the repeated dates.
            dtFreezDate = view.ToTable(true, new string[] { "FreezDate" });
            return dtFreezDate;
        }
        /// <summary>
        /// For each current product row, builds one row per month from activation to expiry,
        /// skipping months before the freeze start month. Each month's active days are its covered
        /// days minus the frozen days in that span.
        /// </summary>
        public void Insert_RevenueRecognition()
        {
            if (dtnewMepi.Rows.Count > 0)
            {
                DataTable dtmepi = dtnewMepi;
                bool isByDays = false;
                for (int ctr = 0; ctr < dtmepi.Rows.Count; ctr++)
                {
                    DataTable dt = GetRevenueRecognitionStructure();
                    int memberprodinfoid = Convert.ToInt32(dtmepi.Rows[ctr]["Mepi_MemberProductInfoId"]);
                    int validDays = Convert.ToInt32(dtmepi.Rows[ctr]["Mepi_ProdValidDays"]);
                    int prodId = Convert.ToInt32(dtmepi.Rows[ctr]["Mepi_ProductID"]);
                    int prodType = Convert.ToInt32(dtmepi.Rows[ctr]["Mepi_ProdType"]);
                    string extendedType = Convert.ToString(dtmepi.Rows[0]["Mepi_Column33"]).ToLower();
                    extendedType = string.IsNullOrEmpty(extendedType) ? "days" : extendedType;
                    int NoOfSessions = Convert.ToInt32(dtmepi.Rows[ctr]["mepi_noofsession"]);
                 
                    // Example: an actual amount of 3000 over 30 valid days gives 100 per day. A
                    // zero ValidDays makes decimal division throw DivideByZeroException.
                    decimal perDayValue = Convert.ToDecimal(dtmepi.Rows[ctr]["Mepi_ActualAmount"]) / Convert.ToDecimal(validDays);
                    decimal discountPerDayValue = Convert.ToDecimal(dtmepi.Rows[ctr]["Mepi_DiscountAmount"]) / Convert.ToDecimal(validDays);
                    int tenantId = Convert.ToInt32(dtmepi.Rows[ctr]["TenantId"]);
                    int memberid = Convert.ToInt32(dtmepi.Rows[ctr]["MemberId"]);
                    int billNo = Convert.ToInt32(dtmepi.Rows[ctr]["BillNo"]);
                    // Any extension type other than "days" switches to dividing by the session
                    // count; for instance, 3000 over 10 sessions gives 300 per session.
                    isByDays = (string.IsNullOrEmpty(extendedType) ? "days" : extendedType) != "days";
                    if (isByDays)
                    {
                        perDayValue = Convert.ToDecimal(dtmepi.Rows[ctr]["Mepi_ActualAmount"]) / Convert.ToDecimal(NoOfSessions);
                        discountPerDayValue = Convert.ToDecimal(dtmepi.Rows[ctr]["Mepi_DiscountAmount"]) / Convert.ToDecimal(NoOfSessions);

                    }

                    DateTime activateDate = Convert.ToDateTime(dtmepi.Rows[0]["Mepi_ActivationDate"]).Date;
                    // When revenue was already recorded, its activation date and per-day values
                    // replace those just computed, so rebuilt months keep the earlier rate.
                    if (dtOldMepiRev.Rows.Count > 0)
                    {

                        activateDate = Convert.ToDateTime(dtOldMepiRev.Rows[0]["ActivationDate"]).Date;
                        perDayValue = Convert.ToDecimal(dtOldMepiRev.Rows[0]["PerDayValue"]);
                        discountPerDayValue = Convert.ToDecimal(dtOldMepiRev.Rows[0]["DiscountPerDayValue"]);
                    }
                    DateTime expirationDateOld = Convert.ToDateTime(dtmepi.Rows[0]["Mepi_ExpiryDate"]).Date;
                    // Each entry is a { "MM", "yyyy" } string pair, converted back to numbers in
                    // the loop.
                    List<string[]> lstMonth = GetMonthYear(activateDate, expirationDateOld);
                    foreach (var item in lstMonth)
                    {
                        string[] yrMth = (string[])item;
                        int year = Convert.ToInt32(yrMth[1]);
                        int month = Convert.ToInt32(yrMth[0]);
                        var freezDays = 0;
                        int days = DateTime.DaysInMonth(year, month);
                        int currdays = days;
                        // Keeps the freeze start month and every later month. Months in earlier
                        // years, and earlier months of the same year, are skipped.
                        if ((month >= FreezStart.Month && year == FreezStart.Year) || year > FreezStart.Year)
                        {
                            if (Convert.ToInt32(yrMth[1]) == activateDate.Date.Year && Convert.ToInt32(yrMth[0]) == activateDate.Month)
                            {
                                if (activateDate.Month == expirationDateOld.Month && activateDate.Year == expirationDateOld.Year)
                                {
                                    // Activation and expiry fall in one month: the span runs from
                                    // activation to expiry inclusive. For example, Mar 10 to Mar
                                    // 25 is 16 days, and with 2 frozen days 14 remain.
                                    currdays = (expirationDateOld.Date - activateDate.Date).Days + 1;
                                    freezDays = GetNoofFreezDay(activateDate.Date, expirationDateOld.Date);
                                    currdays = currdays - freezDays;
                                }
                                else
                                {
                                    // Activation month: the span runs from activation to month
                                    // end. For example, Mar 10 to Mar 31 is 22 days.
                                    currdays = (new DateTime(year, month, days).Date - activateDate.Date).Days + 1;
                                    freezDays = GetNoofFreezDay(activateDate.Date, new DateTime(year, month, days).Date);
                                    currdays = currdays - freezDays;
                                }
                            }
                            else if (Convert.ToInt32(yrMth[1]) == expirationDateOld.Date.Year && Convert.ToInt32(yrMth[0]) == expirationDateOld.Month)
                            {
                                // Expiry month: the span runs from the 1st to the expiry date
                                // inclusive.
                                currdays = (expirationDateOld.Date - new DateTime(year, month, 1).Date).Days + 1;
                                freezDays = GetNoofFreezDay(new DateTime(year, month, 1).Date, expirationDateOld.Date);
                                currdays = currdays - freezDays;
                            }
                            else
                            {
                                // Middle month: currdays still equals the month length here, so
                                // this range covers the whole month.
                                freezDays = GetNoofFreezDay(new DateTime(year, month, 1).Date, new DateTime(year, month, currdays).Date);
                                currdays = currdays - freezDays;

                            }
                            if (IsSessionBased)
                            {
                                // In session-based mode, the active count becomes the sessions
                                // used that month, and the freeze-adjusted day count is dropped.
                                currdays = GetUsedSession(MemberProdinfoId, month, year);
                            }
                            // The values are positional and must match the column order of
                            // GetRevenueRecognitionStructure. ActiveDays and OldActiveDays get the
                            // same count, the per-day values fill both the new and old columns,
                            // and IsFreez is 1 when any day of the month was frozen.
                            dt.Rows.Add(memberprodinfoid, month, year, days, validDays, currdays, currdays,       activateDate.ToString("yyyy-MM-dd"), expirationDateOld.ToString("yyyy-MM-dd"), prodId, prodType, perDayValue, discountPerDayValue, perDayValue, discountPerDayValue, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"), UserID,
                                        freezDays > 0 ? 1 : 0, tenantId, memberid, billNo, IsSessionBased ? 1 : 0, IsSessionBased?NoOfSessions:0);
                            dt.AcceptChanges();
                        }
                    }
                    // Serializes the whole table as a JSON array with one object per row, keyed by
                    // column name.
                    string strProRevJSON = JsonConvert.SerializeObject(dt);
                    MySqlParameter[] mySqlParameters = new MySqlParameter[1];
                    mySqlParameters[0] = new MySqlParameter("p_RevRecog", strProRevJSON);
                    int res = Convert.ToInt32(SqlHelper.ExecuteScalar(_tran, "Proc_Insert_RevenueRecognition", strProRevJSON));
                }
            }
        }
        /// <summary>
        /// Passes the month of _MinFreezDate to Proc_DeleteRevenue, but not its year.
        /// </summary>
        public void DeleteRevenue()
        {
            MySqlParameter[] mySqlParameters = new MySqlParameter[2];
            mySqlParameters[0] = new MySqlParameter("p_memberprodinfoid", MemberProdinfoId);
            mySqlParameters[1] = new MySqlParameter("p_month", _MinFreezDate.Month);
            int res = Convert.ToInt32(SqlHelper.ExecuteScalar(_tran, "Proc_DeleteRevenue", mySqlParameters));
        }
        /// <summary>
        /// Sums ActiveDays times the column named by valueType, over old rows from the FreezStart
        /// month onward. Example: 20 and 31 active days at 100 give 5100. A name that is not a
        /// column of dtOldMepiRev throws.
        /// </summary>
        public decimal GetUnclosedRevAmount(string valueType)
        {
            decimal unClosedAmt = 0;
            if (dtOldMepiRev.Rows.Count > 0)
            {
                for (int ctr = 0; ctr < dtOldMepiRev.Rows.Count; ctr++)
                {
                    int month = Convert.ToInt32(dtOldMepiRev.Rows[ctr]["Month"]);
                    int year = Convert.ToInt32(dtOldMepiRev.Rows[ctr]["Year"]);
                    int cutOffYear = FreezStart.Year;
                    int cutOffMonth = FreezStart.Month;
                    if ((month >= cutOffMonth && year == cutOffYear) || year > cutOffYear)
                    {
                        unClosedAmt += (Convert.ToDecimal(dtOldMepiRev.Rows[ctr]["ActiveDays"]) * Convert.ToDecimal(dtOldMepiRev.Rows[ctr][valueType]));
                    }
                }

            }
            return unClosedAmt;
        }
        /// <summary>
        /// Counts the same rows as GetUnclosedRevAmount but adds ActiveDays alone; the int total is
        /// widened to decimal on return.
        /// </summary>
        public decimal GetUnclosedRevDay()
        {
            int unClosedAmt = 0;
            if (dtOldMepiRev.Rows.Count > 0)
            {
                for (int ctr = 0; ctr < dtOldMepiRev.Rows.Count; ctr++)
                {
                    int month = Convert.ToInt32(dtOldMepiRev.Rows[ctr]["Month"]);
                    int year = Convert.ToInt32(dtOldMepiRev.Rows[ctr]["Year"]);
                    int cutOffYear = FreezStart.Year;
                    int cutOffMonth = FreezStart.Month;
                    if ((month >= cutOffMonth && year == cutOffYear) || year > cutOffYear)
                    {
                        unClosedAmt += (Convert.ToInt32(dtOldMepiRev.Rows[ctr]["ActiveDays"]));
                    }
                }

            }
            return unClosedAmt;
        }
        public void SetActDate()
        {
            if (dtnewMepi.Rows.Count > 0)
            {
                ActDate = Convert.ToDateTime(dtnewMepi.Rows[0]["Mepi_ActivationDate"]);
            }
        }
        /// <summary>
        /// Builds 23 columns, most of them typed as string, so the numbers added at insert time are
        /// stored as text; the column names become the JSON keys.
        /// </summary>
        private static DataTable GetRevenueRecognitionStructure()
        {
            DataTable dtbl = new DataTable();
            dtbl.Columns.Add("MemberProductInfoId", typeof(int));
            dtbl.Columns.Add("Month", typeof(string));
            dtbl.Columns.Add("year", typeof(string));
            dtbl.Columns.Add("Days", typeof(string));
            dtbl.Columns.Add("ValidDays", typeof(string));
            dtbl.Columns.Add("ActiveDays", typeof(string));
            dtbl.Columns.Add("OldActiveDays", typeof(string));
            dtbl.Columns.Add("ActivationDate", typeof(string));
            dtbl.Columns.Add("ExpiryDate", typeof(string));
            dtbl.Columns.Add("ProductID", typeof(string));
            dtbl.Columns.Add("ProductType", typeof(string));
            dtbl.Columns.Add("PerDayValue", typeof(string));
            dtbl.Columns.Add("DiscountPerDayValue", typeof(string));
            dtbl.Columns.Add("OldPerDayValue", typeof(string));
            dtbl.Columns.Add("OldDiscountPerDayValue", typeof(string));
            dtbl.Columns.Add("CreatedDate", typeof(string));
            dtbl.Columns.Add("CreatedBy", typeof(string));
            dtbl.Columns.Add("IsFreez", typeof(int));
            dtbl.Columns.Add("TenantId", typeof(int));
            dtbl.Columns.Add("MemberId", typeof(int));
            dtbl.Columns.Add("BillNo", typeof(int));
            dtbl.Columns.Add("IsSessionBased", typeof(int));
            dtbl.Columns.Add("NoofSessions", typeof(int));
            return dtbl;
        }
        /// <summary>
        /// Steps month by month from dtStart. The month test keeps the end month when the
        /// day-of-month steps past dtEnd; for example, Jan 20 to Mar 10 yields Jan, Feb and Mar.
        /// AddMonths clamps the day, so Jan 31 steps to Feb 28 or 29.
        /// </summary>
        private static List<string[]> GetMonthYear(DateTime dtStart, DateTime dtEnd)
        {
            List<string[]> yrmonList = new List<string[]>();
            for (DateTime date = dtStart; date <= dtEnd || (dtEnd.Year == date.Year && dtEnd.Month == date.Month); date = date.AddMonths(1))
            {
                yrmonList.Add(new string[]{ date.ToString("MM"), date.ToString("yyyy") });
            }
            return yrmonList;
        }
        /// <summary>
        /// Counts the freeze days that fall within the inclusive range. This relies on dtFreez
        /// already holding distinct days, so an overlap is not counted twice.
        /// </summary>
        public int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int noOfFreezDate = 0;
            if (dtFreez.Rows.Count > 0)
            {
                for (int frez = 0; frez < dtFreez.Rows.Count; frez++)
                {
                    DateTime frezFrom = Convert.ToDateTime(dtFreez.Rows[frez]["FreezDate"]).Date;

                    if (frezFrom >= startDate.Date && frezFrom <= endDate.Date)
                    {
                        noOfFreezDate = noOfFreezDate + 1;
                    }
                }
            }
            return noOfFreezDate;
        }
        /// <summary>
        /// Sums TotalUsed over every Sessions row whose month, year and member product id all
        /// match.
        /// </summary>
        public int GetUsedSession(int memberprodinfoid, int month,int year)
        {
            int totalSessionUsed = 0;
            if (Sessions.Rows.Count > 0)
            {
                for (int i = 0; i < Sessions.Rows.Count; i++)
                {
                    int sessionMonth= Convert.ToInt32(Sessions.Rows[i]["Month"]);
                    int sessionYear = Convert.ToInt32(Sessions.Rows[i]["Year"]);
                    int memberpr = Convert.ToInt32(Sessions.Rows[i]["memberproductinfoid"]);
                    if (sessionMonth == month && year == sessionYear && memberprodinfoid== memberpr)
                    {
                        totalSessionUsed = totalSessionUsed + Convert.ToInt32(Sessions.Rows[i]["TotalUsed"]);
                    }
                }
            }
            return totalSessionUsed;
        }
        /// <summary>
        /// For a stop or date change, the date comes from the first old row, in table order, whose
        /// revenue is not closed; if none is found, the current time is returned. Otherwise
        /// FreezStart's month is used. Either way, that month's 1st is returned, unless it is the
        /// activation month, in which case ActDate is returned.
        /// </summary>
        public DateTime GetMinFreezDate()
        {
            DateTime minFreezDate = DateTime.Now;
            if (isFreezStop || isFreezDateChange)
            {
                if (dtOldMepiRev.Rows.Count > 0)
                {
                    for (int ctr = 0; ctr < dtOldMepiRev.Rows.Count; ctr++)
                    {
                        int month = Convert.ToInt32(dtOldMepiRev.Rows[ctr]["Month"]);
                        int year = Convert.ToInt32(dtOldMepiRev.Rows[ctr]["Year"]);
                        if (Convert.ToBoolean(dtOldMepiRev.Rows[ctr]["IsRevenueClosed"]) == false)
                        {
                            minFreezDate = month == ActDate.Month && year == ActDate.Year ? ActDate : new DateTime(year, month, 1);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Example: with FreezStart Apr 18 and ActDate Mar 5, the result is Apr 1; with
                // ActDate Apr 5, it is ActDate itself.
                minFreezDate = FreezStart.Month == ActDate.Month && FreezStart.Year == ActDate.Year ? ActDate : new DateTime(FreezStart.Year, FreezStart.Month, 1);
            }
            return minFreezDate;
        }
    }
}
