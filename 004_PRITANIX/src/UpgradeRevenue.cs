/*
 * Moves the unrecognized revenue of an old member product onto the product it is upgraded to.
 * Unless an app setting turns it off, ProcessRev builds an instance inside the caller's
 * transaction. The constructor loads the old product's revenue rows, the new product rows, freeze
 * ranges and session usage. It then derives, in a fixed order, the remaining days or sessions, the
 * deferred amounts and the days already recognized in the upgrade month. InsertRevenue spreads the
 * deferred amount plus each new row's amount over that row's months as per-day or per-session
 * values, writes them, and records the upgrade against the old product.
 */
using System;
using System.Data;
using NORROFEN;
using MySql.Data.MySqlClient;

namespace PRITANIX
{
    /// <summary>
    /// An instance serves one upgrade: the constructor fills the fields and InsertRevenue reads
    /// them, and no method resets them.
    /// </summary>
    public class UpgradeRevenue
    {

        #region private property
        /// <summary>
        /// Caller's transaction, kept for InsertRevenue's writes so they commit or roll back with
        /// the caller's work.
        /// </summary>
        MySqlTransaction _tran;
        private bool IsStandardUpgrade { get; set; }
        private int _UserId { get; set; }
        private int MemberProductInfoId { get; set; }
        private int UpgradeToBillid { get; set; }
        private DateTime UpgradeDate { get; set; }
       /// <summary>
       /// Old product's revenue rows with Month, Year and ActiveDays columns. The constructor takes
       /// product-level values from the last row only.
       /// </summary>
       private DataTable dtOlRevenue;
        private DataTable dtMemberProdinfo { get; set; }
        public decimal DefferedValue { get; set; }
        private decimal DefferedDiscountValue { get; set; }
      

