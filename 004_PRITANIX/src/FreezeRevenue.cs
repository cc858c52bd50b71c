/*
 * Rebuilds a membership's open revenue-recognition rows after a freeze is added, changed or
 * cancelled, all inside the caller's MySQL transaction. ProcessRev returns at once when the
 * disable_revenue_fusion setting is "1". Otherwise it builds an instance whose private constructor
 * loads revenue, membership, freeze and session tables through RevenueDAL.GetMembershipAndRevenue,
 * and sets Tran only when that load succeeds, so Tran tells ProcessRev the state is ready.
 * ProcessRev then deletes the unclosed revenue, inserts freshly computed monthly rows and, for a
 * new or cancelled freeze, records the freeze charge's recognized date. Each month counts calendar
 * days less frozen days, or used sessions for session-based products, from the first open revenue
 * month up to the new expiry date.
 */
using NORROFEN;
using MySql.Data.MySqlClient;
using System;
using System.Configuration;
using System.Data;

namespace PRITANIX
{
    public class FreezeRevenue
    {
        /// <summary>
        /// The order matters: the delete runs before the insert so the open months are cleared
        /// before they are written again, and the recognized-date update runs last. All three calls
        /// share tran, so an exception from any of them reaches the caller, who decides whether to
        /// commit or roll back.
        /// </summary>
        public static void ProcessRev(DateTime freezStart,DateTime freezEnd,DateTime newExpiryDate,bool isNewFreez,bool isFreezCancel,DateTime freezChargeRecognizedDate,int freezCharegeBillid,int memberProductInfoId, int userID, MySqlTransaction tran)
        {
            // Only the value "1" turns the recalculation off; any other value, or a missing key,
            // lets it run.
            if (ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1")
                return;

            try
            {
                var obj = new FreezeRevenue(tran, memberProductInfoId, userID, isNewFreez, isFreezCancel, freezCharegeBillid, freezChargeRecognizedDate, newExpiryDate);
                // Tran stays null when the constructor found no revenue rows or no membership
                // rows, so such a membership is skipped without any database write.
                if (obj.Tran != null)
                {
                    obj.DeleteOpenRevenue();
                    obj.InsertRevenue();

                    obj.UpdateFreezeChargeRecognizedDate();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region properties
        private int MemberProductInfoId { get; set; }
        private int ValidDays { get; set; }
        private int ProductId { get; set; }
        private int ProductType { get; set; }
        private int NoofSessions { get; set; }
        public int UserId { get; set; }
        private DateTime ActivationDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        private decimal PerDayValue { get; set; }
        private decimal DiscountPerDayValue { get; set; }
        private bool IsSessionBased { get; set; }
        private int TenantId { get; set; }
        private int MemberId { get; set; }
        private int BillNo { get; set; }
        /// <summary>
        /// Holds the raw freeze ranges only until the constructor replaces it with one row per
        /// frozen date; GetNoofFreezDay reads the expanded form.
        /// </summary>
        private DataTable dtFreeze { get; set; }
        /// <summary>
        /// Existing revenue rows: the last row supplies the membership fields, and the first open
        /// row sets RevenueStartDate.
        /// </summary>
        private DataTable dtOlRevenue { get; set; }
        private DateTime RevenueStartDate { get; set; }
        /// <summary>
        /// Session usage rows with Month, Year, memberproductinfoid and TotalUsed, summed per month
        /// by GetUsedSession.
        /// </summary>
        private DataTable Sessions { get; set; }
        public MySqlTransaction Tran { get; set; }
        private bool IsNewFreeze { get; set; }
        private bool IsFreezeCancel { get; set; }
        private int FreezeChargeBillId { get; set; }
        private DateTime FreezeChargeRecognizedDate { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// The same id is passed as both old and new membership id. Tables 0 to 3 are read as
        /// revenue, membership, freeze ranges and session usage. Fields are filled only when tables
        /// 0 and 1 both have rows; otherwise every property keeps its default and Tran stays null.
        /// </summary>
        private FreezeRevenue(MySqlTransaction tran, int memberProducInfoId, int userId,bool isNewFreez,bool isFreezCancel,int freezeChargeBillId,DateTime freezeChargeRecognizedDate,DateTime newExpiryDate)
        {
            MySqlParameter[] paramColl =
            {
                new MySqlParameter("p_oldmepiid",memberProducInfoId),
                new MySqlParameter("p_newmepiid",memberProducInfoId)
            };
            var ds = RevenueDAL.GetMembershipAndRevenue(paramColl, tran);
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                {
                    if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                    {
                        this.dtOlRevenue = ds.Tables[0];
                        this.dtFreeze = ds.Tables[2];
                        this.Sessions = ds.Tables[3];
                        // dtFreeze first holds the raw ranges so that GetFreezDate can read them,
                        // and is then overwritten with the expanded dates.
                        this.dtFreeze = GetFreezDate();
                        this.UserId = userId;
                        this.Tran = tran;
                        this.IsNewFreeze = isNewFreez;
                        this.IsFreezeCancel = isFreezCancel;
                        this.FreezeChargeBillId = freezeChargeBillId;
                        this.FreezeChargeRecognizedDate = freezeChargeRecognizedDate;
                       
                        
                        // Every membership field is read from the last revenue row, and
                        // MemberProductInfoId comes from that row rather than from the parameter.
                        this.MemberProductInfoId = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["MemberProductInfoId"]);
                        this.ActivationDate = Convert.ToDateTime(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count-1]["ActivationDate"]).Date;
                        // The expiry date comes from the caller instead of the stored row, so the
                        // rebuilt months run up to the date set by the freeze change.
                        this.ExpiryDate = newExpiryDate;
                        this.ValidDays = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["ValidDays"]);
                        this.ProductId = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["ProductID"]);
                        this.ProductType = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["ProductType"]);
                        this.NoofSessions = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                        this.IsSessionBased = Convert.ToBoolean(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                        this.PerDayValue = Convert.ToDecimal(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["PerDayValue"]);
                        this.DiscountPerDayValue = Convert.ToDecimal(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["DiscountPerDayValue"]);
                        this.TenantId = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["TenantId"]);
                        this.MemberId = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["MemberId"]);
                        this.BillNo = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["BillNo"]);
                        // Must run after dtOlRevenue is assigned, because it filters that table.
                        this.RevenueStartDate = GetRevenueStartDate();
                    }
                }
            }
        }

       

        /// <summary>
        /// Counts expanded freeze dates inside the inclusive range, comparing dates only.
        /// Duplicates were already removed, so freezes over the 10th–12th and the 11th–14th,
        /// checked against the 1st–13th, give 4.
        /// </summary>
        public int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int noofDays = 0;
            if (this.dtFreeze != null && this.dtFreeze.Rows.Count > 0)
            {
                for (int i = 0; i < this.dtFreeze.Rows.Count; i++)
                {
                    var freezDate = Convert.ToDateTime(this.dtFreeze.Rows[i]["FreezDate"]).Date;
                    if (freezDate >= startDate.Date && freezDate <= endDate.Date)
                    {
                        noofDays++;
                    }
                }
            }
            return noofDays;
        }

        /// <summary>
        /// Adds up TotalUsed over every row that matches the month, year and membership id; several
        /// matching rows are summed, and no match gives 0.
        /// </summary>
        public int GetUsedSession(int memberprodinfoid,int month,int year)
        {
            int usedSession = 0;
            if (this.Sessions != null && this.Sessions.Rows.Count > 0)
            {
                for (int i = 0; i < this.Sessions.Rows.Count; i++)
                {
                    var m = Convert.ToInt32(this.Sessions.Rows[i]["Month"]);
                    var y = Convert.ToInt32(this.Sessions.Rows[i]["Year"]);
                    var mpinfoId = Convert.ToInt32(this.Sessions.Rows[i]["memberproductinfoid"]);
                    if (m == month && year == y && memberprodinfoid == mpinfoId)
                    {
                        usedSession = usedSession + Convert.ToInt32(this.Sessions.Rows[i]["TotalUsed"]);
                    }
                }
            }
            return usedSession;
        }

        /// <summary>
        /// Expands each freeze range into one row per day, including both ends. For example, the
        /// 10th to the 12th gives three rows. A date in overlapping ranges is returned once.
        /// </summary>
        DataTable GetFreezDate()
        {
            DataTable dtFreezdate = new DataTable();
            dtFreezdate.Columns.Add("FreezDate", typeof(DateTime));
            // With no freeze rows the result is an empty table that still has the FreezDate
            // column, so later freeze counts return 0.
            if (this.dtFreeze != null && this.dtFreeze.Rows.Count > 0)
            {
                DataView dv = new DataView();
                foreach (DataRow dr in this.dtFreeze.Rows)
                {
                    var freezeStartDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                    var freezeEndtDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;
                    // A range whose end date is before its start date adds no rows.
                    for (DateTime date = freezeStartDate; date <= freezeEndtDate; date = date.AddDays(1).Date)
                    {
                        dtFreezdate.Rows.Add(date);
                    }
                }
                dv = new DataView(dtFreezdate);
                 dtFreezdate = dv.ToTable(true, "FreezDate");
            }
            return dtFreezdate;
        }

        /// <summary>
        /// Builds the 1st of the month from the Year and Month of the first row with
        /// IsRevenueClosed=0, in the table's own order. When no row is open it falls back to
        /// DateTime.Now, time included.
        /// </summary>
        DateTime GetRevenueStartDate()
        {
            var startdate = DateTime.Now;
            if (this.dtOlRevenue != null && this.dtOlRevenue.Rows.Count > 0)
            {
                var dv = new DataView(this.dtOlRevenue);
                dv.RowFilter = "IsRevenueClosed=0";
                var dt = dv.ToTable();
                if (dt != null && dt.Rows.Count > 0)
                {
                    startdate = new DateTime(Convert.ToInt32(dt.Rows[0]["Year"]), Convert.ToInt32(dt.Rows[0]["Month"]), 1);
                }
            }
            return startdate;
        }
        /// <summary>
        /// Calls RevenueDAL.DeleteUnclosedRevenue for this membership inside the shared
        /// transaction; ProcessRev runs it before InsertRevenue.
        /// </summary>
        public void DeleteOpenRevenue()
        {
            MySqlParameter[] paramColl =
           {
                new MySqlParameter("p_memberprodinfoid",
                                      this.MemberProductInfoId)};
            var res = RevenueDAL.DeleteUnclosedRevenue(paramColl, this.Tran);
        }
        
        /// <summary>
        /// Writes only for a new or cancelled freeze; when both flags are false nothing is sent.
        /// The recognized date goes both as a yyyy-MM-dd string and split into month and year.
        /// </summary>
        public void UpdateFreezeChargeRecognizedDate()
        {
            if (IsNewFreeze || IsFreezeCancel)
            {
                MySqlParameter[] paramColl =
                {
                    new MySqlParameter("p_freezchargebillid",this.FreezeChargeBillId),
                    new MySqlParameter("p_freezchargerecognizeddate",this.FreezeChargeRecognizedDate.ToString("yyyy-MM-dd")),
                    new MySqlParameter("p_freezchargemonth",this.FreezeChargeRecognizedDate.Month),
                    new MySqlParameter("p_freezchargeyear",this.FreezeChargeRecognizedDate.Year),
                    new MySqlParameter("p_updatedby",this.UserId)
                };
                var res = RevenueDAL.UpdateFreezeChargeRecognizedDate(paramColl, this.Tran);
            }
        }
        /// <summary>
        /// Adds one row per month/year pair that RevenueCommon.GetMonthYear returns between
        /// RevenueStartDate and ExpiryDate, then sends the whole table as one JSON parameter. It is
        /// skipped when MemberProductInfoId is 0, which is the case when the constructor loaded
        /// nothing.
        /// </summary>
        public void InsertRevenue()
        {
            if (this.MemberProductInfoId > 0)
            {
                var json = RevenueCommon.GetRevenueRecognitionStructure();

                // now holds the new expiry date, not the current time; the month it falls in is
                // the last, partial month.
                DateTime now = ExpiryDate;

                var lstMonths = RevenueCommon.GetMonthYear(this.RevenueStartDate, now);

                foreach (var item in lstMonths)
                {
                    // Each item is a string array with the month first and the year second.
                    string[] dateSplit = ((string[])item);
                    Int32 year = Convert.ToInt32(dateSplit[1]);
                    Int32 month = Convert.ToInt32(dateSplit[0]);
                    int freezdays = 0;
                    int noofdays = DateTime.DaysInMonth(year, month);
                    // activedays starts as the full month length, and the branch below cuts it
                    // down.
                    var activedays = noofdays;

                    // In the activation month, counting starts on the activation day, and it also
                    // stops at expiry if expiry falls in the same month. For example, activation
                    // on the 10th, expiry on the 25th and 3 frozen days in between give 25 - 10 +
                    // 1 - 3 = 13.
                    if (year == this.ActivationDate.Year && month == this.ActivationDate.Month)
                    {
                        if (this.ActivationDate.Month == now.Month && this.ActivationDate.Year == now.Year)
                        {
                            activedays = (now.Date - this.ActivationDate.Date).Days + 1;
                            freezdays = GetNoofFreezDay(this.ActivationDate.Date, now.Date);
                            activedays = activedays - freezdays;
                        }
                        else
                        {
                            var enddate = new DateTime(year, month, noofdays).Date;
                            activedays = (enddate - this.ActivationDate.Date).Days + 1;
                            freezdays = GetNoofFreezDay(this.ActivationDate.Date, enddate);
                            activedays = activedays - freezdays;
                        }
                    }
                    else if (year == now.Date.Year && month == now.Month)
                    {
                        var enddate = now.Date;
                        var startdate = new DateTime(year, month, 1).Date;
                        activedays = (enddate - startdate).Days + 1;
                        freezdays = GetNoofFreezDay(startdate, now.Date);
                        activedays = activedays - freezdays;
                    }
                    else
                    {
                        // Any other month counts every day less its frozen days, for example 30 -
                        // 4 = 26.
                        var startdate = new DateTime(year, month, 1).Date;
                        var enddate = new DateTime(year, month, activedays).Date;
                        freezdays = GetNoofFreezDay(startdate, enddate);
                        activedays = activedays - freezdays;
                    }
                    // For session-based products the day count is replaced by that month's used
                    // sessions, while freezdays from the day logic still sets the freeze flag.
                    if(this.IsSessionBased)
                    {
                        activedays = GetUsedSession(this.MemberProductInfoId, month, year);
                    }
                    

                    // Values go in the column order of the structure table: activedays fills both
                    // day columns, and the per-day values fill both the normal and the incremental
                    // columns.
                    json.Rows.Add(this.MemberProductInfoId, //memberproductinfoid
                                    month,  //m
                                    year,   //y
                                    noofdays,   //halfmonthdays
                                    this.ValidDays, //validdays
                                    activedays, //activedays,
                                    activedays,  //diffrerredDays
                                    this.ActivationDate.ToString("yyyy-MM-dd"),   //activationdate
                                    now.ToString("yyyy-MM-dd"),       //expirydate
                                    this.ProductId,   //productid
                                    this.ProductType, //producttype
                                    this.PerDayValue, //perdayvalue
                                    this.DiscountPerDayValue, //discountperdayvalue
                                    this.PerDayValue,     //increamentalperdayvalue
                                    this.DiscountPerDayValue,    //increamentaldiscountperday                                
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),     //revenuerecognisedDate
                                    this.UserId,  //userid
                                    ((freezdays > 0) ? 1 : 0),      //IsFreezDays
                                    this.TenantId, //tenantid
                                    this.MemberId, //member
                                    this.BillNo, //bill
                                    (IsSessionBased)?1:0,
                                    (IsSessionBased)?NoofSessions:0
                    );
                    // Marks the added row unchanged; the row stays in the table and is serialized
                    // with the others below.
                    json.AcceptChanges();
                }


                // Newtonsoft writes a DataTable as a JSON array of row objects keyed by column
                // name.
                var revRecog = Newtonsoft.Json.JsonConvert.SerializeObject(json);

                MySqlParameter[] paramColl =
                {
                                    new MySqlParameter("p_RevRecog",
                                      revRecog)
                                };

                var res = RevenueDAL.InsertRevenue(paramColl, this.Tran);

            }
        }
        #endregion
    }
}
