/*
 * Moves the revenue not yet recognized on a membership that is being transferred onto the
 * receiving membership or memberships, using data sets read through RevenueDAL. A private
 * constructor loads or receives four tables: the source's revenue rows, the target membership
 * rows, freeze ranges and session usage. It takes the source's dates and per-day values from the
 * last revenue row and derives, in a fixed order, the freeze days, used sessions, deferred days
 * and values, and the days recognized in the transfer month. InsertRevenue then spreads the
 * deferred value over each target's active period month by month, sends each schedule as JSON and
 * posts one update for the source, all within the caller's MySQL transaction. The two ProcessRev
 * overloads are the entry points: one for a single transfer, one for each listed pair of source
 * and target memberships.
 */
using NORROFEN;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace PRITANIX
{
    public class TransferRevenue
    {
        /// <summary>
        /// Caller's transaction; every write in InsertRevenue and UpdateMemberProductinfo runs on
        /// it, while the first constructor reads its data on a separate connection.
        /// </summary>
        MySql.Data.MySqlClient.MySqlTransaction _tran;
        private int _UserId { get; set; }

        /// <summary>
        /// Revenue rows of the source membership. The last row supplies its membership id,
        /// sessions, dates, per-day values and session flag, and session-based month lookups filter
        /// this table by Month and Year.
        /// </summary>
        private DataTable dtOlRevenue;
        private int MemberProductInfoId { get; set; }
        private int TransferToBillid { get; set; }
        DateTime TransferDate { get; set; }
        /// <summary>
        /// Target membership rows; InsertRevenue builds and inserts one schedule for each row.
        /// </summary>
        private DataTable dtMemberProdinfo { get; set; }
        // union total
        private decimal DefferedValue { get; set; }
        //discounted value
        private decimal DefferedDiscountValue { get; set; }
        //current month value
        private decimal CurrentMonthRecognized { get; set; }
        //current month discounted value
        private decimal CurrentMonthDiscountRecognized { get; set; }
        private int CurrentRecognizedDays { get; set; }
        private DataTable Sessions { get; set; }
        /// <summary>
        /// Days still to recognize for time-based memberships, or remaining sessions for
        /// session-based ones.
        /// </summary>
        private int NonRecognizedDays { get; set; }
        private int TotalUsedSessions { get; set; }
        private bool IsSessionBased { get; set; }
        private int NoOfSessions { get; set; }
        /// <summary>
        /// Holds freeze ranges with prfr_FreezFromDate and prfr_FreezToDate at first, then is
        /// replaced by GetFreezDate with one FreezDate row per frozen day; GetNoofFreezDay reads
        /// only the second shape.
        /// </summary>
        private DataTable dtFreeze;
        private int NewValidDays { get; set; }
        private DateTime ActivationDate { get; set; }
        private DateTime ExpiryDate { get; set; }
        /// <summary>
        /// Rates of the source taken from its last revenue row; for session-based memberships they
        /// are multiplied by remaining sessions, so in effect they act per session.
        /// </summary>
        private decimal PerDayValue { get; set; }
        private decimal DiscountPerDayValue { get; set; }
        private int TransferFrom { get; set; }
        private int TransferTo { get; set; }
        private DataTable dtMepieRevisedAmount { get; set; }
        /// <summary>
        /// Counts frozen days in the inclusive range from startDate to endDate, comparing dates
        /// only. With freezes on the 10th and 12th, a range from the 10th to the 11th gives 1.
        /// </summary>
        private int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int noOfFreezdays = 0;
            if (dtFreeze.Rows.Count > 0)
            {
                for (int i = 0; i < dtFreeze.Rows.Count; i++)
                {
                    var freezday = Convert.ToDateTime(dtFreeze.Rows[i]["FreezDate"]).Date;
                    if (freezday >= startDate.Date && freezday <= endDate.Date)
                    {
                        noOfFreezdays++;
                    }
                }
            }
            return noOfFreezdays;
        }

        /// <summary>
        /// Expands each freeze range into its days, with start and end included. It always returns
        /// a table with a FreezDate column, empty when there are no freezes, so later counts give 0
        /// instead of reading a null table.
        /// </summary>
        private DataTable GetFreezDate()
        {
            DataTable dtFreezday = new DataTable();
            dtFreezday.Columns.Add("FreezDate", typeof(DateTime));
            if (dtFreeze != null && dtFreeze.Rows.Count > 0)
            {
                DataView dv = new DataView();
                foreach (DataRow item in dtFreeze.Rows)
                {
                    var start = Convert.ToDateTime(item["prfr_FreezFromDate"]).Date;
                    var end = Convert.ToDateTime(item["prfr_FreezToDate"]).Date;
                    for (var date = start; date <= end; date = date.AddDays(1).Date)
                    {
                        dtFreezday.Rows.Add(date);
                    }
                }

               dv = new DataView(dtFreezday);
               dtFreezday = dv.ToTable(true, "FreezDate");
            }
            return dtFreezday;
        }

        /// <summary>
        /// Deferred amount is the remaining days or sessions times a rate. Any valueType other than
        /// perdayvalue, case ignored, picks the discounted rate; PerDayValue 12.5 with 20
        /// non-recognized days gives 250.
        /// </summary>
        private Decimal GetDefferedValue(string valueType)
        {
            decimal result = 0;
            if (valueType.ToLower() == "perdayvalue")
            {
                result = PerDayValue * NonRecognizedDays;
            }
            else
            {
                result = DiscountPerDayValue * NonRecognizedDays;
            }
            return result;
        }

        /// <summary>
        /// Same choice of rate as GetDefferedValue, applied to the days recognized in the transfer
        /// month; 10 per day for 15 days gives 150.
        /// </summary>
        private Decimal GetCurrentMonthRecognized(string valueType)
        {
            decimal result = 0;
            if (valueType.ToLower() == "perdayvalue")
            {
                result = PerDayValue * CurrentRecognizedDays;
            }
            else
            {
                result = DiscountPerDayValue * CurrentRecognizedDays;
            }
            return result;
        }

        private int GetCurrentRecognizedDays()
        {
            int result = 0;
            if (IsSessionBased)
            {
                // Session-based memberships take the ActiveDays stored on the revenue row for the
                // transfer's month and year, the first match if there are several, and 0 when no
                // row matches.
                DataView dv = new DataView(dtOlRevenue);
                dv.RowFilter = "Month=" + TransferDate.Month + " and Year=" + TransferDate.Year + "";
                DataTable dt = dv.ToTable();
                if (dt.Rows.Count > 0)
                {
                    result = Convert.ToInt32(dt.Rows[0]["ActiveDays"]);
                }
            }
            else
            {
                // Time-based: a transfer date outside the activation-to-expiry range leaves the
                // result at 0.
                if (TransferDate.Date >= ActivationDate && TransferDate.Date <= ExpiryDate)
                {
                    if (TransferDate.Month == ActivationDate.Month && TransferDate.Year == ActivationDate.Year)
                    {
                        // In the activation month counting starts at activation: activation on the
                        // 10th and transfer on the 15th give 6 days, less the freeze days in that
                        // span.
                        result = (TransferDate - ActivationDate).Days + 1;
                        result = result- GetNoofFreezDay(ActivationDate, TransferDate);
                    }
                    else
                    {
                        // In any later month counting starts on the 1st, so a transfer on the 15th
                        // gives 15 days less the freeze days from the 1st to the 15th.
                        var dt = new DateTime(TransferDate.Year, TransferDate.Month, 1).Date;
                        result = (TransferDate - dt).Days + 1;
                        result = result - GetNoofFreezDay(dt, TransferDate);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Days or sessions still to be recognized, which become the deferred amount; a transfer
        /// after expiry gives 0.
        /// </summary>
        private int GetNonRecognizedDay()
        {
            int result = 0;
            //Check transfer date is between mepe as per session validation date range
            if (TransferDate >= ActivationDate && TransferDate <= ExpiryDate)
            {
                if (IsSessionBased)
                {
                    // Remaining sessions; this depends on TotalUsedSessions having been set before
                    // this call.
                    result = NoOfSessions - TotalUsedSessions;
                }
                else
                {
                    // The subtraction leaves out the transfer day itself: a transfer on the 15th
                    // with expiry on the 31st gives 16. Freeze days are counted from the 16th, so
                    // a freeze on the transfer day is not removed here.
                    result = (ExpiryDate - TransferDate).Days;
                    result = result- GetNoofFreezDay(TransferDate.AddDays(1).Date, ExpiryDate);
                }
            }
            else if (TransferDate < ActivationDate)
            {
                if (IsSessionBased)
                {
                    result = NoOfSessions - TotalUsedSessions;
                }
                else
                {
                    // Before activation nothing has been recognized, so the whole term counts with
                    // both ends included, less every freeze day in it; 1 March to 31 March with 2
                    // frozen days gives 29.
                    result = ((ExpiryDate.Date - ActivationDate.Date).Days + 1) - GetNoofFreezDay(ActivationDate.Date,ExpiryDate.Date);
                }
            }
            return result;
        }

        /// <summary>
        /// Cuts the combined multi-membership data set down to one pair. Input tables 1 to 4 become
        /// output tables 0 to 3, the order the data-set constructor reads: revenue, target rows,
        /// freezes, sessions. Input table 0 holds the pair list that ProcessRev walks.
        /// </summary>
        public static DataSet GetTransferFromRevenue_TransferToMembeships(int transferFromMemberproductinfoid, int transferToMemberproductinfoid, DataSet ds)
        {
            //Get revenue of transfer from memberproductinfoid
            DataView dv = new DataView(ds.Tables[1]);
            dv.RowFilter = "memberproductinfoid=" + transferFromMemberproductinfoid;
            // ToTable builds new tables that belong to no data set, so they can be added to
            // RevenueDetails below; a table that still belongs to ds could not be added to a
            // second DataSet.
            DataTable dt = dv.ToTable();

            //Get mepe detail for transfer to memberproductinfoid
            DataView dvmepe = new DataView(ds.Tables[2]);
            // Target rows are filtered by the receiving membership id, while freezes and sessions
            // use the giving membership id.
            dvmepe.RowFilter = "Mepi_MemberProductInfoId=" + transferToMemberproductinfoid;
            DataTable dtmepe = dvmepe.ToTable();

            //Fetch freeze details
            DataView dvfreez = new DataView(ds.Tables[3]);
            dvfreez.RowFilter = "prfr_memberproductinfoid=" + transferFromMemberproductinfoid;
            DataTable dtfreez = dvfreez.ToTable();

            DataView dvSession = new DataView(ds.Tables[4]);
            dvSession.RowFilter = "memberproductinfoid=" + transferFromMemberproductinfoid+"";
            DataTable Sessions = dvSession.ToTable();

            DataSet RevenueDetails = new DataSet();
            RevenueDetails.Tables.Add(dt);
            RevenueDetails.Tables.Add(dtmepe);
            RevenueDetails.Tables.Add(dtfreez);
            RevenueDetails.Tables.Add(Sessions);

            return RevenueDetails;
        }

        /// <summary>
        /// Writes nothing, not even the source update, unless target rows exist and the deferred
        /// value is above zero.
        /// </summary>
        private void InsertRevenue()
        {
            if (dtMemberProdinfo != null && dtMemberProdinfo.Rows.Count > 0 && DefferedValue > 0)
            {
                for (int i = 0; i < dtMemberProdinfo.Rows.Count; i++)
                {
                    // A fresh schedule table for each target, so each JSON payload holds only that
                    // target's months.
                    DataTable dt = RevenueCommon.GetRevenueRecognitionStructure();
                    int _mepiId = Convert.ToInt32(dtMemberProdinfo.Rows[i]["Mepi_MemberProductInfoId"]);
                    int _noOfSessions = Convert.ToInt32(dtMemberProdinfo.Rows[i]["mepi_noofsession"]);

                    DateTime _activationdate = Convert.ToDateTime(dtMemberProdinfo.Rows[i]["Mepi_ActivationDate"]).Date;
                    DateTime _expirydate = Convert.ToDateTime(dtMemberProdinfo.Rows[i]["Mepi_ExpiryDate"]).Date;

                    // Active days include both ends: 1 January to 30 January gives 30.
                    int _noofActiveDays = (_expirydate.Date - _activationdate.Date).Days+1;

                    int _prdID = Convert.ToInt32(dtMemberProdinfo.Rows[i]["Mepi_ProductID"]);
                    int _prdType = Convert.ToInt32(dtMemberProdinfo.Rows[i]["Mepi_ProdType"]);
                    // The whole deferred value is spread evenly over the target's sessions or
                    // active days: 300 over 30 days gives 10 a day. A session-based target with
                    // zero sessions makes the decimal division throw.
                    decimal _perdayValue = IsSessionBased ? DefferedValue / Convert.ToDecimal(_noOfSessions) : DefferedValue / Convert.ToDecimal(_noofActiveDays);
                    decimal _perdayDiscountValue = IsSessionBased ? DefferedDiscountValue / Convert.ToDecimal(_noOfSessions) : DefferedDiscountValue / Convert.ToDecimal(_noofActiveDays);
                    int _tenantid = Convert.ToInt32(dtMemberProdinfo.Rows[i]["TenantId"]);
                    int _userid = Convert.ToInt32(dtMemberProdinfo.Rows[i]["MemberId"]);
                    int _billNo = Convert.ToInt32(dtMemberProdinfo.Rows[i]["BillNo"]);
                    // Overwritten for each target, so the source update after the loop sends the
                    // BillNo of the last target row.
                    TransferToBillid = _billNo;

                    List<string[]> monthYear = RevenueCommon.GetMonthYear(_activationdate, _expirydate);
                    foreach (string[] month in monthYear)
                    {
                        // Each entry is read with the month at index 0 and the year at index 1. A
                        // term from 20 January to 10 March yields three rows with 12, 28 or 29,
                        // and 10 valid days.
                        int _year = Convert.ToInt32(month[1]);
                        int _month = Convert.ToInt32(month[0]);
                        //NoofDaysinMonth
                        int _monthTotalDays = DateTime.DaysInMonth(_year, Convert.ToInt32(month[0]));
                        //NoOfActiveDays
                        int _monthValidDays = _monthTotalDays;
                        //Check month year is equal to activation month year
                        if (_year == _activationdate.Year && _month == _activationdate.Month)
                        {
                            //Check activation month & year month & year is equal to expiry date
                            //activation Day   = expiry day
                            if(_activationdate.Month == _expirydate.Month && _activationdate.Year == _expirydate.Year)
                            {
                                // Activation and expiry in the same month: only the inclusive span
                                // counts, so the 5th to the 20th gives 16.
                                _monthValidDays = (_expirydate.Date - _activationdate.Date).Days+1;
                            }
                            else
                            {
                                ///activation day<=expiry day
                                //31-1+1 = 31
                                //28-3+1= 26
                                _monthValidDays = (_monthTotalDays - _activationdate.Day)+1;
                            }
                        }
                        else if ( _year == _expirydate.Date.Year && _month == _expirydate.Month)
                        {
                            // Last month of a term that started in an earlier month: day 1 through
                            // the expiry day, so expiry on the 10th gives 10.
                            _monthValidDays = _expirydate.Day;
                        }
                        // Session-based schedules carry 0 valid days in every month, and the
                        // session count goes in the last column instead.
                        if (IsSessionBased)
                        {
                            //No of days will be set as zero
                            _monthValidDays = 0;
                        }
                        // Values follow the column order of the structure from RevenueCommon.
                        // Valid days and both rates are each written twice, and the timestamp uses
                        // local time.
                        dt.Rows.Add(_mepiId, _month, _year, _monthTotalDays, _noofActiveDays, _monthValidDays, _monthValidDays,
                            _activationdate.ToString("yyyy-MM-dd"), _expirydate.ToString("yyyy-MM-dd"), _prdID, _prdType, _perdayValue,
                            _perdayDiscountValue, _perdayValue, _perdayDiscountValue, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), _UserId, 0, _tenantid, _userid, _billNo, IsSessionBased ? 1 : 0,
                            IsSessionBased? _noOfSessions:0);
                    }

                    // Rows are marked unchanged before the table is serialized and sent as one
                    // JSON parameter for this target.
                    dt.AcceptChanges();
                    string jsonRevRecog =  Newtonsoft.Json.JsonConvert.SerializeObject(dt);
                    //call method
                    MySql.Data.MySqlClient.MySqlParameter[] p = new MySql.Data.MySqlClient.MySqlParameter[]{
                        new MySql.Data.MySqlClient.MySqlParameter("p_RevRecog",jsonRevRecog)
                    };
                    // Each target's schedule is inserted within _tran before the next target row
                    // is read.
                    int result = RevenueDAL.InsertRevenue(p, _tran);
                }

                // After all targets, one update carries the transfer month, the days recognized in
                // it, the deferred amounts, both member ids and the last bill number for the
                // source membership.
                MySql.Data.MySqlClient.MySqlParameter[] prams = new MySql.Data.MySqlClient.MySqlParameter[]{
                    new MySql.Data.MySqlClient.MySqlParameter("p_month",TransferDate.Month),
                    new MySql.Data.MySqlClient.MySqlParameter("p_memberprodinfoid",MemberProductInfoId),
                    new MySql.Data.MySqlClient.MySqlParameter("p_ActiveDays",CurrentRecognizedDays),
                    new MySql.Data.MySqlClient.MySqlParameter("p_transferdeffered",DefferedValue),
                    new MySql.Data.MySqlClient.MySqlParameter("p_transferdeffereddiscount",DefferedDiscountValue),
                    new MySql.Data.MySqlClient.MySqlParameter("p_TransferFrom",TransferFrom),
                    new MySql.Data.MySqlClient.MySqlParameter("p_TransferTo",TransferTo),
                    new MySql.Data.MySqlClient.MySqlParameter("p_transferDate",TransferDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    new MySql.Data.MySqlClient.MySqlParameter("p_TransferToBillno",TransferToBillid),
                    new MySql.Data.MySqlClient.MySqlParameter("p_activationdate",ActivationDate.ToString("yyyy-MM-dd"))
                };
                int resultrevupdated = RevenueDAL.UpdateDeleteTransferRevenue(prams, _tran);
            }
        }

        /// <summary>
        /// Total sessions used across all session rows of the source, which GetNonRecognizedDay
        /// subtracts. It gives 0 for time-based memberships or when there are no rows, so
        /// IsSessionBased must be set before it runs.
        /// </summary>
        public int GetUsedSession()
        {
            int result = 0;
            if (IsSessionBased)
            {
                if (Sessions != null && Sessions.Rows.Count > 0)
                {
                    result = Convert.ToInt32(Sessions.Compute("Sum(TotalUsed)", ""));
                }
            }
            return result;
        }

        /// <summary>
        /// Sums TotalUsed over the session rows matching one membership, month and year, without
        /// checking IsSessionBased; rows of 3, 2 and 4 for the same membership in March give 9.
        /// </summary>
        public int GetUsedSession(int memberprodinfoid, int month, int year)
        {
            int result = 0;
            if (Sessions != null && Sessions.Rows.Count > 0)
            {
                for (int i = 0; i < Sessions.Rows.Count; i++)
                {
                    var _month = Convert.ToInt32(Sessions.Rows[i]["Month"]);
                    var _year = Convert.ToInt32(Sessions.Rows[i]["Year"]);
                    var _mepiId = Convert.ToInt32(Sessions.Rows[i]["memberproductinfoid"]);
                    //filter by month,year and Memep
                    if (_month == month && _year == year && memberprodinfoid == _mepiId)
                    {
                        result = result + Convert.ToInt32(Sessions.Rows[i]["TotalUsed"]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the four tables for one transfer through RevenueDAL on a connection from
        /// DataProvider rather than on tran. If the result is null or its first table is empty, no
        /// field is set, and InsertRevenue later does nothing.
        /// </summary>
        private TransferRevenue(DateTime transferDate, int transferFrom, int transferTo, string transferFromGUID, string transferToGUID, string transferFromGroupPaymentId, string transferToGroupPaymentId, int userId, MySql.Data.MySqlClient.MySqlTransaction tran)
        {
            #region  Get Revenue Of Transfer User
            MySql.Data.MySqlClient.MySqlParameter[] paramasRevenue = new MySql.Data.MySqlClient.MySqlParameter[] {
                new MySql.Data.MySqlClient.MySqlParameter("p_transferfrom",transferFrom),
                new MySql.Data.MySqlClient.MySqlParameter("p_tranferto",transferTo),
                new MySql.Data.MySqlClient.MySqlParameter("p_transferfromguid",transferFromGUID),
                new MySql.Data.MySqlClient.MySqlParameter("p_transfertoguid",transferToGUID),
                new MySql.Data.MySqlClient.MySqlParameter("p_transferfromgrouppaymentid",transferFromGroupPaymentId),
                new MySql.Data.MySqlClient.MySqlParameter("p_transfertogrouppaymentid",transferToGroupPaymentId),
                new MySql.Data.MySqlClient.MySqlParameter("p_tranferdate",transferDate.ToString("yyyy-MM-dd"))
            };
            DataSet ds = RevenueDAL.GetTransferFromAndToDetails(paramasRevenue, DataProvider.GetConnection());
            #endregion
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    _tran = tran;
                    _UserId = userId;
                    this.TransferDate = transferDate.Date;
                    this.TransferFrom = transferFrom;
                    this.TransferTo = transferTo;
                    dtOlRevenue = ds.Tables[0];
                    dtMemberProdinfo = ds.Tables[1];
                    dtFreeze = ds.Tables[2];
                    Sessions = ds.Tables[3];
                    // All membership attributes come from the last revenue row, whatever the other
                    // rows hold.
                    MemberProductInfoId = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["MemberProductInfoId"]);
                    NoOfSessions = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                    ActivationDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ActivationDate"]).Date;
                    ExpiryDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ExpiryDate"]).Date;
                    PerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["PerDayValue"]);
                    DiscountPerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["DiscountPerDayValue"]);
                    // This replaces the freeze ranges with one row per frozen calendar day, which
                    // is the shape GetNoofFreezDay reads. It must run before any day count. A
                    // freeze from the 3rd to the 5th gives three rows, and ranges that overlap add
                    // each date once.
                    dtFreeze = GetFreezDate();
                    NewValidDays = GetNonRecognizedDay();
                    // IsSessionBased must be set before GetUsedSession and the next
                    // GetNonRecognizedDay, which both branch on it; each following assignment also
                    // feeds the next one.
                    IsSessionBased = Convert.ToBoolean(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                    TotalUsedSessions = GetUsedSession();
                    // These days feed the deferred values, which decide in InsertRevenue whether
                    // anything is written at all.
                    NonRecognizedDays = GetNonRecognizedDay();
                    DefferedValue = GetDefferedValue("perdayvalue");
                    DefferedDiscountValue = GetDefferedValue("discountperdayvalue");
                    CurrentRecognizedDays = GetCurrentRecognizedDays();
                    CurrentMonthRecognized = GetCurrentMonthRecognized("perdayvalue");
                    CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("discountperdayvalue");
                }
            }
        }

        //for class
        private TransferRevenue(DataSet ds, DateTime transferDate, int transferFrom, int transferTo, int transferFrom_Membershipid, int transferToMembershipid, int userId, MySql.Data.MySqlClient.MySqlTransaction tran)
        {
            // Takes tables already sliced by GetTransferFromRevenue_TransferToMembeships and
            // computes the same values in the same order as the loading constructor. With no
            // revenue rows the object stays empty and InsertRevenue writes nothing.
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    _tran = tran;
                    _UserId = userId;
                    this.TransferDate = transferDate.Date;
                    this.TransferFrom = transferFrom;
                    this.TransferTo = transferTo;
                    dtOlRevenue = ds.Tables[0];
                    dtMemberProdinfo = ds.Tables[1];
                    dtFreeze = ds.Tables[2];
                    Sessions = ds.Tables[3];
                    MemberProductInfoId = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["MemberProductInfoId"]);
                    NoOfSessions = Convert.ToInt32(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                    ActivationDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ActivationDate"]).Date;
                    ExpiryDate = Convert.ToDateTime(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["ExpiryDate"]).Date;
                    PerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["PerDayValue"]);
                    DiscountPerDayValue = Convert.ToDecimal(dtOlRevenue.Rows[dtOlRevenue.Rows.Count - 1]["DiscountPerDayValue"]);
                    dtFreeze = GetFreezDate();
                    NewValidDays = GetNonRecognizedDay();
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

        /// <summary>
        /// Sends the revised amounts as one JSON parameter within _tran, and does nothing when the
        /// table is null or has no rows.
        /// </summary>
        private void UpdateMemberProductinfo()
        {
            //mepi revised amount
            if (dtMepieRevisedAmount != null && dtMepieRevisedAmount.Rows.Count > 0)
            {
               String jsonmepi = Newtonsoft.Json.JsonConvert.SerializeObject(dtMepieRevisedAmount);
                //update mepi reised amount
                MySql.Data.MySqlClient.MySqlParameter[] mepiParams = new MySql.Data.MySqlClient.MySqlParameter[]{
                new MySql.Data.MySqlClient.MySqlParameter("p_mepi_revisedamountJson",jsonmepi)
                };
                int resultmepi = RevenueDAL.UpdateMemberProductInfo(mepiParams, _tran);
            }
        }

        #region Public Static Methods
        /// <summary>
        /// for single entry
        /// </summary>
        public static void ProcessRev(DateTime transferDate, int transferFrom, int transferTo, string transferFromGUID, string transferToGUID,
             string transferFromGroupPaymentId, string transferToGroupPaymentId, int userId, MySql.Data.MySqlClient.MySqlTransaction tran)
        {
            try
            {
                // Loading and all computation happen in the constructor, and the writes follow;
                // exceptions are passed on to the caller, whose transaction holds every write.
                TransferRevenue ci = new TransferRevenue(transferDate, transferFrom, transferTo, transferFromGUID, transferToGUID,
                transferFromGroupPaymentId, transferToGroupPaymentId, userId, tran);
                ci.InsertRevenue();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// for multiple membership
        /// </summary>
        /// <param name="dsTransferFromRevenue_TransferToMemberships">from dal</param>
        public static void ProcessRev(DataSet dsTransferFromRevenue_TransferToMemberships, DateTime transferDate, int transferFrom_MemberId, int transferTo_MemberId,
            int userId, MySql.Data.MySqlClient.MySqlTransaction tran)
        {
            // Skips all pair processing when this setting is exactly "1"; a missing key or any
            // other value lets it run. The single-transfer overload has no such check.
            if (ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1")
            {
                return;
            }
            try
            {
                if (dsTransferFromRevenue_TransferToMemberships != null && dsTransferFromRevenue_TransferToMemberships.Tables.Count > 0)
                {
                    if (dsTransferFromRevenue_TransferToMemberships.Tables[0] != null && dsTransferFromRevenue_TransferToMemberships.Tables[0].Rows.Count > 0)
                    {
                        // Each row of table 0 names one source and one target membership. Each
                        // pair is sliced and processed on its own, all with the same transfer
                        // date, member ids and transaction.
                        for (int i = 0; i < dsTransferFromRevenue_TransferToMemberships.Tables[0].Rows.Count; i++)
                        {
                            int transferFromMembershipId = Convert.ToInt32(dsTransferFromRevenue_TransferToMemberships.Tables[0].Rows[i]["memberproductinfofrom"]);
                            int transferToMembershipId = Convert.ToInt32(dsTransferFromRevenue_TransferToMemberships.Tables[0].Rows[i]["memberproductinfoto"]);

                            DataSet revenues = GetTransferFromRevenue_TransferToMembeships(transferFromMembershipId, transferToMembershipId, dsTransferFromRevenue_TransferToMemberships);
                            TransferRevenue ci = new TransferRevenue(revenues, transferDate, transferFrom_MemberId, transferTo_MemberId, transferFromMembershipId, transferToMembershipId,
                            userId, tran);
                            ci.InsertRevenue();

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