        private decimal CurrentMonthRecognized { get; set; }
        private decimal CurrentMonthDiscountRecognized { get; set; }
        private int CurrentRecognizedDays { get; set; }
        /// <summary>
        /// Remaining days for a day-based old product, or remaining sessions for a session-based
        /// one. DefferedValue multiplies this count by a per-unit value in both cases.
        /// </summary>
        private int NonRecognizedDays { get; set; }
        private bool IsSessionBased { get; set; }
        private int NoOfSessions { get; set; }
        private DataTable Sessions { get; set; }
        private int TotalUsedSessions { get; set; }
        /// <summary>
        /// Starts as the raw freeze ranges from the third returned table, then is replaced by
        /// GetFreezDate's one-row-per-day table.
        /// </summary>
        DataTable dtFreeze;
        private int OldProductValidDays { get; set; }
        /// <summary>
        /// Recognized days of the old product up to the upgrade date, with freeze days removed. A
        /// standard upgrade subtracts this from the new product's valid days.
        /// </summary>
        private int UpgradeFromTotalRecognizedDay { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public decimal PerDayValue { get; set; }
        public decimal DiscountPerDayValue { get; set; }
        public bool IsUpgradedMoreThanOneTime { get; set; }
        /// <summary>
        /// Sum of ActiveDays over memberships this new product was upgraded from earlier. A
        /// standard upgrade also subtracts this from the new valid days.
        /// </summary>
        public int UpgradeFromPrevousTotalUsedDays { get; set; }
        #endregion
        #region Private Method
        /// <summary>
        /// Expands each freeze range into one row per calendar day, both ends included, so
        /// GetNoofFreezDay can count matching days one by one. For example, a 3 Mar to 5 Mar freeze
        /// gives three rows. A date in overlapping ranges is kept once.
        /// </summary>
        private DataTable GetFreezDate()
        {
            DataTable dtOut = new DataTable();
            dtOut.Columns.Add("FreezDate", typeof(DateTime));
            DataView dv = new DataView();
            foreach (DataRow dr in dtFreeze.Rows)
            {

                // .Date drops the time, so the loop steps whole days and ends on the to-date
                // itself. A range whose to-date is before its from-date adds no rows.
                DateTime frezDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime endFreezDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;
                for (DateTime fZday = frezDate; fZday <= endFreezDate; fZday = fZday.AddDays(1).Date)
                {
                    dtOut.Rows.Add(fZday);
                }


            }

            dv = new DataView(dtOut);
            dtOut = dv.ToTable(true, new string[] { "FreezDate" });

            return dtOut;

        }

        /// <summary>
        /// Any valueType other than perdayvalue, in any case, takes the discount rate. Example:
        /// PerDayValue 10 and NonRecognizedDays 20 give 200.
        /// </summary>
        private decimal GetDefferedValue(string valueType)
        {

            decimal defferedValue = 0;
            if (valueType.ToLower() == "perdayvalue")
            {
                defferedValue = PerDayValue * NonRecognizedDays;
            }
            else
            {
                defferedValue = DiscountPerDayValue * NonRecognizedDays;
            }
            return defferedValue;

        }

        /// <summary>
        /// Same rate selection as GetDefferedValue, but multiplied by CurrentRecognizedDays instead
        /// of the remaining days.
        /// </summary>
        private decimal GetCurrentMonthRecognized(string valueType)
        {
            decimal currentMonthRecognized = 0;
            if (valueType.ToLower() == "perdayvalue")
            {
                currentMonthRecognized = PerDayValue * CurrentRecognizedDays;
            }
            else
            {
                currentMonthRecognized = DiscountPerDayValue * CurrentRecognizedDays;
            }
            return currentMonthRecognized;

        }

        /// <summary>
        /// Gives the days recognized in the upgrade month before the upgrade day. For a
        /// session-based product it is the ActiveDays of the old revenue row for that month and
        /// year, or 0 when no row matches. Otherwise, when the upgrade falls inside the active
        /// span, counting starts at activation if that is in the same month, else at the 1st. It
        /// stops the day before the upgrade and subtracts freeze days. Example: activation on the
        /// 10th and upgrade on the 15th give 5, or 4 if the 12th was frozen.
        /// </summary>
        private int GetCurrentRecognizedDays()
        {

            int activedays = 0;
            if (IsSessionBased)
            {
                DataView dv = new DataView(dtOlRevenue);
                // The filter needs Month and Year columns in the old revenue table. The values are
                // written unquoted, so they compare as numbers.
                dv.RowFilter = "Month=" + UpgradeDate.Month + " and Year=" + UpgradeDate.Year;

                DataTable sesDt = dv.ToTable();
                if (sesDt.Rows.Count > 0)
                {
                    activedays = Convert.ToInt32(sesDt.Rows[0]["ActiveDays"]);
                }
            }
            else
            {
                if (UpgradeDate >= ActivationDate && UpgradeDate <= ExpiryDate)
                {
                    if (UpgradeDate.Month == ActivationDate.Month && UpgradeDate.Year == ActivationDate.Year)
                    {
                        activedays = (UpgradeDate - ActivationDate).Days;
                        activedays = activedays - GetNoofFreezDay(ActivationDate, UpgradeDate.AddDays(-1).Date);
                    }
                    else
                    {

                        DateTime currentStMonth = new DateTime(UpgradeDate.Year, UpgradeDate.Month, 1).Date;

                        activedays = (UpgradeDate - currentStMonth).Days;
                        activedays = activedays - GetNoofFreezDay(currentStMonth, UpgradeDate.AddDays(-1).Date);

                    }
                }
            }
            return activedays;
        }

        /// <summary>
        /// Counts days from activation to the upgrade day, not counting the upgrade day. It
        /// subtracts freeze days from activation through the upgrade day itself, and gives 0 when
        /// the upgrade is outside the active span. It ignores IsSessionBased, which the constructor
        /// sets only after this call.
        /// </summary>
        private int GettotalRecognizedDays()
        {
            int totalRecognizedDays = 0;
            if (UpgradeDate >= ActivationDate && UpgradeDate <= ExpiryDate)
            {
                totalRecognizedDays = (UpgradeDate - ActivationDate).Days;
                totalRecognizedDays = totalRecognizedDays - GetNoofFreezDay(ActivationDate, UpgradeDate);
            }
            return totalRecognizedDays;
        }

        /// <summary>
        /// Gives what remains of the old product at the upgrade. Inside the active span, a
        /// session-based product returns its unused sessions. A day-based one returns the days from
        /// the upgrade day through expiry, both counted, less freeze days: upgrade on the 15th and
        /// expiry on the 24th give 10. Before activation, a day-based product returns the sum of
        /// ActiveDays over every old revenue row. After expiry the result is 0, which leaves
        /// DefferedValue at 0.
        /// </summary>
        private int GetNonRecognizedDay()
        {
            int nonRecognizedDays = 0;
            if (UpgradeDate >= ActivationDate && UpgradeDate <= ExpiryDate)
            {
                if (IsSessionBased)
                {
                    nonRecognizedDays = (NoOfSessions - TotalUsedSessions);
                }
                else
                {
                    nonRecognizedDays = (ExpiryDate - UpgradeDate).Days + 1;
                    nonRecognizedDays = nonRecognizedDays - GetNoofFreezDay(UpgradeDate, ExpiryDate);
                }
            }
            else if (UpgradeDate < ActivationDate)
            {
                if (IsSessionBased)
                {
                    nonRecognizedDays = (NoOfSessions - TotalUsedSessions);
                }
                else
                {
                    nonRecognizedDays = Convert.ToInt32(dtOlRevenue.Compute("Sum(ActiveDays)", ""));

                }
            }
            return nonRecognizedDays;
        }

        /// <summary>
        /// Does nothing, not even the update of the old product, unless there are new product rows
        /// and a positive deferred amount. Each new product row gets its own revenue table, written
        /// in one DAL call per row.
        /// </summary>
        private void InsertRevenue()
        {
            if (dtMemberProdinfo != null && dtMemberProdinfo.Rows.Count > 0 && DefferedValue > 0)
            {
                for (int memInfo = 0; memInfo < dtMemberProdinfo.Rows.Count; memInfo++)
                {


                    DataTable NewRevenu = RevenueCommon.GetRevenueRecognitionStructure();
                    decimal Mepi_ActualAmount = Convert.ToDecimal(dtMemberProdinfo.Rows[memInfo]["Mepi_ActualAmount"]);
                    decimal Mepi_DiscountAmount = Convert.ToDecimal(dtMemberProdinfo.Rows[memInfo]["Mepi_DiscountAmount"]);
                    DateTime Mepi_ActivationDate = Convert.ToDateTime(dtMemberProdinfo.Rows[memInfo]["Mepi_ActivationDate"]).Date;
                    int MepId = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["Mepi_MemberProductInfoId"]);
                    int NoofSession = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["Mepi_NoOfSession"]);
                    int ValidDays = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["Mepi_ProdValidDays"]);
                    bool IsSession = Convert.ToString(dtMemberProdinfo.Rows[memInfo]["mepi_column33"]).ToLower() == "sessions" ? true : false;
                    int productid = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["Mepi_ProductID"]);
                    int productType = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["Mepi_ProdType"]);
                    int tenantid = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["TenantId"]);
                    int memberId = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["MemberId"]);
                    int billNo = Convert.ToInt32(dtMemberProdinfo.Rows[memInfo]["BillNo"]);
                    UpgradeToBillid = billNo;
                    decimal perdayvalueNewPrd = 0;
                    decimal perDiscountdayvalueNewPrd = 0;

                    // A standard upgrade shortens the new product by the days already used.
                    // Example: 365 valid days, 40 recognized and 20 from earlier upgrades give
                    // 305. The reduced value also fills the ValidDays column below.
                    ValidDays = IsStandardUpgrade ? ValidDays - (UpgradeFromTotalRecognizedDay + UpgradeFromPrevousTotalUsedDays) : ValidDays;

                    // Both outer branches divide the same way: the divisor depends only on whether
                    // the new row is session based. Example: deferred 250 plus actual 2800 over
                    // 305 valid days gives 10 a day. A zero divisor throws DivideByZeroException,
                    // which ends the upgrade with an exception.
                    if (IsSessionBased)
                    {
                        if (IsSession)
                        {
                            perdayvalueNewPrd = (DefferedValue + Mepi_ActualAmount) / Convert.ToDecimal(NoofSession);
                            perDiscountdayvalueNewPrd = (DefferedDiscountValue + Mepi_DiscountAmount) / Convert.ToDecimal(NoofSession);
                        }
                        else
                        {
                            perdayvalueNewPrd = (DefferedValue + Mepi_ActualAmount) / Convert.ToDecimal(ValidDays);
                            perDiscountdayvalueNewPrd = (DefferedDiscountValue + Mepi_DiscountAmount) / Convert.ToDecimal(ValidDays);
                        }
                    }
                    else
                    {
                        if (IsSession)
                        {
                            perdayvalueNewPrd = (DefferedValue + Mepi_ActualAmount) / Convert.ToDecimal(NoofSession);
                            perDiscountdayvalueNewPrd = (DefferedDiscountValue + Mepi_DiscountAmount) / Convert.ToDecimal(NoofSession);
                        }
                        else
                        {
                            perdayvalueNewPrd = (DefferedValue + Mepi_ActualAmount) / Convert.ToDecimal(ValidDays);
                            perDiscountdayvalueNewPrd = (DefferedDiscountValue + Mepi_DiscountAmount) / Convert.ToDecimal(ValidDays);
                        }
                    }


                    // A standard upgrade starts the new revenue at the later of the upgrade day
                    // and the old activation. An adjust upgrade keeps the new row's own activation
                    // date. The end is the new row's expiry in both cases.
                    DateTime actDate = IsStandardUpgrade ? (UpgradeDate.Date <= ActivationDate.Date ? ActivationDate.Date : UpgradeDate.Date) : Mepi_ActivationDate;
                    DateTime expDate = Convert.ToDateTime(dtMemberProdinfo.Rows[memInfo]["Mepi_ExpiryDate"]).Date;
                    var monthList = RevenueCommon.GetMonthYear(actDate, expDate);
                    foreach (string[] item in monthList)
                    {
                        // Each item from GetMonthYear is read with the month at index 0 and the
                        // year at index 1, both as text.
                        int year = Convert.ToInt32(item[1]);
                        int month = Convert.ToInt32(item[0]);
                        // activeDays is the active days in this month. The first month counts from
                        // actDate and the last month up to expDate. For example, 10 Mar to 15 May
                        // gives Mar 22, Apr 30 and May 15. When start and end fall in the same
                        // month, the span is inclusive.
                        int daysInMonth = DateTime.DaysInMonth(year, Convert.ToInt32(item[0]));
                        int activeDays = daysInMonth;
                        if (year == actDate.Date.Year && month == actDate.Month)
                        {
                            if (actDate.Month == expDate.Month && actDate.Year == expDate.Year)
                            {
                                activeDays = (expDate.Date - actDate.Date).Days + 1;
                            }
                            else
                            {
                                activeDays = daysInMonth - actDate.Day + 1;
                            }

                        }
                        else if (year == expDate.Date.Year && month == expDate.Month)
                        {
                            activeDays = expDate.Day;
                        }

                        if (IsSession == true)
                        {
                            activeDays = 0; // session based products have no active days
                        }

                        // Values are positional, so their order must match the columns of
                        // GetRevenueRecognitionStructure. activeDays and both per-unit values are
                        // each written twice. The last two fields flag a session product and carry
                        // its session count, or 0 otherwise.
                        NewRevenu.Rows.Add(MepId, month, year, daysInMonth, ValidDays/* existing revenue Valid days*/, activeDays, activeDays, actDate.ToString("yyyy-MM-dd"), expDate.ToString("yyyy-MM-dd"), productid, productType, perdayvalueNewPrd, perDiscountdayvalueNewPrd, perdayvalueNewPrd, perDiscountdayvalueNewPrd, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"), _UserId, 0, tenantid, memberId, billNo, IsSession == true ? 1 : 0, IsSession == true ? NoofSession : 0);
                    }
                    // Marks the rows unchanged before the table is serialized as a JSON array of
                    // row objects and sent as p_RevRecog.
                    NewRevenu.AcceptChanges();

                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(NewRevenu);
                    MySqlParameter[] par ={
                new MySqlParameter("p_RevRecog",json)
                };
                    int insRes = RevenueDAL.InsertRevenue(par, _tran);
                    if (IsStandardUpgrade)
                    {
                        RevenueCommon.GetMemberProductinfoRevisedAmountStructrue();
                    }
                }
                // Runs once after the loop. UpgradeToBillid holds the BillNo of the last new
                // product row, and p_ActiveDays carries only the days recognized in the upgrade
                // month.
                MySqlParameter[] pars ={
                        new MySqlParameter("p_month",UpgradeDate.Month),
                        new MySqlParameter("p_memberprodinfoid",MemberProductInfoId),
                        new MySqlParameter("p_ActiveDays",CurrentRecognizedDays),
                        new MySqlParameter("p_upgradedeffered",DefferedValue),
                        new MySqlParameter("p_upgradeddeffereddiscount",DefferedDiscountValue),
                        new MySqlParameter("p_upgradeDate",UpgradeDate.ToString("yyyy-MM-dd")),
                        new MySqlParameter("p_UpgradeType",IsStandardUpgrade?"Standard":"Adjust"),
                        new MySqlParameter("p_UpgradeBillNo",UpgradeToBillid)
                };
                int updateRevenueRes = RevenueDAL.UpdateDeleteUpgradeRevenue(pars, _tran);
            }
        }
        #endregion

        /// <summary>
        /// Counts freeze days from startDate through endDate, both ends included. It reads the
        /// FreezDate column, which exists only after the constructor swaps in GetFreezDate's table.
        /// That table lists each day once, so overlapping ranges are not counted twice.
        /// </summary>
        private int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {

            int NoofDays = 0;
            if (dtFreeze.Rows.Count > 0)
            {
                for (int frz = 0; frz < dtFreeze.Rows.Count; frz++)
                {
                    DateTime fD = Convert.ToDateTime(dtFreeze.Rows[frz]["FreezDate"]).Date;
                    if (fD >= startDate.Date && fD <= endDate.Date)
                    {
                        NoofDays = NoofDays + 1;
                    }
                }
            }
            return NoofDays;
        }


        /// <summary>
        /// Sums TotalUsed over all session rows. It gives 0 for a day-based product or when there
        /// are no rows, and needs IsSessionBased to be set first.
        /// </summary>
        public int GetUsedSession()
        {
            int sessionUsed = 0;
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
        /// Sums TotalUsed only for rows matching the given member product id, month and year.
        /// Unlike the overload above, it does not check IsSessionBased.
        /// </summary>
        public int GetUsedSession(int memberprodinfoid,int month,int year)
        {
            int sessionUsed = 0;

            if (Sessions.Rows.Count > 0)
            {
                for (int us = 0; us <Sessions.Rows.Count; us++)
                {
                    int Usedmonth = Convert.ToInt32(Sessions.Rows[us]["Month"]);
                    int Usedyear = Convert.ToInt32(Sessions.Rows[us]["Year"]);
                    int Usedmepid = Convert.ToInt32(Sessions.Rows[us]["memberproductinfoid"]);
                    if (Usedmonth == month && year == Usedyear && memberprodinfoid == Usedmepid)
                    {
                        sessionUsed = sessionUsed+Convert.ToInt32(Sessions.Rows[us]["TotalUsed"]);
                    }
                }
            }

            return sessionUsed;

        }

        /// <summary>
        /// The earlier-upgrade sum is set even when no upgrade data is found. The other fields are
        /// set only when the first returned table has rows. Otherwise they keep their defaults, and
        /// InsertRevenue then writes nothing.
        /// </summary>
        public UpgradeRevenue(DateTime upgradeDate,int oldmepiId, int newMepid, DateTime oldMepiActDate, bool isStandardUpgrade, int userId, MySqlTransaction tran)
        {
            MySqlParameter[] frompar ={
                new MySqlParameter("p_oldmepiid",oldmepiId),
                new MySqlParameter("p_newmepiid",newMepid)
            };

            DataSet frmDs = RevenueDAL.GetUpgradeFromAndToDetails(frompar, tran);
            MySqlParameter[] upFrompar ={
                new MySqlParameter("p_newmepiid",newMepid)
            };
            DataTable dupFrmDt = RevenueDAL.GetPreviousUpgradedFromMemberships(upFrompar, tran);
            if (dupFrmDt != null && dupFrmDt.Rows.Count > 0)
            {
                IsUpgradedMoreThanOneTime = true;
                UpgradeFromPrevousTotalUsedDays = Convert.ToInt32(dupFrmDt.Compute("Sum(ActiveDays)",""));
            }
            if (frmDs != null && frmDs.Tables.Count > 0)
            {
                if (frmDs.Tables[0] != null && frmDs.Tables[0].Rows.Count > 0)
                {
                    UpgradeDate = upgradeDate.Date;
                    MemberProductInfoId = oldmepiId;
                    _tran = tran;
                    _UserId = userId;
                    IsStandardUpgrade = isStandardUpgrade;
                    dtOlRevenue = frmDs.Tables[0];
                    dtMemberProdinfo = frmDs.Tables[1];
                    dtFreeze = frmDs.Tables[2];
                    Sessions = frmDs.Tables[3];
                    // Product-level values come only from the last old revenue row.
                    NoOfSessions = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                    OldProductValidDays = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ValidDays"]);
                    ActivationDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ActivationDate"]).Date;
                    ExpiryDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ExpiryDate"]).Date;
                    PerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["PerDayValue"]);
                    DiscountPerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["DiscountPerDayValue"]);
                    // Order matters from here. The freeze table is expanded before any freeze-day
                    // count, and IsSessionBased is set before the used sessions. Used sessions
                    // come before the remaining units, remaining units before the deferred values,
                    // and recognized days before the current-month values.
                    dtFreeze = GetFreezDate();
                    UpgradeFromTotalRecognizedDay =GettotalRecognizedDays();
                    IsSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                    TotalUsedSessions = GetUsedSession();
                    NonRecognizedDays = GetNonRecognizedDay();
                    DefferedValue = GetDefferedValue("perdayvalue");
                    DefferedDiscountValue = GetDefferedValue("discountperdayvalue");
                    CurrentRecognizedDays = GetCurrentRecognizedDays();
                    CurrentMonthRecognized = GetCurrentMonthRecognized("perdayvalue");
                    CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("discountperdayvalue");
                }
            }
        }

        public static void ProcessRev(DateTime upgradeDate,int oldmepiId, int newMepid, DateTime oldMepiActDate, bool isStandardUpgrade, int userId, MySqlTransaction tran)
        {
            // An app setting of exactly 1 skips the whole move; any other value or a missing key
            // lets it run.
            if (System.Configuration.ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1")
            {
                return;
            }

            try
                
            {
                // The constructor derives the figures and InsertRevenue writes them. An exception
                // from either reaches the caller, who can roll back the shared transaction.
                UpgradeRevenue oUpgradeRevenue = new UpgradeRevenue(upgradeDate, oldmepiId, newMepid, oldMepiActDate, isStandardUpgrade,userId, tran);
                
                oUpgradeRevenue.InsertRevenue();
            }
            catch (Exception ex)
            {
                throw ex;
            }           
        }


        public static void ProductToPackageProcessRev(DateTime upgradeDate, int oldmepiId, int newMepid, DateTime oldMepiActDate, bool isStandardUpgrade, int userId, MySqlTransaction tran)
        {
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
