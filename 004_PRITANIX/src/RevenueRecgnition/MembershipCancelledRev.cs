/*
 * Recalculates revenue recognition for a membership cancelled on a given date and writes the
 * results back through a stored procedure, all inside the caller's MySQL transaction. ProcessRev
 * is the only entry point. It builds an instance whose private constructor loads the membership,
 * its monthly revenue rows, its freeze ranges and its session usage, then derives deferred amounts
 * and day counts in a fixed order. Freeze ranges are expanded into distinct dates first, because
 * every day count subtracts frozen days through GetNoofFreezDay. The first revenue row's
 * ActivationDate and ExpiryDate bound the period for every row, and session-based memberships
 * count remaining sessions instead of calendar days.
 */
using System;
using System.Linq;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System.Data;

namespace PRITANIX.RevenueRecgnition
{
    /// <summary>
    /// To handle revenue re-calculations for cancelled memberships
    /// </summary>
    public class MembershipCancelledRev
    {
        // hard coded proc name
        public const string Proc_GetRevDetails = "Proc_GetRevDetails";

        //hold Old Revenue
        DataTable dtOlRevenue;
        /// <summary>
        /// Holds the raw freeze ranges from table 2 at first, then is replaced by one row per
        /// distinct frozen date in a FreezDate column, which is the only form GetNoofFreezDay can
        /// read.
        /// </summary>
        DataTable dtFreeze;

        /// <summary>
        /// Populate proper data for the membership which ahs been cancelled
        /// </summary>
        /// <param name="billid">billid from where rev rec is generated for that particular membership</param>
        /// <param name="_memberProductInfoId">mepiid of the membership to be cancelled</param>
        /// <param name="cancelledDate">updatedate i.e,the date when memebrship is cancelled</param>
        /// <param name="tran">transaction object</param>
        private MembershipCancelledRev(int billid, int _memberProductInfoId, DateTime cancelledDate, MySqlTransaction tran)
        {
            // populate cancelled dates
            this.CancelledDate = cancelledDate.Date;

            // get the producut info id from the bill

            MySqlParameter[] parameters = new MySqlParameter[] {
                new MySqlParameter("p_RevRecog",billid==0?DBNull.Value:(object)billid),
                new MySqlParameter("p_memberproductinfoid",_memberProductInfoId==0?DBNull.Value:(object)_memberProductInfoId)
                               };
            // Zero ids are sent as DBNull rather than 0, so the caller may pass only the bill id
            // or only the membership id.
            DataTable dtMemberProductInfo = new DataTable();
            dtMemberProductInfo = SqlHelper.ExecuteDataset(tran, "Proc_GetMemberProductInfo", parameters).Tables[0];
            // With no row, MemberProdinfoId stays 0, IsSessionBased stays false and NoOfSessions
            // stays 0, and that 0 id is still sent to Proc_GetRevDetails.
            if (dtMemberProductInfo.Rows.Count > 0)
            {
                this.MemberProdinfoId = Convert.ToInt32(dtMemberProductInfo.Rows[0]["Mepi_MemberProductInfoId"]);
                this.ActivationDate = Convert.ToDateTime(dtMemberProductInfo.Rows[0]["Mepi_ActivationDate"]);
                string type = Convert.ToString(dtMemberProductInfo.Rows[0]["mepi_column33"]).ToLower();
                // The type is lower-cased first, and an empty value is treated as "days". For
                // example "Days" gives false, while "sessions" or any other text gives true.
                this.IsSessionBased = (String.IsNullOrEmpty(type) ? "days" : type) == "days" ? false : true;
                this.NoOfSessions = Convert.ToInt32(dtMemberProductInfo.Rows[0]["mepi_noofsession"]);
            }
            // get all four records in single procedure call
            MySqlParameter[] prms = new MySqlParameter[] {
                new MySqlParameter("p_oldmepiid"  ,this.MemberProdinfoId),
                new MySqlParameter("p_newmepiid"  ,this.MemberProdinfoId)
                                                        };
            // The same membership id is passed as both the old and the new id.
            DataSet dsAllRecords = SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails, prms);
            // Only the existence of a first table is checked, yet tables 1 to 3 are indexed
            // directly, so a result with fewer than four tables throws here.
            if (dsAllRecords.Tables.Count > 0)
            {
                // get the old revenue details
                this.dtOlRevenue = dsAllRecords.Tables[0];
                // get the memberproduct details
                this.dtMemberProdinfo = dsAllRecords.Tables[1];

                this.dtFreeze = dsAllRecords.Tables[2];

                this.Sessions = dsAllRecords.Tables[3];

                // Must run before any of the day-count methods below, since they all subtract
                // frozen days from this expanded table.
                dtFreeze = GetFreezDate();

                // Must come before the deferred value and non-recognized day calculations, which
                // subtract used sessions from NoOfSessions.
                this.TotalUsedSessions = GetUsedSession();

                // get deffered amount
                this.DefferedValue = GetDefferedValue("PerDayValue");
                // Same deferral as the line above, priced with the discount per-day rate column
                // instead.
                this.DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");

                //get current month revenue
                this.CurrentMonthRecognized = GetCurrentMonthRecognized("PerDayValue");
                this.CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("DiscountPerDayValue");

                // Together with the next line, these day counts are summed in ProcessRev to spread
                // the amount per day.
                this.CurrentRecognizedDays = GetCurrentRecognizedDays();
                this.NonRecognizedDays = GetNonRecognizedDay();
            }
        }

