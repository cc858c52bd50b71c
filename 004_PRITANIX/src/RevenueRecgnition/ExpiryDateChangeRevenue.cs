/*
 * Rebuilds the monthly revenue recognition rows for a membership product after its expiry date
 * changes. ProcesRev returns at once when the disable_revenue_fusion app setting is "1". Otherwise
 * it builds an instance whose private constructor loads the old revenue, member product info,
 * freeze ranges and session usage in one call, then derives the deferred amounts and the first
 * open month. It then calls DeleteUnclosedRevenue and InsertRevenue in that order. All database
 * calls use the caller's transaction, so the caller decides whether to commit or roll back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using NORROFEN;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using System.Configuration;

namespace PRITANIX.RevenueRecgnition
{
    public class ExpiryDateChangeRevenue
    {
        int memberProdinfoId = 0;
        int _userid = 0;
        DataTable dtOlRevenue;
        DataTable dtMemberProdinfo { get; set; }
        MySqlTransaction _tran;
        DataTable dtFreeze;
        DateTime ActivationDate { get; set; }
        DateTime ExpiryDate { get; set; }
        int NoofSessions { get; set; }
        int TotalRecognizedDay { get; set; }
        decimal DefferedValue { get; set; }
        DataTable Session;
        decimal DefferedDiscountValue { get; set; }
        int TotalUsedSessions { get; set; }
        int MinOpenRevMonth { get; set; }
        int MinOpenRevYear { get; set; }
        DateTime NewExpiryDate { get; set; }
        int _UserId { get; set; }
        int NewValidDays { get; set; }
        bool isSessionBased = false;
        /// <summary>
        /// Counts calendar days from activation to the new expiry, both ends included, less freeze
        /// days in that span. Activation 1 Jan and new expiry 31 Jan give 31; five freeze days in
        /// January leave 26.
        /// </summary>
        int GetNewValidDays()
        {
            int validDays = 0;
            validDays = (NewExpiryDate.Date - ActivationDate.Date).Days + 1;
            validDays -= GetNoofFreezDay(ActivationDate.Date, NewExpiryDate.Date);
            return validDays;
        }
        /// <summary>
        /// Fields are filled only when the first returned table has rows; otherwise every field
        /// keeps its default. The order of steps matters. dtFreeze must be swapped for the per-day
        /// table before GetNewValidDays, because GetNoofFreezDay reads its FreezDate column.
        /// isSessionBased must be set before TotalRecognizedDay and TotalUsedSessions, because both
        /// branch on it.
        /// </summary>
        private ExpiryDateChangeRevenue(DateTime actDate, DateTime oldExpiryDate, DateTime newexpiryDate, int memberProductInfoId, int userID, MySqlTransaction tran)
        {
            MySqlParameter[] m_mySqlParameter = {
             new MySqlParameter("p_oldmepiid", memberProductInfoId),
             new MySqlParameter("p_newmepiid",memberProductInfoId)};

            DataSet ds = RevenueDAL.GetMembershipAndRevenue(m_mySqlParameter, tran);
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    memberProdinfoId = memberProductInfoId;
                    _tran = tran;
                    _userid = userID;
                    dtOlRevenue = ds.Tables[0];
                    dtMemberProdinfo = ds.Tables[1];
                    dtFreeze = ds.Tables[2];
                    // Replaces the raw from/to freeze ranges with one distinct row per frozen day.
                    dtFreeze = GetFreezDate();
                    Session = ds.Tables[3];
                    ActivationDate =Convert.ToDateTime(dtOlRevenue.Rows[0]["ActivationDate"]).Date;
                    NewExpiryDate = newexpiryDate;
                    NewValidDays = GetNewValidDays();
                    // The session flag and session count come from the last old revenue row, and
                    // the activation date comes from the first.
                    isSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                    TotalRecognizedDay = isSessionBased ? GetTotalDaysToTillDate() : GettotalRecognizedDay();
                    DefferedValue = GetDefferedValue("PerDayValue");
                    DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");                    
                    NoofSessions = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                    MinOpenRevMonth = GetMinOpenRevMonthYear("Month");
                    MinOpenRevYear = GetMinOpenRevMonthYear("Year");
                    TotalUsedSessions = GetUsedSession();
                }
            }
        }
        /// <summary>
        /// Sums ActiveDays times the named per-day column over unclosed rows. This gives the amount
        /// still to recognise. Rows with 30 and 15 active days at 10 per day give 450.
        /// </summary>
        decimal GetDefferedValue(string value)
        {
            decimal defferedValue = 0;
            DataView dv = new DataView(dtOlRevenue);
            dv.RowFilter = "IsRevenueClosed=0";
            DataTable tblNonClosed = dv.ToTable();
            if(tblNonClosed!=null&& tblNonClosed.Rows.Count>0)
            {
                for(int i = 0; i < tblNonClosed.Rows.Count; i++)
                {
                    defferedValue += Convert.ToDecimal(tblNonClosed.Rows[i]["ActiveDays"]) * Convert.ToDecimal(tblNonClosed.Rows[i][value]);
                }
            }
            return defferedValue;
        }
        /// <summary>
        /// Builds the rows for each member product info row, serializes them to JSON and inserts
        /// them in one call per product.
        /// </summary>
        void InsertRevenue()
        {
            if(dtMemberProdinfo!=null && dtMemberProdinfo.Rows.Count>0)
            {
                for(int i = 0; i < dtMemberProdinfo.Rows.Count; i++)
                {
                    DataTable tbl = RevenueCommon.GetRevenueRecognitionStructure();
                    int mepi = Convert.ToInt32(dtMemberProdinfo.Rows[i]["Mepi_MemberProductInfoId"]);
                    // This is the divisor for the day-based per-day value. With 90 new valid days
                    // and 30 already recognised, the remaining 450 spreads over 60 days, or 7.5
                    // per day. When the recognised days reach or pass the new total, the divisor
                    // falls back to the full 90.
                    int validDays = (NewValidDays-TotalRecognizedDay)>0? (NewValidDays-TotalRecognizedDay):NewValidDays;
                    int productID = Convert.ToInt32(dtMemberProdinfo.Rows[i]["Mepi_ProductID"]);
                    int prodtype = Convert.ToInt32(dtMemberProdinfo.Rows[i]["Mepi_ProdType"]);
                    int sessions = Convert.ToInt32(dtMemberProdinfo.Rows[i]["mepi_noofsession"]);
                    decimal actAmount = Convert.ToDecimal(dtMemberProdinfo.Rows[i]["Mepi_ActualAmount"]);
                    decimal disctAmount = Convert.ToDecimal(dtMemberProdinfo.Rows[i]["Mepi_DiscountAmount"]);
                    // A session-based product is valued per session from the product's actual and
                    // discount amounts. A day-based product spreads the remaining deferred value.
                    decimal pdv = isSessionBased ? (actAmount / Convert.ToDecimal(sessions)) :DefferedValue /Convert.ToDecimal(validDays);
                    decimal dpdv = isSessionBased ? (disctAmount / Convert.ToDecimal(sessions)) :  DefferedDiscountValue / Convert.ToDecimal(validDays);
                    int tenantID = Convert.ToInt32(dtMemberProdinfo.Rows[i]["TenantId"]);
                    int memberID = Convert.ToInt32(dtMemberProdinfo.Rows[i]["MemberId"]);
                    int billNo = Convert.ToInt32(dtMemberProdinfo.Rows[i]["BillNo"]);
                    DateTime actDateTime = ActivationDate;
                    DateTime expiryDateTime = Convert.ToDateTime(dtMemberProdinfo.Rows[0]["Mepi_ExpiryDate"]).Date;
                    // Each entry holds the month at index 0 and the year at index 1.
                    List<string[]> listMonthYear = RevenueCommon.GetMonthYear(actDateTime,expiryDateTime);
                    foreach (string[] arr in listMonthYear)
                    {
                        int year = Convert.ToInt32(arr[1]);
                        int month = Convert.ToInt32(arr[0]);
                        int noofFreezDay = 0;
                        int numDaysInMonth = DateTime.DaysInMonth(year, month);
                        int activeDays = numDaysInMonth;
                        
                        // Only months from the first unclosed month onward are rebuilt, leaving
                        // closed months as they are. With MinOpenRev 3/2024, a row for 2/2024 is
                        // skipped and 1/2025 is kept; a month already closed is skipped too.
                        if (((month >= MinOpenRevMonth && year ==MinOpenRevYear) || year > MinOpenRevYear) && dtOlRevenue.Select("IsRevenueClosed=1 and Month=" + month + " and Year=" + year).Length == 0)
                        {
                            // The activation month counts from the activation day. It runs to the
                            // expiry day when both dates fall in the same month, and to the month
                            // end otherwise. Activation on 20 March gives 31 - 20 + 1 = 12 days
                            // before freeze days are removed.
                            if (year == actDateTime.Date.Year && month == actDateTime.Month)
                            {
                                if (actDateTime.Month == expiryDateTime.Month && actDateTime.Year == expiryDateTime.Year)
                                {
                                    activeDays = (expiryDateTime - actDateTime).Days + 1;
                                     noofFreezDay = GetNoofFreezDay(actDateTime, expiryDateTime);
                                    activeDays -= noofFreezDay;
                                }
                                else
                                {
                                    activeDays = (new DateTime(year, month, numDaysInMonth).Date - actDateTime.Date).Days + 1;
                                    noofFreezDay = GetNoofFreezDay(actDateTime, new DateTime(year, month, numDaysInMonth).Date);
                                    activeDays -= noofFreezDay;
                                }
                            }
                            else if (year == expiryDateTime.Date.Year && month == expiryDateTime.Month)
                            {
                                activeDays=(expiryDateTime.Date - new DateTime(year, month, 1).Date).Days + 1;
                                noofFreezDay = GetNoofFreezDay(new DateTime(year, month, 1).Date, expiryDateTime.Date);
                                activeDays -= noofFreezDay;
                            }
                            else
                            {
                                // A month between activation and expiry counts every day of the
                                // month, less its freeze days.
                                noofFreezDay = GetNoofFreezDay(new DateTime(year, month, 1).Date, new DateTime(year, month, activeDays).Date);
                                activeDays -= noofFreezDay;
                            }
                            // A session-based row records the sessions used in that month for this
                            // product instead of a day count.
                            if(isSessionBased)
                            {
                                activeDays = GetUsedSession(mepi, month, year);
                            }
                            // Values are positional, so their order must match the columns of the
                            // recognition structure. The active days, per-day value and discount
                            // value each appear twice. The freeze flag is 1 when the month lost
                            // any day to freezing.
                            tbl.Rows.Add(mepi, month, year, numDaysInMonth, validDays, activeDays, activeDays, actDateTime.ToString("yyyy-MM-dd"), expiryDateTime.ToString("yyyy-MM-dd"), productID, prodtype, pdv, dpdv, pdv, dpdv, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),_userid, (noofFreezDay>0)?1:0, tenantID, memberID, billNo,isSessionBased ? 1 : 0,isSessionBased? sessions : 0);
                            tbl.AcceptChanges();
                        }
                    }
                    string viewStructureJson = JsonConvert.SerializeObject(tbl);
                    MySqlParameter[] parameters = new MySqlParameter[] {
                   new MySqlParameter("p_RevRecog",viewStructureJson)};
                    int response = RevenueDAL.InsertRevenue(parameters, _tran);

                    // A session-based product whose expiry is already past also gets the expiry
                    // update call. It passes the sessions left unused, the product's sessions
                    // minus TotalUsedSessions, tagged with the expirydatechange page name.
                    if (isSessionBased)
                    {
                        if (expiryDateTime.Date < DateTime.Now.Date)
                        {
                            parameters = new MySqlParameter[] {
                               new MySqlParameter("p_month",expiryDateTime.Month)
                                ,new MySqlParameter("p_year",expiryDateTime.Year)
                               ,new MySqlParameter("p_memberproductinfoid",mepi)
                               ,new MySqlParameter("p_expirydate",expiryDateTime.Date.ToString("yyyy-MM-dd HH:mm:ss"))
                               ,new MySqlParameter("p_expiryrecognition",(sessions-TotalUsedSessions))
                               ,new MySqlParameter("p_ForceExpiredBy",_userid)
                               ,new MySqlParameter("p_pagename","expirydatechange")
                            };
                            int mem = RevenueDAL.UpdateDeleteExpiryDateChangeRevenue(parameters, _tran);
                        }
                    }
                    
                }
            }

        }
        /// <summary>
        /// Adds TotalUsed over session rows that match the product id, month and year all at once.
        /// It returns 0 when no row matches or the table is empty.
        /// </summary>
        public int GetUsedSession(int memberprodinfoid , int month, int year)
        {
            int res = 0;
            if (Session != null && Session.Rows.Count > 0)
            {
                for (int i = 0; i < Session.Rows.Count; i++)
                {
                    int _month = Convert.ToInt32(Session.Rows[i]["Month"]);
                    int _year = Convert.ToInt32(Session.Rows[i]["Year"]);
                    int mepid = Convert.ToInt32(Session.Rows[i]["memberproductinfoid"]);
                    if (_month == month && year == _year && memberprodinfoid == mepid)
                    {
                        res += Convert.ToInt32(Session.Rows[i]["TotalUsed"]);
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Counts frozen days in an inclusive date range. Because GetFreezDate has already made the
        /// days distinct, overlapping freeze ranges count once. Freeze days on 5 and 6 March give 2
        /// for 1–31 March and 1 for 6–10 March.
        /// </summary>
        int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int days = 0;
            if (dtFreeze != null && dtFreeze.Rows.Count > 0)
            {                
                for (int i = 0; i < dtFreeze.Rows.Count; i++)
                {
                    DateTime dtDate = Convert.ToDateTime(dtFreeze.Rows[i]["FreezDate"]).Date;
                    if (dtDate >=startDate.Date && dtDate <=endDate.Date)
                    {
                        days++;
                    }
                }
            }
            return days;
        }
        /// <summary>
        /// Sends only the member product info id, on the shared transaction. ProcesRev calls it
        /// before InsertRevenue writes the replacement months.
        /// </summary>
        void DeleteUnclosedRevenue()
        {
            MySqlParameter[] m_mySqlParameter = {
             new MySqlParameter("p_memberprodinfoid", memberProdinfoId)};

            int res = RevenueDAL.DeleteUnclosedRevenue(m_mySqlParameter, _tran);
        }

        /// <summary>
        /// Expands each freeze range into one row per day. The result is the distinct table, so a
        /// date in overlapping ranges is kept once.
        /// </summary>
        DataTable GetFreezDate()
        {
            DataTable dtFreezDate = new DataTable();
            dtFreezDate.Columns.Add("FreezDate",typeof(DateTime));
            DataView dv = new DataView();
            foreach (DataRow dr in dtFreeze.Rows)
            {
                DateTime startDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime endDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;
                // The loop includes both ends. A range whose from date is after its to date adds
                // no days.
                for(DateTime dtDate = startDate; dtDate <= endDate; dtDate=dtDate.AddDays(1).Date)
                {
                    dtFreezDate.Rows.Add(dtDate);
                }
            }
            dv = new DataView(dtFreezDate);
            dtFreezDate = dv.ToTable(true, new string[] { "FreezDate" });
            return dtFreezDate;
        }

        public void DeleteRevenue()
        {
            MySqlParameter[] parameters = new MySqlParameter[] {
                    new MySqlParameter("P_MemberProductInfoId",memberProdinfoId ),
                    new MySqlParameter("p_IsRevenueClosed",MySqlDbType.Decimal)
            };
            // Runs Proc_Delete_RevenueRecognition through SqlHelper.ExecuteScalar on the shared
            // transaction and converts the scalar result to int.
            int exeResult = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper
             .ExecuteScalar(_tran, "Proc_Delete_RevenueRecognition", parameters));
        }
        /// <summary>
        /// Reads the column from the first unclosed row in table order. It returns 0 when every row
        /// is closed, which lets every month pass the open-month check; closed months are then
        /// skipped by their own flag.
        /// </summary>
        public int GetMinOpenRevMonthYear(string value)
        {
            int month = 0;
            DataView dv = new DataView(dtOlRevenue);
            dv.RowFilter = "IsRevenueClosed=0";
            DataTable tbl = dv.ToTable();
            if (tbl != null && tbl.Rows.Count > 0)
            {
                month = Convert.ToInt32(tbl.Rows[0][value]);
            }
            return month;
        }
        /// <summary>
        /// Sums TotalUsed over every session row, whatever the product or month. It returns 0 for
        /// products that are not session-based and when the table is empty. The result feeds the
        /// unused-session count sent when an expired session product is updated.
        /// </summary>
        public int GetUsedSession()
        {
            int res = 0;
            if (isSessionBased)
            {
                if (Session != null && Session.Rows.Count > 0)
                {
                    res = Convert.ToInt32(Session.Compute("Sum(TotalUsed)", ""));
                }
            }
            return res;
        }
        /// <summary>
        /// For day-based products, this gives the days already booked in closed months, as the sum
        /// of their ActiveDays. It returns 0 when no month is closed.
        /// </summary>
        int GettotalRecognizedDay()
        {
            int noofDays = 0;
            if (dtOlRevenue != null && dtOlRevenue.Rows.Count > 0)
            {
                DataView dv = new DataView(dtOlRevenue);
                dv.RowFilter = "IsRevenueClosed=1";
                DataTable tbl = dv.ToTable();
                if (tbl.Rows.Count > 0)
                {
                    noofDays = Convert.ToInt32(tbl.Compute("Sum(ActiveDays)", ""));
                }
            }
            return noofDays;
        }
        /// <summary>
        /// For session-based products, the recognised days are the days elapsed from activation
        /// through today, less freeze days. Activation on 1 March, today 10 March and two freeze
        /// days in between give 10 - 2 = 8.
        /// </summary>
        int GetTotalDaysToTillDate()
        {
            int noofDays = 0;
            noofDays = (DateTime.Now.Date - ActivationDate.Date).Days + 1-GetNoofFreezDay(ActivationDate.Date,DateTime.Now.Date);
            return noofDays;
        }
        /// <summary>
        /// Entry point. When revenue is not disabled by configuration, it loads the state through
        /// the constructor, then clears the unclosed revenue, then inserts the rebuilt months. All
        /// of this runs inside the caller's transaction.
        /// </summary>
        public static void ProcesRev(DateTime actDate, DateTime oldExpiryDate, DateTime newexpiryDate, int memberProductInfoId, int userID, MySqlTransaction tran)
        {
            if(ConfigurationManager.AppSettings["disable_revenue_fusion"]=="1")
            {
                return;
            }
            ExpiryDateChangeRevenue obj = new ExpiryDateChangeRevenue(actDate,oldExpiryDate, newexpiryDate,memberProductInfoId,userID,tran);
            obj.DeleteUnclosedRevenue();
            obj.InsertRevenue();
        }
    }
}
