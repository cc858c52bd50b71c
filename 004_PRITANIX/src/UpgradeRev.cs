/*
 * Recalculates revenue recognition when a member's product is upgraded, working inside a MySQL
 * transaction supplied by the caller. ProcessRev builds the object. Its constructor loads four
 * things through one stored procedure: the old product's monthly revenue rows, the new product
 * rows, freeze periods and session usage. From these it derives the value of the old product's
 * days (or sessions) from the upgrade date on, the value and days already recognized in the
 * upgrade month, and the remaining day or session count. InsertRevenue then spreads that deferred
 * value plus the new product's amount over the new product's months, sending each schedule as JSON
 * to an insert procedure. ProcessRev finally passes the upgrade-month figures to a second
 * procedure. The helpers take no data arguments; they read the shared tables and the private
 * properties that the constructor sets in a fixed order.
 */
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PRITANIX
{
    /// <summary>
    /// Revenue Recogntition Class
    /// </summary>
    public class UpgradeRev
    {
        #region Constants and Member Variables
        /// <summary>
        /// Stored procedure the constructor calls with the old and new member product ids; its
        /// result sets are read by position as old revenue rows, new product rows, freeze periods
        /// and session usage.
        /// </summary>
        public const string Proc_GetRevDetails = "Proc_GetRevDetails";

        /// <summary>
        /// Every database call in this class runs on this transaction, and nothing here commits or
        /// rolls it back.
        /// </summary>
        private MySqlTransaction _tran;
        /// <summary>
        /// Old product's revenue rows, one per month with Month, Year, Days, ActiveDays and per-day
        /// rate columns; ActivationDate, ExpiryDate, NoofSessions, ValidDays and IsSessionBased are
        /// read from the first row only.
        /// </summary>
        private DataTable dtOlRevenue;
        /// <summary>
        /// Starts as the freeze periods with from/to columns and is replaced in the constructor by
        /// GetFreezDate's one-row-per-day list, which is the shape GetNoofFreezDay reads.
        /// </summary>
        private DataTable dtFreeze;

        /// <summary>
        /// True starts the new schedule on the upgrade date and adjusts the divisor in
        /// InsertRevenue by remaining and old valid days; false starts it on the new product's
        /// activation date and uses its valid days as they are.
        /// </summary>
        private bool IsStandardUpgrade { get; set; }
        private int _UserId { get; set; }
        /// <summary>
        /// Starts as the old id passed in and is overwritten with the first old revenue row's
        /// MemberProductInfoId when such a row exists; it is sent as p_memberprodinfoid.
        /// </summary>
        private Int32 MemberProductInfoId { get; set; }
        private Int32 UpgradeToBillid { get; set; }
        private DateTime UpgradeDate { get; set; }
        private DataTable dtMemberProdinfo { get; set; }
        /// <summary>
        /// Value of the old product's days from the upgrade date on (or its unused sessions) at
        /// PerDayValue; added to the new product's amount before it is spread.
        /// </summary>
        private decimal DefferedValue { get; set; }
        private decimal DefferedDiscountValue { get; set; }
        private decimal CurrentMonthRecognized { get; set; }
        private decimal CurrentMonthDiscountRecognized { get; set; }
        /// <summary>
        /// Days of the upgrade month recognized before the upgrade day, net of freeze days; sent as
        /// p_ActiveDays.
        /// </summary>
        private Int32 CurrentRecognizedDays { get; set; }
        /// <summary>
        /// Remaining old-product days from the upgrade date, net of freeze days, or for
        /// session-based products the unused session count.
        /// </summary>
        private Int32 NonRecognizedDays { get; set; }
        private bool IsSessionBased { get; set; }
        /// <summary>
        /// Session total of the old product, taken from its first revenue row.
        /// </summary>
        private Int32 NoOfSessions { get; set; }
        private DataTable Sessions { get; set; }
        /// <summary>
        /// Sum of TotalUsed over the Sessions table; it is 0 unless IsSessionBased is already true
        /// when GetUsedSession runs.
        /// </summary>
        private Int32 TotalUsedSessions { get; set; }
        private Int32 OldProductValidDays { get; set; }
        /// <summary>
        /// Set by GetNonRecognizedDay before IsSessionBased is read, so it holds the day-based
        /// remaining count; InsertRevenue uses it only for standard upgrades of session-based
        /// products.
        /// </summary>
        private Int32 NewValidDays { get; set; }
        #endregion

        /// <summary>
        /// Expands each freeze period into one row per calendar day, both ends included. It then
        /// keeps only distinct dates, so a day shared by overlapping periods counts once: periods
        /// from the 3rd to the 5th and from the 5th to the 6th give four dates, not five. With no
        /// freeze rows the result is an empty table.
        /// </summary>
        private DataTable GetFreezDate()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FreezDate", typeof(DateTime));
            DataView view = new DataView();
            
            foreach (DataRow dr in dtFreeze.Rows)
            {
                DateTime freezfromDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime freeztoDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;

                for (DateTime Date = freezfromDate; Date <= freeztoDate; Date = Date.AddDays(1).Date)
                {
                    dt.Rows.Add(new object[] { Date });
                }
            }
            view = new DataView(dt);
            // ToTable with distinct set to true is what removes dates repeated by overlapping
            // periods.
            dt = view.ToTable(true, "FreezDate");
            return dt;            
        }
        /// <summary>
        /// valueType names the rate column, PerDayValue or DiscountPerDayValue, so one walk yields
        /// either the plain or the discount amount. Rows are taken in their returned order. Rows
        /// before the upgrade month add nothing because cnt is still 0. The upgrade-month row adds
        /// the days from the upgrade date to that month's last recognized day, and each later row
        /// adds ActiveDays times its rate. An upgrade before activation takes every row; one after
        /// expiry gives 0.
        /// </summary>
        private decimal GetDefferedValue(string valueType)
        {
            decimal DefValue = 0;
            Int32 cnt = 0;
            DataTable dtrev = this.dtOlRevenue;
            if (dtrev.Rows.Count > 0)
            {
                DateTime actDate = Convert.ToDateTime(dtrev.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dtrev.Rows[0]["ExpiryDate"]);
                // Upgrade on or between activation and expiry; the else-if below handles an
                // upgrade before activation, and an upgrade after expiry falls through with 0.
                if (UpgradeDate.Date >= actDate && UpgradeDate.Date <= expDate.Date)
                {
                    for (Int32 i = 0; i < dtrev.Rows.Count; i++)
                    {
                        Int32 ToMonth = UpgradeDate.Month;
                        Int32 ToDate = UpgradeDate.Day;
                        Int32 ToYear = UpgradeDate.Year;
                        Int32 FromRecMonth = Convert.ToInt32(dtrev.Rows[i]["Month"]);
                        Int32 FromRecYear = Convert.ToInt32(dtrev.Rows[i]["Year"]);
                        Int32 activeDays = Convert.ToInt32(dtrev.Rows[i]["ActiveDays"]);
                        Int32 validDays = Convert.ToInt32(dtrev.Rows[i]["Days"]);
                        //session based product 
                        if (IsSessionBased)
                        {
                            //first record is for total actual sessions
                            DefValue = Convert.ToDecimal(NoOfSessions - TotalUsedSessions) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                            // Stopping here makes the session result the unused sessions times the
                            // first row's rate; month rows are not summed for session products.
                            break;

                        }
                        // Only the row for the upgrade month starts the count; raising cnt makes
                        // every following row count as wholly unrecognized.
                        if (FromRecMonth == ToMonth && FromRecYear == ToYear)
                        {
                            cnt++;
                            //first time recognization

                            if (FromRecMonth == expDate.Month && FromRecMonth == actDate.Month && FromRecYear == expDate.Year && FromRecYear == actDate.Year)
                            {
                                //(expeirydate - upgradeDate) + 1;
                                Int32 recday_same = (expDate.Date - UpgradeDate.Date).Days + 1;
                                // Freeze days in the same inclusive span are removed. For example,
                                // an upgrade on the 10th, expiry on the 25th and two freeze days
                                // in between give 16 − 2 = 14 days at the row's rate.
                                recday_same -= GetNoofFreezDay(UpgradeDate.Date, expDate.Date);
                                DefValue += Convert.ToDecimal(recday_same) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                            }
                            else
                            {
                                // In the expiry month the span ends on the expiry day; in other
                                // months it ends on the row's Days value, used as a day of the
                                // month.
                                validDays = FromRecMonth == expDate.Month && FromRecYear == expDate.Year ? expDate.Day : validDays;
                                //(last recognized date - upgradedate)
                                Int32 recday = (new DateTime(FromRecYear, FromRecMonth, validDays).Date - new DateTime(FromRecYear, FromRecMonth, ToDate).Date).Days + 1;
                                // Example: an upgrade on 20 March with row Days 31 and expiry in a
                                // later month gives 31 − 20 + 1 = 12 days, less freeze days from
                                // 20 to 31 March.
                                recday -= GetNoofFreezDay(new DateTime(FromRecYear, FromRecMonth, ToDate).Date, new DateTime(FromRecYear, FromRecMonth, validDays).Date);
                                DefValue += Convert.ToDecimal(recday) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                            }
                        }
                        else if (cnt > 0)
                        {
                            //remaining recoganized value
                            DefValue += Convert.ToDecimal(dtrev.Rows[i]["ActiveDays"]) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                        }
                    }
                }
                else if (UpgradeDate.Date < actDate)
                {
                    // Before activation nothing has been recognized, so every row's ActiveDays is
                    // deferred, or the unused sessions for session products.
                    for (Int32 i = 0; i < dtrev.Rows.Count; i++)
                    {
                        if (IsSessionBased)
                        {
                            DefValue = Convert.ToDecimal(NoOfSessions - TotalUsedSessions) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                            break;
                        }
                        DefValue += Convert.ToDecimal(dtrev.Rows[i]["ActiveDays"]) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                    }
                }
            }
            // 0 when there are no old revenue rows or the upgrade is after expiry.
            return DefValue;
        }

        /// <summary>
        /// Value recognized in the upgrade month before the upgrade day, at the rate in valueType's
        /// column. Only the first row for the upgrade month is used. The count starts at activation
        /// when the product activated in that month, and at the 1st otherwise. The day count
        /// excludes the upgrade day, which GetDefferedValue includes. A negative result, such as
        /// for an upgrade before activation, is returned as 0.
        /// </summary>
        private decimal GetCurrentMonthRecognized(string valueType)
        {
            decimal currentMonthValue = 0;
            if (dtOlRevenue.Rows.Count > 0)
            {
                var dtrev = this.dtOlRevenue;
                DateTime actDate = Convert.ToDateTime(dtrev.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dtrev.Rows[0]["ExpiryDate"]);
                for (Int32 i = 0; i < dtrev.Rows.Count; i++)
                {
                    Int32 FromRecMonth = Convert.ToInt32(dtrev.Rows[i]["Month"]);
                    Int32 FromRecYear = Convert.ToInt32(dtrev.Rows[i]["Year"]);
                    Int32 activeDays = Convert.ToInt32(dtrev.Rows[i]["ActiveDays"]);
                    Int32 validDays = Convert.ToInt32(dtrev.Rows[i]["Days"]);

                    if (FromRecMonth == UpgradeDate.Month && FromRecYear == UpgradeDate.Year)
                    {
                        if (IsSessionBased)
                        {
                            // For session products the month row's ActiveDays is taken as the
                            // units recognized in the month.
                            currentMonthValue = Convert.ToDecimal(activeDays) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                            break;
                        }
                        if (FromRecMonth == actDate.Month && FromRecMonth == expDate.Month && FromRecYear == actDate.Year && FromRecYear == expDate.Year)
                        {
                            //then active days - so that we wont be recogonizing days thrice
                            Int32 recDays = (UpgradeDate - actDate.Date).Days;
                            //"freeze days"
                            recDays -= GetNoofFreezDay(actDate.Date, UpgradeDate.Date);
                            currentMonthValue += Convert.ToDecimal(recDays) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                        }
                        else if (FromRecMonth == actDate.Month && FromRecYear == actDate.Year)
                        {
                            // Activation month of a product that runs past it: activation on 5
                            // March and an upgrade on 20 March give 15 days before freeze days are
                            // removed.
                            Int32 recDays1 = (UpgradeDate.Date - actDate.Date).Days;
                            //"freeze days"
                            recDays1 -= GetNoofFreezDay(actDate.Date, UpgradeDate.Date);
                            currentMonthValue += Convert.ToDecimal(recDays1) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                        }
                        else
                        {
                            //"(upgradedate - 1)
                            Int32 recDays2 = UpgradeDate.Day - 1;
                            // Other months count from the 1st: an upgrade on the 20th gives 19
                            // days, less freeze days from the 1st to the upgrade date.
                            recDays2 -= GetNoofFreezDay(new DateTime(FromRecYear, FromRecMonth, 1).Date, UpgradeDate.Date);
                            currentMonthValue += Convert.ToDecimal(recDays2) * Convert.ToDecimal(dtrev.Rows[i][valueType]);
                        }
                        // The loop stops at the first row for the upgrade month; if none matches,
                        // the result stays 0.
                        break;
                    }
                }
            }
            return currentMonthValue >= 0 ? currentMonthValue : 0;
        }

        /// <summary>
        /// Same case analysis as GetCurrentMonthRecognized, but returns the day count instead of a
        /// value, and for session products the month row's ActiveDays. Negative counts are returned
        /// as 0.
        /// </summary>
        private Int32 GetCurrentRecognizedDays()
        {
            Int32 validdays = 0;
            if (dtOlRevenue.Rows.Count > 0)
            {
                var dtrev = this.dtOlRevenue;
                DateTime actDate = Convert.ToDateTime(dtrev.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dtrev.Rows[0]["ExpiryDate"]);
                for (Int32 i = 0; i < dtrev.Rows.Count; i++)
                {
                    Int32 FromRecMonth = Convert.ToInt32(dtrev.Rows[i]["Month"]);
                    Int32 FromRecYear = Convert.ToInt32(dtrev.Rows[i]["Year"]);
                    Int32 activeDays = Convert.ToInt32(dtrev.Rows[i]["ActiveDays"]);
                    Int32 vDays = Convert.ToInt32(dtrev.Rows[i]["Days"]);

                    if (FromRecMonth == UpgradeDate.Month && FromRecYear == UpgradeDate.Year)
                    {
                        if (IsSessionBased)
                        {
                            validdays = activeDays;
                            break;
                        }
                        if (FromRecMonth == actDate.Month && FromRecMonth == expDate.Month && FromRecYear == actDate.Year && FromRecYear == expDate.Year)
                        {
                            Int32 recDays = (UpgradeDate - actDate).Days;
                            recDays -= GetNoofFreezDay(actDate, UpgradeDate);
                            validdays = recDays;
                        }
                        else if (FromRecMonth == actDate.Month && FromRecYear == actDate.Year)
                        {
                            Int32 recDays1 = (UpgradeDate.Date - actDate.Date).Days;
                            recDays1 -= GetNoofFreezDay(actDate.Date, UpgradeDate.Date);
                            validdays = recDays1;
                        }
                        else
                        {
                            // Days since the 1st equal the day of the month minus one, e.g. 19 for
                            // the 20th, matching recDays2 in GetCurrentMonthRecognized.
                            Int32 recDays2 = (UpgradeDate.Date - new DateTime(FromRecYear, FromRecMonth, 1).Date).Days;
                            recDays2 -= GetNoofFreezDay(new DateTime(FromRecYear, FromRecMonth, 1).Date, UpgradeDate.Date);
                            validdays = recDays2;
                            
                        }
                        break;
                    }
                }
            }
            return validdays < 0 ? 0 : validdays;
        }

        /// <summary>
        /// Counts the old product's remaining days from the upgrade date with the same row walk as
        /// GetDefferedValue, without multiplying by a rate. The result is the upgrade-month span
        /// plus ActiveDays of each later row, net of freeze days. Session products give the unused
        /// sessions. It returns 0 when there are no rows or the upgrade is after expiry.
        /// </summary>
        private Int32 GetNonRecognizedDay()
        {
            Int32 noOfDays = 0;
            Int32 cnt = 0;
            if (dtOlRevenue.Rows.Count > 0)
            {
                DataTable dtrev = this.dtOlRevenue;
                DateTime actDate = Convert.ToDateTime(dtrev.Rows[0]["ActivationDate"]);
                DateTime expDate = Convert.ToDateTime(dtrev.Rows[0]["ExpiryDate"]);
                if (UpgradeDate.Date >= actDate && UpgradeDate.Date <= expDate.Date)
                {
                    for (Int32 i = 0; i < dtrev.Rows.Count; i++)
                    {
                        Int32 FromRecMonth = Convert.ToInt32(dtrev.Rows[i]["Month"]);
                        Int32 FromRecYear = Convert.ToInt32(dtrev.Rows[i]["Year"]);
                        Int32 activeDays = Convert.ToInt32(dtrev.Rows[i]["ActiveDays"]);
                        Int32 validDays = Convert.ToInt32(dtrev.Rows[i]["Days"]);
                        //session based product 
                        if (IsSessionBased)
                        {
                            //first record is for total actual sessions
                            noOfDays = NoOfSessions - TotalUsedSessions;

                        }
                        else
                        {
                            
                            // The upgrade-month row sets the first span, and cnt then lets each
                            // later row add its ActiveDays.
                            if (FromRecMonth == UpgradeDate.Month && FromRecYear == UpgradeDate.Year)
                            {
                                cnt++;
                                //first time recognization

                                if (FromRecMonth == expDate.Month && FromRecMonth == actDate.Month && FromRecYear == expDate.Year && FromRecYear == actDate.Year)
                                {
                                    //(expeirydate - upgradedate) + 1
                                    noOfDays = (expDate.Date - UpgradeDate.Date).Days + 1;
                                    noOfDays -= GetNoofFreezDay(UpgradeDate.Date, expDate.Date);
                                }
                                else if (FromRecMonth == actDate.Month && FromRecYear == actDate.Year)
                                {
                                    // In the activation month, the row's Days value is used as the
                                    // day of the month on which that month's recognition ends. The
                                    // span runs from the upgrade day to that day, both included.
                                    DateTime tdate = new DateTime(FromRecYear, FromRecMonth, validDays).Date;
                                    // Example: row Days 31 and an upgrade on 20 March give 31 − 20
                                    // + 1 = 12 days before freeze days are removed.
                                    noOfDays = (tdate - UpgradeDate.Date).Days + 1;
                                    noOfDays -= GetNoofFreezDay(UpgradeDate.Date, tdate);
                                }
                                else
                                {
                                    validDays = FromRecMonth == expDate.Month && FromRecYear == expDate.Year ? expDate.Day : validDays;
                                    //(last recognized date - upgradedate)
                                    noOfDays = (new DateTime(FromRecYear, FromRecMonth, validDays).Date - UpgradeDate.Date).Days + 1;
                                    noOfDays -= GetNoofFreezDay(UpgradeDate, new DateTime(FromRecYear, FromRecMonth, validDays).Date);
                                }

                            }
                            else if (cnt > 0)
                            {
                                //remaining recoganized value
                                noOfDays += Convert.ToInt32(dtrev.Rows[i]["ActiveDays"]);
                            }
                        }
                    }
                }
                else if (UpgradeDate.Date < actDate)
                {
                    // Before activation nothing was recognized, so the count is the sum of all
                    // ActiveDays, or the unused sessions.
                    if (IsSessionBased)
                    {
                        noOfDays = NoOfSessions - TotalUsedSessions;
                    }
                    else
                    {
                        for (Int32 i = 0; i < dtrev.Rows.Count; i++)
                        {
                            noOfDays += Convert.ToInt32(dtrev.Rows[i]["ActiveDays"]);
                        }
                    }
                }
            }
            return noOfDays;
        }

        /// <summary>
        /// For each new product row, builds a monthly schedule from the start date to that row's
        /// expiry date and sends it as JSON to Proc_Insert_RevenueRecognition. The per-unit value
        /// is the old deferred value plus the row's actual amount, divided by sessions for
        /// session-typed rows and by valid days otherwise. The discount per-unit value adds dval,
        /// which is 0, to the deferred discount. It depends on the constructor having set
        /// DefferedValue, NonRecognizedDays, NewValidDays and OldProductValidDays.
        /// </summary>
        private void InsertRevenue()
        {
            if (dtMemberProdinfo.Rows.Count > 0)
            {
                DataTable dt = dtMemberProdinfo;
                for (Int32 i = 0; i < dt.Rows.Count; i++)
                {
                    // A fresh table for each product row, so each procedure call carries one
                    // product's months.
                    DataTable data = GetRevenueRecognitionStructure();
                    decimal val = Convert.ToDecimal(dt.Rows[i]["Mepi_ActualAmount"]);
                    decimal dval = 0;
                    DateTime MEPIActivationDate = Convert.ToDateTime(dt.Rows[i]["Mepi_ActivationDate"]);
                    Int32 memberprodinfoid = Convert.ToInt32(dt.Rows[i]["Mepi_MemberProductInfoId"]);
                    Int32 noOfSessions = Convert.ToInt32(dt.Rows[i]["Mepi_NoOfSession"]);
                    Int32 validDays = Convert.ToInt32(dt.Rows[i]["Mepi_ProdValidDays"]);
                    // The validity type and the expiry date further down are taken from this
                    // row. An empty type is treated as "days", and any other value means
                    // session-based.
                    string validityType = Convert.ToString(dt.Rows[i]["mepi_column33"]).ToLower();
                    validityType = string.IsNullOrEmpty(validityType) ? "days" : validityType;
                    bool validTypeSessions = validityType == "days" ? false : true;
                    Int32 productid = Convert.ToInt32(dt.Rows[i]["Mepi_ProductID"]);
                    Int32 producttype = Convert.ToInt32(dt.Rows[i]["Mepi_ProdType"]);
                    Int32 tenantid = Convert.ToInt32(dt.Rows[i]["TenantId"]);
                    Int32 memberid = Convert.ToInt32(dt.Rows[i]["MemberId"]);
                    Int32 billno = Convert.ToInt32(dt.Rows[i]["BillNo"]);
                    decimal dayValue = 0;
                    decimal discdayValue = 0;
                    if (IsSessionBased)
                    {
                        // Old product session-based: standard upgrades add NewValidDays, the
                        // day-based remainder, to the new valid days and subtract the old valid
                        // days.
                        validDays = IsStandardUpgrade ? (validDays + NewValidDays) - OldProductValidDays : Convert.ToInt32(dt.Rows[i]["Mepi_ProdValidDays"]);
                        if (validTypeSessions)
                        {
                            // Example: a new row with 20 sessions and an old product of 10
                            // sessions with 4 used gives NonRecognizedDays 6, so 20 + 6 − 10 = 16
                            // sessions share the value.
                            noOfSessions = IsStandardUpgrade ? (noOfSessions + NonRecognizedDays - NoOfSessions) : noOfSessions;
                            dayValue = (DefferedValue + val) / Convert.ToDecimal(noOfSessions);
                            discdayValue = (DefferedDiscountValue + dval) / Convert.ToDecimal(noOfSessions);
                        }
                        else
                        {
                            dayValue = (DefferedValue + val) / Convert.ToDecimal(validDays);
                            discdayValue = (DefferedDiscountValue + dval) / Convert.ToDecimal(validDays);
                        }
                    }
                    else
                    {
                        // Example: 365 new valid days, 100 remaining old days and 180 old valid
                        // days give 365 + 100 − 180 = 285 days. A zero divisor below raises
                        // DivideByZeroException, which ProcessRev rethrows.
                        validDays = IsStandardUpgrade ? (validDays + NonRecognizedDays) - OldProductValidDays : Convert.ToInt32(dt.Rows[i]["Mepi_ProdValidDays"]);
                        if (validTypeSessions)
                        {
                            dayValue = (DefferedValue + val) / Convert.ToDecimal(noOfSessions);
                            discdayValue = (DefferedDiscountValue + dval) / Convert.ToDecimal(noOfSessions);
                        }
                        else
                        {
                            dayValue = (DefferedValue + val) / Convert.ToDecimal(validDays);
                            discdayValue = (DefferedDiscountValue + dval) / Convert.ToDecimal(validDays);
                        }
                    }

                    //Add new record for debit
                    DateTime fDate = IsStandardUpgrade ? UpgradeDate.Date : MEPIActivationDate;
                    // Standard upgrades start on the upgrade date and others on the row's
                    // activation date; both run to the row's expiry date.
                    DateTime tDate = Convert.ToDateTime(dt.Rows[i]["Mepi_ExpiryDate"]).Date;
                    var monthYearList = GetMonthYear(fDate, tDate);
                    foreach (var item in monthYearList)
                    {
                        var item1 = (string[])item;
                        Int32 year = Convert.ToInt32(item1[1]);
                        Int32 month = Convert.ToInt32(item1[0]);
                        // totalDays is the full month length; the branches below trim the first
                        // and last months.
                        Int32 totalDays = DateTime.DaysInMonth(year, Convert.ToInt32(item1[0]));
                        Int32 noOfDays = totalDays;
                        
                        // Example: a schedule from 20 March to 10 June gives March 31 − 20 + 1 =
                        // 12 days, April 30, May 31 and June 10.
                        if (Convert.ToInt32(item1[1]) == fDate.Date.Year && Convert.ToInt32(item1[0]) == fDate.Month)
                        {
                            if (fDate.Month == tDate.Month && fDate.Year == tDate.Year)
                            {
                                //same month and year
                                noOfDays = (tDate.Date - fDate.Date).Days + 1;
                            }
                            else
                            {
                                //last day of the current recognized month
                                noOfDays = totalDays - fDate.Day + 1;
                            }
                            
                        }
                        else if (Convert.ToInt32(item1[1]) == tDate.Date.Year && Convert.ToInt32(item1[0]) == tDate.Month)
                        {
                            noOfDays = tDate.Day;
                        }
                        // Session-typed rows carry 0 active days and put the session count in
                        // NoofSessions instead.
                        if (validTypeSessions)
                        {
                            noOfDays = 0;
                        }
                        // Values are positional and must follow GetRevenueRecognitionStructure's
                        // column order. ActiveDays and OldActiveDays get the same count, as do the
                        // new and old per-day values, and IsFreez is 0.
                        data.Rows.Add(memberprodinfoid, month, year, totalDays, validDays, noOfDays, noOfDays, fDate.ToString("yyyy-MM-dd"), tDate.ToString("yyyy-MM-dd"), productid, producttype, dayValue, discdayValue, dayValue, discdayValue, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"), _UserId, 0, tenantid, memberid, billno, validTypeSessions ? 1 : 0, validTypeSessions ? noOfSessions : 0);
                    }
                    data.AcceptChanges();
                    // Newtonsoft serializes a DataTable as an array of row objects keyed by column
                    // name, so those column names are the keys the procedure receives.
                    string json = JsonConvert.SerializeObject(data);
                    MySqlParameter[] param = new MySqlParameter[1];
                    param[0] = new MySqlParameter("p_RevRecog", json);
                    // Sent on the shared transaction; the scalar returned is converted to an int.
                    var id = Convert.ToInt32(SqlHelper.ExecuteScalar(_tran, "Proc_Insert_RevenueRecognition", json));
                }
            }
        }
        /// <summary>
        /// Lists each month from dtStart to dtEnd as {"MM", "yyyy"}. The second loop condition
        /// keeps the end month when dt's day passes dtEnd's day. For example, 20 January to 10
        /// March yields January, February and March, though 20 March is after 10 March. A start
        /// month after the end month gives an empty list.
        /// </summary>
        private static List<string[]> GetMonthYear(DateTime dtStart, DateTime dtEnd)
        {
            List<string[]> monthYear = new List<string[]>();
            for (DateTime dt = dtStart; dt <= dtEnd || (dtEnd.Year == dt.Year && dtEnd.Month == dt.Month); dt = dt.AddMonths(1))
            {
                monthYear.Add(new string[] { dt.ToString("MM"), dt.ToString("yyyy") });
            }
            return monthYear;
        }

        /// <summary>
        /// Column layout of the schedule rows, filled by position in InsertRevenue. Most columns
        /// are typed string, so the JSON carries those numbers and dates as strings.
        /// </summary>
        private static DataTable GetRevenueRecognitionStructure()
        {
            DataTable data = new DataTable();
            data.Columns.Add("MemberProductInfoId", typeof(Int32));
            data.Columns.Add("Month", typeof(string));
            data.Columns.Add("year", typeof(string));
            data.Columns.Add("Days", typeof(string));
            data.Columns.Add("ValidDays", typeof(string));
            data.Columns.Add("ActiveDays", typeof(string));
            data.Columns.Add("OldActiveDays", typeof(string));
            data.Columns.Add("ActivationDate", typeof(string));
            data.Columns.Add("ExpiryDate", typeof(string));
            data.Columns.Add("ProductID", typeof(string));
            data.Columns.Add("ProductType", typeof(string));
            data.Columns.Add("PerDayValue", typeof(string));
            data.Columns.Add("DiscountPerDayValue", typeof(string));
            data.Columns.Add("OldPerDayValue", typeof(string));
            data.Columns.Add("OldDiscountPerDayValue", typeof(string));
            data.Columns.Add("CreatedDate", typeof(string));
            data.Columns.Add("CreatedBy", typeof(string));
            data.Columns.Add("IsFreez", typeof(Int32));
            data.Columns.Add("TenantId", typeof(Int32));
            data.Columns.Add("MemberId", typeof(Int32));
            data.Columns.Add("BillNo", typeof(Int32));
            data.Columns.Add("IsSessionBased", typeof(Int32));
            data.Columns.Add("NoofSessions", typeof(Int32));
            return data;
        }
        /// <summary>
        /// Counts freeze dates from startDate to endDate, both included, comparing dates only. It
        /// reads the FreezDate column, so it works only after the constructor has replaced dtFreeze
        /// with GetFreezDate's distinct list; each day then counts once.
        /// </summary>
        private Int32 GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            Int32 i = 0;

            if (dtFreeze.Rows.Count > 0)
            {
                for (Int32 j = 0; j < dtFreeze.Rows.Count; j++)
                {
                    DateTime freezDate = Convert.ToDateTime(dtFreeze.Rows[j]["FreezDate"]).Date;
                    if (freezDate >= startDate.Date && freezDate <= endDate.Date)
                    {
                        i++;
                    }
                }
            }

            return i;
        }
        /// <summary>
        /// Sum of TotalUsed over all Sessions rows; 0 when IsSessionBased is false or the table is
        /// empty.
        /// </summary>
        public Int32 GetUsedSession()
        {
            Int32 sessionUsed = 0;
            if (IsSessionBased)
            {
                if (Sessions.Rows.Count > 0)
                {
                    sessionUsed = Convert.ToInt32(Sessions.Compute("Sum(TotalUsed)", ""));
                }
            }
            return sessionUsed;
        }
        /// <summary>
        /// Sessions used by one member product in one month, summed over rows matching id, month
        /// and year; 0 when none match. Unlike the overload without arguments, it does not check
        /// IsSessionBased.
        /// </summary>
        public Int32 GetUsedSession(Int32 memberprodinfoid, Int32 month, Int32 year)
        {
            Int32 sessionUsed = 0;
            if (Sessions.Rows.Count > 0)
            {
                for (Int32 j = 0; j < Sessions.Rows.Count; j++)
                {
                    Int32 revmonth = Convert.ToInt32(Sessions.Rows[j]["Month"]);
                    Int32 revYear = Convert.ToInt32(Sessions.Rows[j]["Year"]);
                    Int32 memberProdId = Convert.ToInt32(Sessions.Rows[j]["memberproductinfoid"]);
                    if (revmonth == month && year == revYear && memberprodinfoid == memberProdId)
                    {
                        sessionUsed += Convert.ToInt32(Sessions.Rows[j]["TotalUsed"]);
                    }
                }
            }
            return sessionUsed;
        }
        #region Contructor
        /// <summary>
        /// Private, so objects come only from ProcessRev; the constructor loads the data and
        /// computes every figure the other methods and ProcessRev read.
        /// </summary>
        private UpgradeRev(DateTime upgradeDate, Int32 oldmepiId, Int32 newMepid, DateTime oldMepiActDate, bool isStandardUpgrade, Int32 userId, MySqlTransaction tran)
        {
            UpgradeDate = upgradeDate;
            MemberProductInfoId = oldmepiId;
            _tran = tran;
            _UserId = userId;
            IsStandardUpgrade = isStandardUpgrade;
            MySqlParameter[] paramsList = new MySqlParameter[2];
            paramsList[0] = new MySqlParameter("p_oldmepiid", oldmepiId);
            paramsList[1] = new MySqlParameter("p_newmepiid", newMepid);

            var ds = SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails, paramsList);
            if (ds.Tables.Count > 0)
            {
                dtOlRevenue = ds.Tables[0];
                dtMemberProdinfo = ds.Tables[1];
                dtFreeze = ds.Tables[2];
                Sessions = ds.Tables[3];
                // The derived figures are set only when old revenue rows exist; otherwise they
                // keep their defaults of 0 and false.
                if (dtOlRevenue.Rows.Count > 0)
                {
                    //it will replace the old mepi's id 
                    MemberProductInfoId = Convert.ToInt32(dtOlRevenue.Rows[0]["MemberProductInfoId"]);
                    NoOfSessions = Convert.ToInt32(dtOlRevenue.Rows[0]["NoofSessions"]);
                    OldProductValidDays = Convert.ToInt32(dtOlRevenue.Rows[0]["ValidDays"]);
                    // IsSessionBased is still false here, so this yields 0; the count is taken
                    // again once IsSessionBased is set below.
                    TotalUsedSessions = GetUsedSession();
                    // Must run before any method that calls GetNoofFreezDay, since those read the
                    // FreezDate column produced here.
                    dtFreeze = GetFreezDate();
                    //newMepId & new Valid days
                    NewValidDays = GetNonRecognizedDay();
                    IsSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[0]["IsSessionBased"]);
                    TotalUsedSessions = GetUsedSession();
                    // These calls read UpgradeDate, IsSessionBased, NoOfSessions and
                    // TotalUsedSessions, so they must stay after those are set.
                    DefferedValue = GetDefferedValue("PerDayValue");
                    DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");
                    CurrentMonthRecognized = GetCurrentMonthRecognized("PerDayValue");
                    CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("DiscountPerDayValue");
                    CurrentRecognizedDays = GetCurrentRecognizedDays();
                    NonRecognizedDays = GetNonRecognizedDay();
                }
                if (dtMemberProdinfo.Rows.Count > 0)
                {
                    // Bill id of the first new product row, sent as p_UpgradeBillNo.
                    UpgradeToBillid = Convert.ToInt32(dtMemberProdinfo.Rows[0]["BillId"]);
                }
            }
        }