        private int MemberProdinfoId
        {
            get;
            set;
        }

        private DataTable dtMemberProdinfo
        {
            get;
            set;
        }

        private bool IsSessionBased
        {
            get;
            set;
        }

        private int NoOfSessions
        {
            get;
            set;
        }

        /// <summary>
        /// Session usage rows from table 3, summed on their TotalUsed column by GetUsedSession.
        /// </summary>
        private DataTable Sessions
        {
            get;
            set;
        }

        private int TotalUsedSessions
        {
            get;
            set;
        }

        /// <summary>
        /// Expands each inclusive freeze range into single days and removes repeats. For example,
        /// ranges 3rd–5th and 4th–6th give four rows: the 3rd, 4th, 5th and 6th. A range whose end
        /// is before its start adds nothing.
        /// </summary>
        private DataTable GetFreezDate()
        {
            DataTable FreezeDates = new DataTable();

            FreezeDates.Columns.Add("FreezDate", typeof(DateTime));

            DataView dv = new DataView();

            foreach (DataRow dr in dtFreeze.Rows)
            {
                DateTime freezFromDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                DateTime freezToDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;

                for (DateTime date = freezFromDate; date <= freezToDate; date = date.AddDays(1).Date)
                {
                    FreezeDates.Rows.Add(new object[] { date });
                }
            }

            dv = new DataView(FreezeDates);
            // Passing true to ToTable keeps only distinct dates, so overlapping freezes are not
            // subtracted twice.
            FreezeDates = dv.ToTable(true, new string[] { "FreezDate" });

            return FreezeDates;
        }

