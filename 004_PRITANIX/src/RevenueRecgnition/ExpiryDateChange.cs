/*
 * Rebuilds a member product's revenue-recognition schedule after its expiry date changes.
 * ProcesRev creates an instance whose constructor loads existing revenue, product, freeze and
 * session data with one stored-procedure call and derives totals from them. ProcesRev then deletes
 * revenue through Proc_DeleteUnclosedRevenue and writes new monthly rows, spreading the remaining
 * deferred value over the new valid days, or pricing per session for session-based products.
 * InsertRevenue skips months already closed. For session-based products whose new expiry has
 * passed, a further procedure records the unused sessions, and every call runs on the one
 * MySqlTransaction the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using MySql.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using System.Data;
using Newtonsoft.Json;

namespace PRITANIX.RevenueRecgnition
{
    /// <summary>
    /// The Business Tier Layer component.
    /// </summary>

    public class ExpiryDateChange
    {
        /// <summary>
        /// Existing revenue rows from the first result table; IsRevenueClosed splits them into
        /// recognised months and still-open months.
        /// </summary>
        System.Data.DataTable dtOlRevenue;
        private const string Proc_DeleteUnclosedRevenue = "Proc_DeleteUnclosedRevenue";
        private const string Proc_GetRevDetails = "Proc_GetRevDetails";
        private const string Proc_Delete_Update_Rev_ForceExpiry = "Proc_Delete_Update_Rev_ForceExpiry";
        private MySqlTransaction _tran;
        /// <summary>
        /// Holds the raw freeze ranges from the third table at first. The constructor then replaces
        /// them with one row per distinct frozen date, and GetNoofFreezDay counts those rows.
        /// </summary>
        System.Data.DataTable dtFreeze;
        /// <summary>
        /// Per-month session usage from the fourth table, with Month, Year, memberproductinfoid and
        /// TotalUsed columns.
        /// </summary>
        System.Data.DataTable Session;
        int _UserId { get; set; }

        DataTable dtMemberProdinfo { get; set; }
        System.DateTime ActivationDate { get; set; }
        System.DateTime ExpiryDate { get; set; }
        int NoofSessions { get; set; }
        int TotalRecognizedDay { get; set; }
        decimal DefferedValue { get; set; }
        decimal DefferedDiscountValue { get; set; }
        int TotalUsedSessions { get; set; }
        int MinOpenRevMonth { get; set; }
        int MinOpenRevYear { get; set; }
        System.DateTime NewExpiryDate { get; set; }
        int NewValidDays { get; set; }
        /// <summary>
        /// Counts the days from activation to the new expiry, both ends included, less the frozen
        /// dates in that span. Example: 1 Jan 2023 to 31 Mar 2023 gives 89 + 1 = 90, and with 5
        /// frozen dates inside it returns 85.
        /// </summary>
        int GetNewValidDays()
        {
            int GetNewValidDays = 0;
            GetNewValidDays = (NewExpiryDate.Date - ActivationDate.Date).Days + 1;
            GetNewValidDays -= GetNoofFreezDay(ActivationDate.Date, NewExpiryDate.Date);
            return GetNewValidDays;
        }
        /// <summary>
        /// Sums ActiveDays times the named per-day column over the unclosed rows, which is the
        /// value not yet recognised. It returns 0 when every row is closed or there are no rows.
        /// Example: two open months of 30 and 31 days at 10 give 610.
        /// </summary>
        decimal GetDefferedValue(string value)
        {
            decimal DefferedValue = 0;
            System.Data.DataView dv = new System.Data.DataView(dtOlRevenue);
            dv.RowFilter = "IsRevenueClosed=0";
            System.Data.DataTable Unclosed = dv.ToTable();
            if (Unclosed.Rows.Count > 0)
            {

                for (int i = 0; i < Unclosed.Rows.Count; i++)
                {
                    DefferedValue += (Convert.ToDecimal(Unclosed.Rows[i]["ActiveDays"]) * Convert.ToDecimal(Unclosed.Rows[i][value]));
                }
            }
            return DefferedValue;
        }
        /// <summary>
        /// Builds one table per product row, with one row per month from activation to expiry, and
        /// sends it as JSON to Proc_Insert_RevenueRecognition. It relies on the totals set in the
        /// constructor and on DeleteUnclosedRevenue having run first.
        /// </summary>
        void InsertRevenue()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt = dtMemberProdinfo;

            if (dt.Rows.Count > 0)
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    System.Data.DataTable _table = GetRevenueRecognitionStructure();
                    int memberProdInfoId = Convert.ToInt32(dt.Rows[j]["Mepi_MemberProductInfoId"]);
                    // Days still to recognise are the new valid days less the days already
                    // recognised in closed months, falling back to the full count when the
                    // difference is not positive. Example: 90 and 30 give 60, while 90 and 100
                    // give 90.
                    int validDays = NewValidDays - TotalRecognizedDay > 0 ? NewValidDays - TotalRecognizedDay : NewValidDays;
                    int productId = Convert.ToInt32(dt.Rows[j]["Mepi_ProductID"]);
                    int productype = Convert.ToInt32(dt.Rows[j]["Mepi_ProdType"]);
                    int noofsession = Convert.ToInt32(dt.Rows[j]["mepi_noofsession"]);
                    decimal Amount = Convert.ToDecimal(dt.Rows[j]["Mepi_ActualAmount"]);
                    decimal Discount = Convert.ToDecimal(dt.Rows[j]["Mepi_DiscountAmount"]);
                    // A time-based product spreads the remaining deferred value evenly, so 600
                    // over 60 days is 10 a day. A session-based product divides the actual amount
                    // by its sessions, so 1000 over 10 sessions is 100.
                    decimal PerDay = isSessionBased? Amount / Convert.ToDecimal(noofsession) : DefferedValue / Convert.ToDecimal(validDays);
                    decimal DiscPerDay = isSessionBased? Discount / Convert.ToDecimal(noofsession) : DefferedDiscountValue / Convert.ToDecimal(validDays);
                    int TenantId = Convert.ToInt32(dt.Rows[j]["TenantId"]);
                    int MemberId = Convert.ToInt32(dt.Rows[j]["MemberId"]);
                    int BillNo = Convert.ToInt32(dt.Rows[j]["BillNo"]);
                    DateTime dtstart = Convert.ToDateTime(dt.Rows[0]["Mepi_ActivationDate"]).Date;
                    DateTime dtEnd = Convert.ToDateTime(dt.Rows[0]["Mepi_ExpiryDate"]).Date;
                    List<string[]> lstrow = GetMonthYear(dtstart, dtEnd);
                    foreach (string[] dataRow in lstrow)
                    {
                        int year = Convert.ToInt32(dataRow[1]);
                        int month = Convert.ToInt32(dataRow[0]);
                        int _freez = 0;
                        int totalDays = System.DateTime.DaysInMonth(year, month);
                        int act_totalDays = totalDays;
                        // Months before the earliest unclosed month, and months already closed, are
                        // skipped, so closed periods are never written again.
                        if ((month < MinOpenRevMonth && year == MinOpenRevYear) || year < MinOpenRevYear || dtOlRevenue.Select("IsRevenueClosed=1 and Month=" + month + " and Year=" + year).Length > 0)
                        {
                            continue;
                        }

                        // The first month runs from the activation day to month end, or to expiry
                        // when both fall in one month. The last month runs from the 1st to expiry,
                        // other months count in full, and frozen dates are subtracted each time.
                        // Example: activation 20 Jan with 2 frozen January days gives 31 - 20 + 1
                        // = 12, less 2, so 10.
                        if (year == dtstart.Date.Year && month == dtstart.Month)
                        {
                            if (dtstart.Month == dtEnd.Month && dtstart.Year == dtEnd.Year)
                            {
                                act_totalDays = (dtEnd - dtstart).Days + 1;
                                _freez = GetNoofFreezDay(dtstart, dtEnd);
                                act_totalDays = act_totalDays - _freez;
                            }
                            else
                            {
                                act_totalDays = (new DateTime(year, month, totalDays).Date - dtstart.Date).Days + 1;
                                _freez = GetNoofFreezDay(dtstart, new DateTime(year, month, totalDays).Date);
                                act_totalDays = (new DateTime(year, month, totalDays).Date - dtstart.Date).Days + 1 - _freez;
                            }
                        }
                        else if (year == dtEnd.Date.Year && month == dtEnd.Month)
                        {
                            act_totalDays = (dtEnd.Date - new DateTime(year, month, 1).Date).Days + 1;
                            _freez = GetNoofFreezDay(new DateTime(year, month, 1).Date, dtEnd.Date);
                            act_totalDays = (dtEnd.Date - new DateTime(year, month, 1).Date).Days + 1 - _freez;
                        }
                        else
                        {
                            _freez = GetNoofFreezDay(new DateTime(year, month, 1).Date, new DateTime(year, month, act_totalDays).Date);
                            act_totalDays = act_totalDays - _freez;
                        }
                        // For session-based products the day count becomes the sessions used in
                        // that month, so ActiveDays and OldActiveDays carry a session count.
                        // IsFreez still reflects frozen days.
                        if (isSessionBased)
                        {
                            act_totalDays=GetUsedSession(memberProdInfoId,month,year);
                        }
                        // Values must follow the column order of GetRevenueRecognitionStructure.
                        // The old active-day and old per-day columns receive the same new values
                        // as the current ones.
                        _table.Rows.Add(new object[]
                        {
                                memberProdInfoId,
                         month,
                         year,
                         totalDays,
                         validDays,
                         act_totalDays,
                         act_totalDays,
                         dtstart.ToString("yyyy-MM-dd"),
                         dtEnd.ToString("yyyy-MM-dd"),
                         productId,
                         productype,
                         PerDay,
                         DiscPerDay,
                         PerDay,
                         DiscPerDay,
                         DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        _userid,
                        _freez>0?1:0,
                        TenantId,
                        MemberId,
                        BillNo,
                        isSessionBased?1:0,
                        isSessionBased?noofsession:0
                        });
                        _table.AcceptChanges();
                    }

                    string jSonData = JsonConvert.SerializeObject(_table);
                    MySqlParameter[] objparam = { new MySqlParameter("p_RevRecog", jSonData) };
                    // One procedure call per product row. The helper receives the JSON string as
                    // its only parameter value and runs inside the shared transaction.
                    int result = Convert.ToInt32(SqlHelper.ExecuteScalar(_tran,
                                   "Proc_Insert_RevenueRecognition", new object[] { jSonData }));
                }
            }
        }
        /// <summary>
        /// Sums TotalUsed over the Session rows that match the product info id, month and year. It
        /// returns 0 when no row matches.
        /// </summary>
        public int GetUsedSession(int memberprodinfoid,int month,int year)
        {
            int count = 0;
            if (Session.Rows.Count > 0)
            {
                for (int i = 0; i < Session.Rows.Count; i++)
                {
                    int sess_month = Convert.ToInt32(Session.Rows[i]["Month"]);
                    int sess_year = Convert.ToInt32(Session.Rows[i]["Year"]);
                    int memprod = Convert.ToInt32(Session.Rows[i]["memberproductinfoid"]);
                    if(sess_month==month && sess_year==year && memberprodinfoid==memprod)
                    {
                        count += Convert.ToInt32(Session.Rows[i]["TotalUsed"]);
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Counts expanded freeze dates inside the inclusive range. GetFreezDate removes
        /// duplicates, so a day covered by overlapping freeze periods is counted once.
        /// </summary>
        int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int freezCount = 0;
            if (dtFreeze.Rows.Count > 0)
            {
                for (int i = 0; i < dtFreeze.Rows.Count; i++)
                {
                    DateTime freezdate = Convert.ToDateTime(dtFreeze.Rows[i]["FreezDate"]).Date;
                    if (freezdate >= startDate.Date && freezdate <= endDate.Date)
                    {
                        freezCount += 1;
                    }
                }
            }
            return freezCount;
        }
        /// <summary>
        /// Runs before InsertRevenue so that the rebuilt rows replace, rather than add to, whatever
        /// this procedure deletes for the product info id.
        /// </summary>
        void DeleteUnclosedRevenue()
        {
            MySqlParameter[] _param = { new MySqlParameter("p_memberprodinfoid", memberProdinfoId) };
            int result = Convert.ToInt32(SqlHelper.ExecuteScalar(_tran,
                            Proc_DeleteUnclosedRevenue, _param));
        }
        /// <summary>
        /// Lists each calendar month the range touches as {"MM","yyyy"} strings. The second loop
        /// condition keeps the end month when the start day is later than the end day. Example: 31
        /// Jan to 15 Mar steps through 31 Jan, 28 Feb and 28 Mar, and 28 Mar is past 15 Mar but
        /// still added, giving Jan, Feb and Mar.
        /// </summary>
        static List<string[]> GetMonthYear(DateTime dtStart, DateTime dtEnd)
        {
            List<string[]> lstMonthYear = new List<string[]>();
            for (DateTime dtCurrent = dtStart; dtCurrent <= dtEnd || (dtEnd.Year == dtCurrent.Year && dtEnd.Month == dtCurrent.Month); dtCurrent = dtCurrent.AddMonths(1))
            {
                lstMonthYear.Add(new string[] { dtCurrent.ToString("MM"), dtCurrent.ToString("yyyy") });
            }
            return lstMonthYear;
        }
        /// <summary>
        /// Column names and order define the JSON fields sent to Proc_Insert_RevenueRecognition,
        /// and InsertRevenue adds its values in this order.
        /// </summary>
        static System.Data.DataTable GetRevenueRecognitionStructure()
        {
            System.Data.DataTable _table = new System.Data.DataTable();
            _table.Columns.Add("MemberProductInfoId", typeof(int));
            _table.Columns.Add("Month", typeof(string));
            _table.Columns.Add("year", typeof(string));
            _table.Columns.Add("Days", typeof(string));
            _table.Columns.Add("ValidDays", typeof(string));
            _table.Columns.Add("ActiveDays", typeof(string));
            _table.Columns.Add("OldActiveDays", typeof(string));
            _table.Columns.Add("ActivationDate", typeof(string));
            _table.Columns.Add("ExpiryDate", typeof(string));
            _table.Columns.Add("ProductID", typeof(string));
            _table.Columns.Add("ProductType", typeof(string));
            _table.Columns.Add("PerDayValue", typeof(string));
            _table.Columns.Add("DiscountPerDayValue", typeof(string));
            _table.Columns.Add("OldPerDayValue", typeof(string));
            _table.Columns.Add("OldDiscountPerDayValue", typeof(string));
            _table.Columns.Add("CreatedDate", typeof(string));
            _table.Columns.Add("CreatedBy", typeof(string));
            _table.Columns.Add("IsFreez", typeof(int));
            _table.Columns.Add("TenantId", typeof(int));
            _table.Columns.Add("MemberId", typeof(int));
            _table.Columns.Add("BillNo", typeof(int));
            _table.Columns.Add("IsSessionBased", typeof(int));
            _table.Columns.Add("NoofSessions", typeof(int));
            return _table;
        }
        /// <summary>
        /// Expands each freeze range into every date from its from-date to its to-date, both
        /// included, then keeps only distinct dates. It has to read dtFreeze while that table still
        /// holds the raw ranges. Example: 5–7 Jan and 7–8 Jan give four dates, 5 to 8 Jan.
        /// </summary>
        System.Data.DataTable GetFreezDate()
        {
            System.Data.DataTable dtFreezDate = new System.Data.DataTable();
            dtFreezDate.Columns.Add("FreezDate", typeof(DateTime));
            foreach (DataRow dr in dtFreeze.Rows)
            {
                DateTime fromDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime toDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;
                for (DateTime freezDate = fromDate; freezDate <= toDate; freezDate = freezDate.AddDays(1).Date)
                {
                    dtFreezDate.Rows.Add(new object[] { freezDate });
                }
            }
            System.Data.DataView dv = new System.Data.DataView(dtFreezDate);
            return dv.ToTable(true, new string[] { "FreezDate" });
        }
        /// <summary>
        /// Deletes revenue rows for this product info id through Proc_Delete_RevenueRecognition,
        /// passing 0 as the closed flag.
        /// </summary>
        public void DeleteRevenue()
        {
            MySqlParameter[] _param = { new MySqlParameter("P_MemberProductInfoId", memberProdinfoId), new MySqlParameter { ParameterName = "p_IsRevenueClosed", Value = 0 } };
            int result = Convert.ToInt32(SqlHelper.ExecuteScalar(_tran,
                            "Proc_Delete_RevenueRecognition", _param));
        }
        /// <summary>
        /// Returns the named column from the first unclosed row, in the order the procedure
        /// returned the rows, or 0 when no row is open. Month and year are read by separate calls.
        /// </summary>
        public int GetMinOpenRevMonthYear(string value)
        {
            int MinOpenRevMonthYear = 0;
            System.Data.DataView dv = new System.Data.DataView(dtOlRevenue);
            dv.RowFilter = "IsRevenueClosed=0";
            System.Data.DataTable Unclosed = dv.ToTable();
            if (Unclosed.Rows.Count > 0)
            {
                MinOpenRevMonthYear = Convert.ToInt32(Unclosed.Rows[0][value]);
            }
            return MinOpenRevMonthYear;
        }
        /// <summary>
        /// Set from the constructor arguments. isSessionBased stays false unless existing revenue
        /// rows set it.
        /// </summary>
        int memberProdinfoId = 0;
        int _userid = 0;
        bool isSessionBased = false;
        #region Constructor's
        /// <summary>
        /// Private, so instances are created only through ProcesRev. Both procedure parameters
        /// carry the same id, and the data fields are filled only when the dataset has tables.
        /// </summary>
        private ExpiryDateChange(DateTime actDate, DateTime oldExpiryDate, DateTime newexpiryDate,int memberProductInfoId, int userID, MySqlTransaction tran)
        {
            MySqlParameter[] _param = { new MySqlParameter("p_oldmepiid", memberProductInfoId),new MySqlParameter("p_newmepiid",memberProductInfoId)};
            DataSet dsRevenue = SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails,_param);
            memberProdinfoId = memberProductInfoId;
            _tran = tran;
            _userid = userID;
            if (dsRevenue.Tables.Count > 0)
            {
                dtOlRevenue = dsRevenue.Tables[0];
                dtMemberProdinfo = dsRevenue.Tables[1];
                // The raw ranges must be in dtFreeze before GetFreezDate reads them; the next line
                // swaps in the expanded dates.
                dtFreeze = dsRevenue.Tables[2];
                dtFreeze = GetFreezDate();
                Session = dsRevenue.Tables[3];
                ActivationDate = actDate;
                NewExpiryDate = newexpiryDate;
                // Needs the expanded freeze dates and both dates assigned above. The totals on the
                // following lines read dtOlRevenue.
                NewValidDays = GetNewValidDays();
                TotalRecognizedDay = GettotalRecognizedDay();
                DefferedValue = GetDefferedValue("PerDayValue");
                DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");
                // The session flag, the session count and the first open month come from existing
                // revenue rows; without such rows they keep their defaults.
                if (dtOlRevenue != null && dtOlRevenue.Rows.Count > 0)
                {
                    isSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[0]["IsSessionBased"]);
                    NoofSessions = Convert.ToInt32(dtOlRevenue.Rows[0]["NoofSessions"]);
                    MinOpenRevMonth = GetMinOpenRevMonthYear("Month");
                    MinOpenRevYear = GetMinOpenRevMonthYear("Year");
                }
                // Depends on isSessionBased, which is set just above; the call returns 0 for a
                // time-based product.
                TotalUsedSessions = GetUsedSession();
            }
        }
        #endregion
        /// <summary>
        /// Totals the sessions used across all months in the Session table, only for session-based
        /// products, and otherwise returns 0.
        /// </summary>
        public int GetUsedSession()
        {
            int TotalUsedSessions = 0;
            if (isSessionBased)
            {
                if (Session.Rows.Count > 0)
                {
                    TotalUsedSessions = Convert.ToInt32(Session.Compute("Sum(TotalUsed)", ""));
                }
            }
            return TotalUsedSessions;
        }
        /// <summary>
        /// Days already recognised are the sum of ActiveDays over the closed rows, or 0 when none
        /// are closed.
        /// </summary>
        int GettotalRecognizedDay()
        {
            int totalRecognizedDay = 0;
            if (dtOlRevenue.Rows.Count > 0)
            {
                System.Data.DataView dv = new System.Data.DataView(dtOlRevenue);
                dv.RowFilter = "IsRevenueClosed=1";
                System.Data.DataTable Closed = dv.ToTable();
                if (Closed.Rows.Count > 0)
                {
                    totalRecognizedDay = Convert.ToInt32(Closed.Compute("Sum(ActiveDays)", ""));
                }
            }
            return totalRecognizedDay;
        }
        /// <summary>
        /// The order matters: the constructor computes totals, then revenue is deleted before new
        /// rows are inserted, all within the caller's transaction.
        /// </summary>
        public static void ProcesRev(DateTime actDate, DateTime oldExpiryDate, DateTime newexpiryDate, int memberProductInfoId, int userID, MySqlTransaction tran)
        {
            ExpiryDateChange objExpiryDateChange = new ExpiryDateChange(actDate, oldExpiryDate, newexpiryDate, memberProductInfoId, userID, tran);
            objExpiryDateChange.DeleteUnclosedRevenue();
            objExpiryDateChange.InsertRevenue();
            // When a session-based product's new expiry is already past, the unused sessions are
            // passed as the expiry recognition, along with the expiry month and year. Example: 10
            // sessions less 7 used gives 3.
            if (objExpiryDateChange.isSessionBased)
            {
                if (newexpiryDate.Date < System.DateTime.Now.Date)
                {
                    MySqlParameter[] objParam = { new MySqlParameter("p_month", newexpiryDate.Month),new MySqlParameter("p_year",newexpiryDate.Year),
                    new MySqlParameter("p_memberproductinfoid",memberProductInfoId),new MySqlParameter("p_expirydate",newexpiryDate.Date.ToString("yyyy-MM-dd HH:mm:ss")),
                    new MySqlParameter("p_expiryrecognition", (objExpiryDateChange.NoofSessions - objExpiryDateChange.TotalUsedSessions)),
                    new MySqlParameter("p_ForceExpiredBy",userID),new MySqlParameter("p_pagename","ActivateProducts")
                };
                    int result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran,
                                    Proc_Delete_Update_Rev_ForceExpiry, objParam));
                }
            }
        }

    }
}
