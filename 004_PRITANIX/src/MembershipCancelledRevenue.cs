/*
 * Settles the unrecognized revenue of a cancelled or terminated membership inside the caller's
 * MySQL transaction. The private constructor loads revenue, membership, freeze and session tables
 * through RevenueDAL.GetMembershipAndRevenue. It then derives, in a fixed order, the used
 * sessions, the days or sessions not yet recognized, their deferred value, and the days and value
 * already recognized in the cancellation month. ProcessRev sends the deferred value, a
 * recalculated per-day value and the dates to
 * RevenueDAL.UpdateDeleteMembershipCancelledTerminateRevenue, but only when some value is deferred
 * and the cancellation is not after expiry. The disable_revenue_fusion setting turns the whole
 * step off.
 */
using NORROFEN;
using MySql.Data.MySqlClient;
using System;
using System.Configuration;
using System.Data;

namespace PRITANIX
{
    public class MembershipCancelledRevenue
    {
        public static void ProcessRev(int billid, int userId, DateTime cancelledDate, int memberprodinfoid, string terminatetype, MySqlTransaction tran)
        {
            if (ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1")
                return;

            var obj = new MembershipCancelledRevenue(billid, memberprodinfoid, cancelledDate, tran);

            // Nothing is written when the deferred value is zero or less, or when the cancel date
            // is past expiry. If the constructor loaded nothing, DefferedValue stays 0 and this
            // also skips.
            if (obj.DefferedValue > 0 && obj.CancelledDate.Date <= obj.ExpiryDate.Date)
            {
                decimal perdayamount = 0;
                int months = 0;
                decimal perDayAmountDisc = 0;
                decimal terminateAmount = 0;
                decimal discountPerDayValue = 0;

                // perdayamount holds the deferred value plus this month's recognized value, and
                // months holds a day count; a count of 0 becomes 1 so that the division cannot
                // fail.
                perdayamount = obj.DefferedValue + obj.CurrentMonthRecognized;
                months = obj.CurrentRecognizedDays == 0 ? 1 : obj.CurrentRecognizedDays;
                // For example, a deferred value of 200 plus 50 recognized over 5 days gives (200 +
                // 50) / 5 = 50. The day count is sent as a string in p_ActiveDays, and the
                // discount per-day value stays 0.
                perDayAmountDisc = (perdayamount / Convert.ToDecimal(months));
                terminateAmount = obj.DefferedValue;

                // The cancellation date is sent with its time, the activation date as a date only,
                // and the expiry date with a zero time because the constructor truncated it.
                MySqlParameter[] paramColl =
                {new MySqlParameter("p_month",obj.CancelledDate.Month),
                 new MySqlParameter("p_memberprodinfoid",obj.MemberProductInfoId),
                 new MySqlParameter("p_terminateamount",terminateAmount),
                 new MySqlParameter("p_ActiveDays",Convert.ToString(months)),
                 new MySqlParameter("p_perdayvalue",perDayAmountDisc),
                 new MySqlParameter("p_DiscountPerDayValue",discountPerDayValue),
                 new MySqlParameter("p_oldActiveDays",obj.CurrentRecognizedDays),
                 new MySqlParameter("p_terminatetype",terminatetype),
                 new MySqlParameter("p_membershipcancelleddate",cancelledDate.ToString("yyyy-MM-dd HH:mm:ss")),
                 new MySqlParameter("p_activationdate",obj.ActivationDate.ToString("yyyy-MM-dd")),
                 new MySqlParameter("p_expirydate",obj.ExpiryDate.ToString("yyyy-MM-dd HH:mm:ss")),
                 new MySqlParameter("p_terminate_cancelledby",userId)
            };

                var res = RevenueDAL.UpdateDeleteMembershipCancelledTerminateRevenue(paramColl, tran);
            }
        }
        #region properties
        public int MemberProductInfoId { get; set; }
        private DataTable dtMemberProdinfo { get; set; }
        private bool IsSessionBased { get; set; }
        private int NoOfSessions { get; set; }
        private DataTable Sessions { get; set; }
        /// <summary>
        /// Sum of TotalUsed across every session row; it is 0 unless the product is session-based.
        /// </summary>
        private int TotalUsedSessions { get; set; }
        public DateTime ActivationDate { get; set; }
        private DateTime ExpiryDate { get; set; }
        private decimal PerDayValue { get; set; }
        private decimal DiscountPerDayValue { get; set; }
        private decimal DefferedValue { get; set; }
        public decimal DefferedDiscountValue { get; set; }
        private DateTime CancelledDate { get; set; }
        /// <summary>
        /// Days, or sessions for session-based products, still to settle.
        /// </summary>
        public int NonRecognizedDays { get; set; }
        private DataTable dtOlRevenue { get; set; }
        private DataTable dtFreeze { get; set; }

        /// <summary>
        /// Days already recognized in the cancellation month, before the cancellation day.
        /// </summary>
        public int CurrentRecognizedDays { get; set; }
        public decimal CurrentMonthRecognized { get; set; }

        public decimal CurrentMonthDiscountRecognized { get; set; }

        #endregion

        #region methods
        /// <summary>
        /// Fields are filled only when table 0 has rows, and in dependency order: freeze expansion
        /// before any freeze count, used sessions before non-recognized days, non-recognized days
        /// before the deferred values, and current days before the month values. Reordering these
        /// lines would let later values read zeros.
        /// </summary>
        private MembershipCancelledRevenue(int billid, int memberProductInfoId, DateTime cancelledDate, MySqlTransaction tran)
        {
            if (ConfigurationManager.AppSettings["disable_revenue_fusion"] == "1")
                return;

            MySqlParameter[] paramColl =  {
                                      new MySqlParameter("p_oldmepiid",memberProductInfoId),
                                      new MySqlParameter("p_newmepiid",memberProductInfoId)
                                  };

            var ds = RevenueDAL.GetMembershipAndRevenue(paramColl, tran);

            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    // Keeping only the date part makes all the day arithmetic below work in whole
                    // days.
                    this.CancelledDate = cancelledDate.Date;
                    this.dtOlRevenue = ds.Tables[0];
                    this.dtMemberProdinfo = ds.Tables[1];
                    this.dtFreeze = ds.Tables[2];
                    this.Sessions = ds.Tables[3];
                    this.dtFreeze = GetFreezDate();
                    // Membership fields come from the last revenue row, and here the stored expiry
                    // date is used, unlike in FreezeRevenue.
                    this.MemberProductInfoId = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["MemberProductInfoId"]);
                    this.NoOfSessions = Convert.ToInt32(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["NoofSessions"]);
                    this.PerDayValue = Convert.ToDecimal(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["PerDayValue"]);
                    this.DiscountPerDayValue = Convert.ToDecimal(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["DiscountPerDayValue"]);
                    this.ActivationDate = Convert.ToDateTime(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["ActivationDate"]).Date;
                    this.ExpiryDate = Convert.ToDateTime(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["ExpiryDate"]).Date;
                    this.IsSessionBased = Convert.ToBoolean(this.dtOlRevenue.Rows[this.dtOlRevenue.Rows.Count - 1]["IsSessionBased"]);
                    this.TotalUsedSessions = GetUsedSession();
                    this.NonRecognizedDays = GetNonRecognizedDay();
                    this.DefferedValue = GetDefferedValue("PerDayValue");
                    this.DefferedDiscountValue = GetDefferedValue("DiscountPerDayValue");
                    this.CurrentRecognizedDays = GetCurrentRecognizedDays();
                    this.CurrentMonthRecognized = GetCurrentMonthRecognized("PerDayValue");
                    this.CurrentMonthDiscountRecognized = GetCurrentMonthRecognized("DiscountPerDayValue");

                }
            }
        }

        /// <summary>
        /// Needs dtFreeze loaded with the raw ranges. Each range becomes one row per day, both ends
        /// included, each date is kept once, and with no ranges the result is an empty one-column
        /// table.
        /// </summary>
        private DataTable GetFreezDate()
        {
            DataTable dtFreezdate = new DataTable();
            dtFreezdate.Columns.Add("FreezDate", typeof(DateTime));

            DataView dv = new DataView();
            foreach (DataRow dr in this.dtFreeze.Rows)
            {
                var freezeStartDate = Convert.ToDateTime(dr["prfr_FreezFromDate"]).Date;
                var freezeEndtDate = Convert.ToDateTime(dr["prfr_FreezToDate"]).Date;
                for (DateTime date = freezeStartDate; date <= freezeEndtDate; date = date.AddDays(1).Date)
                {
                    dtFreezdate.Rows.Add(date);
                }
            }
            dv = new DataView(dtFreezdate);
            dtFreezdate = dv.ToTable(true, "FreezDate");
            return dtFreezdate;
        }

        /// <summary>
        /// Counts frozen dates in the inclusive range; a freeze over the 5th–7th checked against
        /// the 6th–30th gives 2.
        /// </summary>
        private int GetNoofFreezDay(DateTime startDate, DateTime endDate)
        {
            int noofDays = 0;
            if (this.dtFreeze.Rows.Count > 0)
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
        /// Any valueType other than "perdayvalue", compared after ToLower, uses the discount rate.
        /// The result is rate × NonRecognizedDays, for example 12.50 × 20 = 250.
        /// </summary>
        private decimal GetDefferedValue(string valueType)
        {
            decimal defferedValue = new decimal();
            if (valueType.ToLower() == "perdayvalue")
            {
                defferedValue = this.PerDayValue * Convert.ToDecimal(this.NonRecognizedDays);

            }
            else
            {
                defferedValue = this.DiscountPerDayValue * Convert.ToDecimal(this.NonRecognizedDays);
            }

            return defferedValue;
        }

        /// <summary>
        /// Same rate choice as GetDefferedValue, multiplied by CurrentRecognizedDays instead.
        /// </summary>
        private decimal GetCurrentMonthRecognized(string valueType)
        {
            decimal curMonthRecognizedVal = new decimal();
            if (valueType.ToLower() == "perdayvalue")
            {
                curMonthRecognizedVal = this.PerDayValue * Convert.ToDecimal(this.CurrentRecognizedDays);
            }
            else
            {
                curMonthRecognizedVal = this.DiscountPerDayValue * Convert.ToDecimal(this.CurrentRecognizedDays);
            }

            return curMonthRecognizedVal;
        }

        /// <summary>
        /// For session-based products this is the ActiveDays of the first revenue row for the
        /// cancellation month and year, or 0 when there is none. Otherwise it counts days from the
        /// later of activation and the 1st of the cancellation month up to the day before
        /// cancellation, less frozen days; it stays 0 outside the activation–expiry span.
        /// </summary>
        private int GetCurrentRecognizedDays()
        {
            int noofDays = 0;

            if (IsSessionBased)
            {
                var dv = new DataView(this.dtOlRevenue);
                dv.RowFilter = "Month=" + this.CancelledDate.Month + " and Year=" + this.CancelledDate.Year + "";
                var dt = dv.ToTable();
                if (dt.Rows.Count > 0)
                {
                    noofDays = Convert.ToInt32(dt.Rows[0]["ActiveDays"]);
                }

            }
            else
            {
                if (this.CancelledDate >= this.ActivationDate && this.CancelledDate <= this.ExpiryDate)
                {
                    if (this.CancelledDate.Month == this.ActivationDate.Month && this.CancelledDate.Year == this.ActivationDate.Year)
                    {
                        // The cancellation day itself is excluded, hence no +1 and a freeze count
                        // that ends the day before. Cancelling on the 15th of a later month with 2
                        // frozen days gives 14 - 2 = 12.
                        noofDays = (this.CancelledDate - this.ActivationDate).Days;
                        noofDays = noofDays - GetNoofFreezDay(this.ActivationDate, this.CancelledDate.AddDays(-1).Date);
                    }
                    else
                    {
                        var startDate = new DateTime(this.CancelledDate.Year, this.CancelledDate.Month, 1).Date;
                        noofDays = (this.CancelledDate - startDate).Days;
                        noofDays = noofDays - GetNoofFreezDay(startDate, this.CancelledDate.AddDays(-1).Date);
                    }
                }
            }


            return noofDays;
        }

        /// <summary>
        /// Within the activation–expiry span, day-based products count cancellation through expiry
        /// inclusive less frozen days, for example 30 - 10 + 1 - 3 = 18, and session-based products
        /// count unused sessions. Before activation the full ActiveDays sum, or the unused
        /// sessions, is deferred; after expiry the result is 0. The cancellation day is counted
        /// here and not in GetCurrentRecognizedDays.
        /// </summary>
        private int GetNonRecognizedDay()
        {
            int noofDays = 0;
            if (this.CancelledDate >= this.ActivationDate && this.CancelledDate <= this.ExpiryDate)
            {
                if (this.IsSessionBased)
                {
                    noofDays = this.NoOfSessions - this.TotalUsedSessions;
                }
                else
                {
                    noofDays = (this.ExpiryDate - this.CancelledDate).Days + 1;
                    noofDays = noofDays - GetNoofFreezDay(this.CancelledDate, this.ExpiryDate);
                }
            }
            else if (this.CancelledDate < this.ActivationDate)
            {
                if (this.IsSessionBased)
                {
                    noofDays = this.NoOfSessions - this.TotalUsedSessions;
                }
                else
                {
                    noofDays = Convert.ToInt32(this.dtOlRevenue.Compute("Sum(ActiveDays)", ""));
                }
            }
            return noofDays;
        }

        /// <summary>
        /// Sums TotalUsed across all session rows regardless of month; it gives 0 when the product
        /// is not session-based or there are no rows.
        /// </summary>
        public int GetUsedSession()
        {
            int usedSession = 0;

            if (this.IsSessionBased)
            {
                if (this.Sessions != null && this.Sessions.Rows.Count > 0)
                {
                    usedSession = Convert.ToInt32(this.Sessions.Compute("Sum(TotalUsed)", ""));
                }
            }

            return usedSession;
        }
        #endregion
    }
}