        /// <summary>
        /// Counts frozen dates inside [startDate, endDate], inclusive at both ends and compared by
        /// date only. For example, frozen 10th–11th within the 8th–20th gives 2.
        /// </summary>
        private int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int count = 0;
            if (this.dtFreeze.Rows.Count > 0)
            {
                for (int i = 0; i < this.dtFreeze.Rows.Count; i++)
                {
                    DateTime freezDate = Convert.ToDateTime(this.dtFreeze.Rows[i]["FreezDate"]).Date;

                    if (freezDate >= startDate.Date && freezDate <= endDate.Date)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Amount not yet recognized from the cancel date onward at the PerDayValue rate; it is
        /// passed to the procedure as the termination amount.
        /// </summary>
        private decimal DefferedValue { get; set; }
        /// <summary>
        /// Stored without its time part, so every comparison against activation and expiry is by
        /// calendar day.
        /// </summary>
        private DateTime CancelledDate { get; set; }

        /// <summary>
        /// Get Old deffered amount
        /// </summary>
        /// <param name="valueType"></param>
        /// <returns></returns>
        private decimal GetDefferedValue(string valueType)
        {
            // Sums the deferred amount for the given rate column. It is zero when there are no
            // rows or the cancel date falls after expiry.
            decimal value = 0;
            DateTime ActivationDate;
            DateTime ExpiryDate;
            int count = 0;

            DataTable dt = dtOlRevenue;
            // get first record data
            if (dt.Rows.Count > 0)
            {
                // The first row's activation and expiry dates bound the whole membership for every
                // row in the loop.
                ActivationDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                ExpiryDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                if (this.CancelledDate.Date >= ActivationDate.Date && this.CancelledDate.Date <= ExpiryDate.Date)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int cancelledMonthUpdatedate = this.CancelledDate.Month;
                        int cancelledDayUpdatedate = this.CancelledDate.Day;
                        int cancelledYearUpdatedate = this.CancelledDate.Year;
                        int month = Convert.ToInt32(dt.Rows[i]["Month"]);
                        int year = Convert.ToInt32(dt.Rows[i]["Year"]);
                        int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        int days = Convert.ToInt32(dt.Rows[i]["Days"]);

                        // Session-based pricing ignores dates. It uses the first row's rate and
                        // then stops looping.
                        if (IsSessionBased)
                        {
                            // For example, 10 sessions with 4 used at a rate of 25 gives 6 × 25 =
                            // 150.
                            value = (Convert.ToDecimal(this.NoOfSessions - this.TotalUsedSessions)) * (Convert.ToDecimal(dt.Rows[i][valueType]));
                            break;
                        }

                        // check for month and year , activation and expiry

                        if (month == cancelledMonthUpdatedate && year == cancelledYearUpdatedate)
                        {
                            // Marks that the cancellation month has been reached. Later rows are
                            // then deferred in full, which relies on the rows coming in ascending
                            // month order.
                            count++;
                            // check last day of month for the subscription. If yes go to 30 or 31

                            if (month == ExpiryDate.Month && month == ExpiryDate.Date.Month
                                && (year == ActivationDate.Year && year == ExpiryDate.Date.Year))
                            {
                                // Inclusive of the cancel day: expiry on the 20th and cancellation
                                // on the 12th give 9 days before frozen days are removed.
                                int _NoofdaysCalc = (ExpiryDate.Date - CancelledDate.Date).Days + 1;

                                _NoofdaysCalc = _NoofdaysCalc - GetNoofFreezDay(CancelledDate.Date, ExpiryDate.Date);

                                value = value + (Convert.ToDecimal(_NoofdaysCalc) * Convert.ToDecimal(dt.Rows[i][valueType]));
                            }
                            else
                            {
                                // The range ends on the expiry day in the expiry month, otherwise
                                // on the row's Days value. For example, cancelling on the 10th of
                                // a 30-day month gives 30 − 10 + 1 = 21 days.
                                days = (month == ExpiryDate.Month && year == ExpiryDate.Year) ? ExpiryDate.Day : days;
                                int _NoofdaysCalc = (new DateTime(year, month, days).Date - new DateTime(year, month, cancelledDayUpdatedate).Date).Days + 1;

                                _NoofdaysCalc = _NoofdaysCalc - GetNoofFreezDay(CancelledDate.Date, new DateTime(year, month, days).Date);

                                value = value + (Convert.ToDecimal(_NoofdaysCalc) * Convert.ToDecimal(dt.Rows[i][valueType]));
                            }
                        }
                        else if (count > 0)
                        {
                            // Months after the cancellation month are deferred for all of their
                            // ActiveDays.
                            value = value + (Convert.ToDecimal(dt.Rows[i]["ActiveDays"]) * Convert.ToDecimal(dt.Rows[i][valueType]));
                        }
                    }
                }
                else
                {
                    // Cancelled before activation: nothing has been used, so every row's
                    // ActiveDays is deferred, or all sessions for session-based memberships.
                    if (CancelledDate < ActivationDate)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {

                            if (IsSessionBased)
                            {
                                value = (Convert.ToDecimal(this.NoOfSessions)) * (Convert.ToDecimal(dt.Rows[i][valueType]));
                                break;
                            }
                            value = value + (Convert.ToDecimal(dt.Rows[i]["ActiveDays"]) * Convert.ToDecimal(dt.Rows[i][valueType]));
                        }
                    }
                }
            }
            // Not clamped; a negative day count or more used than bought sessions gives a negative
            // amount.
            return value;
        }

        /// <summary>
        /// Deferred amount computed like DefferedValue but at the DiscountPerDayValue rate.
        /// </summary>
        public decimal DefferedDiscountValue
        {
            get;
            set;
        }

        /// <summary>
        /// Get currnt month recognized motney
        /// </summary>
        /// <returns></returns>
        /// 
        public decimal GetCurrentMonthRecognized(string valueType)
        {
            // Prices the days already used in the cancellation month at the given rate column.
            // Only the row whose Month and Year match the cancel date contributes.
            DateTime ActivationDate;
            DateTime ExpiryDate;
            decimal value = 0;

            // get first record data
            if (dtOlRevenue.Rows.Count > 0)
            {
                DataTable dt = dtOlRevenue;
                ActivationDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                ExpiryDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    int month = Convert.ToInt32(dt.Rows[i]["Month"]);
                    int year = Convert.ToInt32(dt.Rows[i]["Year"]);
                    int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                    int days = Convert.ToInt32(dt.Rows[i]["Days"]);

                    // if calculation is for the month the cancalled got cancelled
                    if (month == CancelledDate.Month && year == CancelledDate.Year)
                    {
                        if (IsSessionBased)
                        {
                            // Session-based: that month's ActiveDays times its rate, with no date
                            // arithmetic.
                            value = Convert.ToDecimal(activeDays) * Convert.ToDecimal(dt.Rows[i][valueType]);
                            break;
                        }

                        if (month == ActivationDate.Month && month == ExpiryDate.Month &&
                                (year == ActivationDate.Year && year == ExpiryDate.Year))
                        {
                            // The cancel day is excluded: activation on the 5th and cancellation
                            // on the 12th give 7 days, less frozen days found in the inclusive
                            // 5th–12th range.
                            int _daysCount = (CancelledDate.Date - ActivationDate.Date).Days;

                            _daysCount = _daysCount - GetNoofFreezDay(ActivationDate.Date, CancelledDate.Date);

                            value = value + (Convert.ToDecimal(_daysCount) * Convert.ToDecimal(dt.Rows[i][valueType]));
                        }
                        else if (month == ActivationDate.Month && year == ActivationDate.Year)
                        {
                            // Same count as the branch above, for an activation month whose expiry
                            // falls in a later month.
                            int _daysCount = (CancelledDate.Date - ActivationDate.Date).Days;

                            _daysCount = _daysCount - GetNoofFreezDay(ActivationDate.Date, CancelledDate.Date);

                            value = value + (Convert.ToDecimal(_daysCount) * Convert.ToDecimal(dt.Rows[i][valueType]));
                        }
                        else
                        {
                            // Here the membership started before this month, so the count runs
                            // from the 1st up to the day before cancellation. Cancelling on the
                            // 12th gives 11 days before frozen days are removed.
                            days = (month == ExpiryDate.Month && year == ExpiryDate.Year) ? ExpiryDate.Day : CancelledDate.Date.Day;
                            // Frozen days are counted from the 1st up to the expiry day in the
                            // expiry month, otherwise up to the cancel day.
                            int _daysCount = ((CancelledDate.Date.Day - 1) - GetNoofFreezDay(new DateTime(year, month, 1).Date, new DateTime(year, month, days).Date));
                            value = value + (Convert.ToDecimal(_daysCount) * Convert.ToDecimal(dt.Rows[i][valueType]));
                        }
                    }
                }
            }
            // Negative results, for example when frozen days exceed elapsed days, are clamped to
            // zero.
            return (value < 0) ? 0 : value;
        }

        /// <summary>
        /// Counts the days recognized in the cancellation month using the same branches as
        /// GetCurrentMonthRecognized, without applying a rate.
        /// </summary>
        public int GetCurrentRecognizedDays()
        {
            DateTime ActivationDate;
            DateTime ExpiryDate;
            int value = 0;
            int days = 0;


            // get first record data
            if (dtOlRevenue.Rows.Count > 0)
            {
                DataTable dt = dtOlRevenue;
                ActivationDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                ExpiryDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    int month = Convert.ToInt32(dt.Rows[i]["Month"]);
                    int year = Convert.ToInt32(dt.Rows[i]["Year"]);
                    int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                    int Totaldays = Convert.ToInt32(dt.Rows[i]["Days"]);

                    // if calculation is for the month the cancalled got cancelled
                    if (month == this.CancelledDate.Month && year == this.CancelledDate.Year)
                    {

                        if (IsSessionBased)
                        {
                            // Session-based memberships report the month's ActiveDays as their
                            // recognized count.
                            value = activeDays;
                            break;
                        }

                        if (month == ActivationDate.Month && month == ExpiryDate.Month &&
                                (year == ActivationDate.Year && year == ExpiryDate.Year))
                        {
                            days = (this.CancelledDate.Date - ActivationDate.Date).Days;
                            // Activation on the 5th and cancellation on the 12th give 7 days
                            // before frozen days are removed, as in the money calculation.
                            value = days - GetNoofFreezDay(ActivationDate.Date, this.CancelledDate.Date);
                        }
                        else if (month == ActivationDate.Month && year == ActivationDate.Year)
                        {
                            days = (this.CancelledDate.Date - ActivationDate.Date).Days;
                            days = days - GetNoofFreezDay(ActivationDate.Date, this.CancelledDate.Date);

                            value = days;

                        }
                        else
                        {
                            days = this.CancelledDate.Date.Day - 1;
                            // Unlike the money version, frozen days here are counted from the 1st
                            // through the cancel date itself.
                            value = days - GetNoofFreezDay(new DateTime(year, month, 1).Date, this.CancelledDate.Date);
                        }
                    }
                }
            }
            // Clamped at zero so frozen days cannot produce a negative count.
            return (value < 0) ? 0 : value;
        }

        /// <summary>
        /// Days, or sessions for session-based memberships, still to be recognized after
        /// cancellation; summed with CurrentRecognizedDays in ProcessRev.
        /// </summary>
        public int NonRecognizedDays { get; set; }

        /// <summary>
        /// Counts unrecognized days with the same month walk as GetDefferedValue, without applying
        /// a rate. It returns zero when the cancel date falls after expiry.
        /// </summary>
        public int GetNonRecognizedDay()
        {
            DateTime ActivationDate;
            DateTime ExpiryDate;
            int value = 0;
            int count = 0;


            // get first record data
            if (dtOlRevenue.Rows.Count > 0)
            {
                DataTable dt = dtOlRevenue;
                ActivationDate = Convert.ToDateTime(dt.Rows[0]["ActivationDate"]);
                ExpiryDate = Convert.ToDateTime(dt.Rows[0]["ExpiryDate"]);
                if (CancelledDate.Date >= ActivationDate.Date && CancelledDate.Date <= ExpiryDate.Date)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int month = Convert.ToInt32(dt.Rows[i]["Month"]);
                        int year = Convert.ToInt32(dt.Rows[i]["Year"]);
                        int activeDays = Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        int Totaldays = Convert.ToInt32(dt.Rows[i]["Days"]);

                        if (IsSessionBased)
                        {
                            // Remaining sessions, for example 10 bought and 4 used gives 6. The
                            // loop stops because rows do not matter here.
                            value = this.NoOfSessions - this.TotalUsedSessions;
                            break;
                        }

                        // if calculation is for the month the cancalled got cancelled
                        if (month == CancelledDate.Month && year == CancelledDate.Year)
                        {
                            // From this row on, later months add their full ActiveDays, which
                            // assumes the rows are in ascending month order.
                            count++;
                            // check last day of month for the subscription. If yes go to 30 or 31
                            if (month == ActivationDate.Month && month == ExpiryDate.Date.Month
                                && (year == ActivationDate.Year && year == ExpiryDate.Date.Year))
                            {
                                // Inclusive of both ends, as in GetDefferedValue: the 12th to the
                                // 20th gives 9 days.
                                int _NoofdaysCalc = ((ExpiryDate.Date - CancelledDate.Date).Days + 1);
                                _NoofdaysCalc = _NoofdaysCalc - GetNoofFreezDay(CancelledDate.Date, ExpiryDate.Date);
                                value = value + _NoofdaysCalc;

                            }
                            else
                            {
                                // Ends on the expiry day in the expiry month, otherwise on the
                                // month's total Days.
                                Totaldays = (month == ExpiryDate.Month && year == ExpiryDate.Year) ? ExpiryDate.Day : Totaldays;

                                int _NoofdaysCalc = (new DateTime(year, month, Totaldays).Date - new DateTime(year, month, CancelledDate.Day).Date).Days + 1;

                                _NoofdaysCalc = _NoofdaysCalc - GetNoofFreezDay(CancelledDate.Date, new DateTime(year, month, Totaldays).Date);
                                value = value + (_NoofdaysCalc);

                            }
                        }
                        else if (count > 0)
                        {
                            // Whole months after cancellation add all of their active days.
                            value = value + Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        }
                    }
                }
                else if (CancelledDate < ActivationDate)
                {
                    // Before activation, session-based memberships report unused sessions, and
                    // day-based ones report every row's ActiveDays.
                    if (IsSessionBased)
                    {
                        value = this.NoOfSessions - this.TotalUsedSessions;
                    }
                    else
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            value = value + Convert.ToInt32(dt.Rows[i]["ActiveDays"]);
                        }
                    }
                }
            }
            // Not clamped, so used sessions above NoOfSessions yield a negative count.
            return value;
        }


        public int CurrentRecognizedDays { get; set; }
        public decimal CurrentMonthRecognized { get; set; }
        public decimal CurrentMonthDiscountRecognized { get; set; }

        /// <summary>
        /// Taken from the membership product row; the calculations use the first revenue row's
        /// ActivationDate instead.
        /// </summary>
        public DateTime ActivationDate { get; set; }

        /// <summary>
        /// Sums TotalUsed across the session rows. It returns 0 for day-based memberships or when
        /// no session rows exist.
        /// </summary>
        public int GetUsedSession()
        {
            int totalUsedSessions = 0;
            if (IsSessionBased)
            {
                if (Sessions.Rows.Count > 0)
                {
                    totalUsedSessions = Convert.ToInt32(Sessions.Compute("Sum(TotalUsed)", ""));
                }
            }
            return totalUsedSessions;
        }

        /// <summary>
        /// Process Revenue Recs
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="userId"></param>
        /// <param name="cancelledDate"></param>
        public static void ProcessRev(int billid, int userId, DateTime cancelledDate,
                                       int memberprodinfoid, string terminatetype, MySqlTransaction tran)
        {
            // create object
            MembershipCancelledRev objMemCancelledRev = new MembershipCancelledRev(billid, memberprodinfoid, cancelledDate, tran);

            decimal AmountToBeRecognized = 0;

            int NoofDaysToBeCalculated = 0;

            decimal PerDayValue = 0;
            decimal PerDayValueToBeTerminated = 0;
            decimal PerDayDiscountValueToBeTerminated = 0;

            // For example, 210 deferred plus 110 recognized this month is 320, and 11 recognized
            // plus 21 remaining days is 32 days.
            AmountToBeRecognized = objMemCancelledRev.DefferedValue + objMemCancelledRev.CurrentMonthRecognized;
            NoofDaysToBeCalculated = objMemCancelledRev.CurrentRecognizedDays + objMemCancelledRev.NonRecognizedDays;
            // Spreads that amount evenly across the counted days, e.g. 300 over 30 days = 10 per
            // day. With no days left (e.g. cancelled after expiry) the per-day value is zero.
            PerDayValue = NoofDaysToBeCalculated == 0 ? 0 : AmountToBeRecognized / Convert.ToDecimal(NoofDaysToBeCalculated);
            // The whole deferred amount at the normal rate is what gets terminated.
            PerDayValueToBeTerminated = objMemCancelledRev.DefferedValue;


            // The cancel month, membership id, amounts and day counts are all taken from the
            // object built above; ActiveDays is sent as a string.
            MySqlParameter[] paramArr = new MySqlParameter[]
            {
                new MySqlParameter("p_month",objMemCancelledRev.CancelledDate.Month),
				new MySqlParameter("p_memberprodinfoid",objMemCancelledRev.MemberProdinfoId),
				new MySqlParameter("p_terminateamount",PerDayValueToBeTerminated),
				new MySqlParameter("p_ActiveDays",Convert.ToString(NoofDaysToBeCalculated)),
				new MySqlParameter("p_perdayvalue",PerDayValue),
                new MySqlParameter("p_DiscountPerDayValue",PerDayDiscountValueToBeTerminated),
                new MySqlParameter("p_oldActiveDays",objMemCancelledRev.CurrentRecognizedDays),
                new MySqlParameter("p_terminatetype",terminatetype),
                new MySqlParameter("p_membershipcancelleddate",cancelledDate.ToString("yyyy-MM-dd hh:mm:ss")),

            };
            // Runs inside the caller's transaction, so committing or rolling back is left to the
            // caller.
            int count = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_Delete_Update_Rev_MembershipCancelled", paramArr));
        }
    }
}