#endregion

        /// <summary>
        /// Handles one upgrade. Constructing the object loads the data and computes the figures,
        /// and InsertRevenue writes the new schedules. Proc_Delete_Update_Rev_Upgrade then receives
        /// the upgrade month, the old member product id, the days recognized in that month, both
        /// deferred values, the upgrade date, the upgrade type and the new bill id. All steps run
        /// on tran; committing or rolling back is left to the caller.
        /// </summary>
        public static void ProcessRev(DateTime upgradeDate, Int32 oldmepiId, Int32 newMepid, DateTime oldMepiActDate, bool isStandardUpgrade, Int32 userId, MySqlTransaction tran)
        {
            try
            {
                var objrev = new UpgradeRev(upgradeDate, oldmepiId, newMepid, oldMepiActDate, isStandardUpgrade, userId, tran);
                //recalcuate from "appropriate month" to "new members product expiry date"
                objrev.InsertRevenue();

                #region DEBIT RECORD INSERTION
                #region params details
                MySqlParameter[] paramsList = new MySqlParameter[8];
                paramsList[0] = new MySqlParameter("p_month", objrev.UpgradeDate.Month);
                paramsList[1] = new MySqlParameter("p_memberprodinfoid", objrev.MemberProductInfoId);
                paramsList[2] = new MySqlParameter("p_ActiveDays", objrev.CurrentRecognizedDays);
                paramsList[3] = new MySqlParameter("p_upgradedeffered", objrev.DefferedValue);
                paramsList[4] = new MySqlParameter("p_upgradeddeffereddiscount", objrev.DefferedDiscountValue);
                paramsList[5] = new MySqlParameter("p_upgradeDate", objrev.UpgradeDate.ToString("yyyy-MM-dd"));
                // isStandardUpgrade is passed as the text Standard or Adjust.
                paramsList[6] = new MySqlParameter("p_UpgradeType", isStandardUpgrade ? "Standard" : "Adjust");
                paramsList[7] = new MySqlParameter("p_UpgradeBillNo", objrev.UpgradeToBillid);
                #endregion
                Int32 recId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_Delete_Update_Rev_Upgrade", paramsList));

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    }

}
