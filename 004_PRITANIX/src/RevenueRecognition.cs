using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;
using NORROFEN;

namespace PRITANIX
{
    /// <summary>
    /// Revenue recognition of new bills: a membership's value is spread over the days of each month
    /// it runs (or over its sessions), a POS product is recognized in its purchase month. Nothing
    /// is written into a month whose accounting period is closed.
    /// </summary>
    public class RevenueRecognition
    {
        /// <summary>
        /// True when the tenant's accounting period of the date's month is closed.
        /// </summary>
        public static bool IsRevenueClosed(DateTime UpgradeDate, int MemberID, int TenantId, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_IsRevenueClosed", IsRevenueClosedParam(UpgradeDate, MemberID, TenantId))) > 0;
        }

        public static bool IsRevenueClosed(DateTime UpgradeDate, int MemberID, int TenantId, MySqlConnection odbConn)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(odbConn, "Proc_IsRevenueClosed", IsRevenueClosedParam(UpgradeDate, MemberID, TenantId))) > 0;
        }

        /// <summary>
        /// Only the month and year of the date are sent; day and time are ignored.
        /// </summary>
        private static MySqlParameter[] IsRevenueClosedParam(DateTime date, int memberproductinfoid, int tenantid)
        {
            return new MySqlParameter[] {
                new MySqlParameter("p_Month", date.Month),
                new MySqlParameter("p_year", date.Year),
                new MySqlParameter("p_tenantId", tenantid),
                new MySqlParameter("p_memberprodinfoid", memberproductinfoid)
            };
        }

        /// <summary>
        /// True when any of the periods (JSON rows of p_Month, p_year, p_tenantId, p_memberprodinfoid) is closed.
        /// </summary>
        public static bool IsRevenueClosed_Bulk(string MonthYear, MySqlTransaction tran)
        {
            // True when the procedure's count for the given periods is above zero.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_IsRevenueClosed_Bulk", new MySqlParameter("p_MonthYear", MonthYear))) > 0;
        }

        /// <summary>
        /// Writes the monthly schedule of each membership of the bill (or of the one membership when
        /// memberproductinfoid is not 0).
        /// </summary>
        public static void Insert_MemberShipRecognition_DaysBasedProduct(int billid, int memberproductinfoid, MySqlTransaction tran, int userid)
        {
            MySqlParameter[] prm = {
                new MySqlParameter("p_billid", billid),
                new MySqlParameter("p_memberproductinfoid", memberproductinfoid)
            };
            InsertMembershipSchedule(RevenueDAL.GetMembershipDetails(prm, tran).Tables[0], tran, userid);
        }

        public static void Insert_MemberShipRecognition_DaysBasedProduct_Bulk(string billids, string memberproductinfoids, MySqlTransaction tran, int userid)
        {
            MySqlParameter[] prm = {
                new MySqlParameter("p_billids", billids),
                new MySqlParameter("p_memberproductinfoids", memberproductinfoids)
            };
            InsertMembershipSchedule(RevenueDAL.GetMembershipDetails_Bulk(prm, tran).Tables[0], tran, userid);
        }

        private static void InsertMembershipSchedule(DataTable memberships, MySqlTransaction tran, int userid)
        {
            foreach (DataRow row in memberships.Rows)
            {
                // A fresh table per membership, so each InsertRevenue call carries one
                // membership's months only.
                DataTable dt = RevenueCommon.GetRevenueRecognitionStructure();
                DateTime _activationdate = Convert.ToDateTime(row["Mepi_ActivationDate"]).Date;
                DateTime _expirydate = Convert.ToDateTime(row["Mepi_ExpiryDate"]).Date;
                bool IsSessionBased = Convert.ToInt32(row["IsSessionBased"]) == 1;
                int _noOfSessions = Convert.ToInt32(row["mepi_noofsession"]);
                // Both ends count: 1 Jan to 31 Jan gives 31 days. An expiry one day before
                // activation gives 0 and the division below throws DivideByZeroException, as does
                // a session-based row with 0 sessions.
                int _noofActiveDays = (_expirydate - _activationdate).Days + 1;
                // Per day, or per session when session based: 3100 over 31 days gives 100; 1200
                // over 12 sessions gives 100. The quotient is not rounded here.
                decimal _perdayValue = Convert.ToDecimal(row["Amount"]) / (IsSessionBased ? _noOfSessions : _noofActiveDays);
                decimal _perdayDiscountValue = Convert.ToDecimal(row["DiscountAmount"]) / (IsSessionBased ? _noOfSessions : _noofActiveDays);

                // Each entry is read as month, then year.
                foreach (string[] month in RevenueCommon.GetMonthYear(_activationdate, _expirydate))
                {
                    int _month = Convert.ToInt32(month[0]);
                    int _year = Convert.ToInt32(month[1]);
                    int _monthTotalDays = DateTime.DaysInMonth(_year, _month);
                    int _monthValidDays = _monthTotalDays;
                    // Partial first and last months: 20 Jan to 10 Mar gives Jan 31-20+1=12, Feb 28
                    // and Mar 10, together the 50 active days. Inside one month, 5 to 14 Jan gives
                    // the whole 10 days.
                    if (_year == _activationdate.Year && _month == _activationdate.Month)
                    {
                        if (_activationdate.Month == _expirydate.Month && _activationdate.Year == _expirydate.Year)
                            _monthValidDays = _noofActiveDays;
                        else
                            _monthValidDays = _monthTotalDays - _activationdate.Day + 1;
                    }
                    else if (_year == _expirydate.Year && _month == _expirydate.Month)
                    {
                        _monthValidDays = _expirydate.Day;
                    }
                    // Session-based months carry no days; their value is per session and the
                    // session count goes in the last column.
                    if (IsSessionBased)
                        _monthValidDays = 0;
                    // The column order must match GetRevenueRecognitionStructure. Valid days and
                    // the per-day values are each given twice, and the created time is the
                    // server's local clock.
                    dt.Rows.Add(row["Mepi_MemberProductInfoId"], _month, _year, _monthTotalDays, _noofActiveDays, _monthValidDays, _monthValidDays,
                        _activationdate.ToString("yyyy-MM-dd"), _expirydate.ToString("yyyy-MM-dd"), row["Mepi_ProductID"], row["Mepi_ProdType"], _perdayValue,
                        _perdayDiscountValue, _perdayValue, _perdayDiscountValue, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userid, 0, row["TenantId"], row["MemberId"], row["BillNo"],
                        IsSessionBased ? 1 : 0, IsSessionBased ? _noOfSessions : 0);
                }
                // One call per membership inside the caller's transaction, so a later failure
                // leaves the earlier inserts to the caller's rollback.
                RevenueDAL.InsertRevenue(new MySqlParameter[] { new MySqlParameter("p_RevRecog", JsonConvert.SerializeObject(dt)) }, tran);
            }
        }

        /// <summary>
        /// Recognizes each POS product (additional payment) of the bill in its purchase month.
        /// </summary>
        public static void Insert_PosRecognition_Product(int billid, MySqlTransaction tran, int userid)
        {
            DataTable products = RevenueDAL.GetPosBillingDetails(new MySqlParameter[] { new MySqlParameter("p_billid", billid) }, tran);
            // A bill without POS products makes no insert call.
            if (products.Rows.Count == 0)
                return;
            DataTable dt = RevenueCommon.GetRevenueRecognitionStructure_PosProduct();
            foreach (DataRow row in products.Rows)
            {
                DateTime purchasedate = Convert.ToDateTime(row["PurchaseDate"]);
                // The whole amount falls in the purchase month. The purchase date fills all three
                // date columns, and the discount is sent once as text and once as read.
                dt.Rows.Add(row["AdditionalPaymentId"], purchasedate.ToString("yyyy-MM-dd"), purchasedate.ToString("yyyy-MM-dd"), purchasedate.ToString("yyyy-MM-dd"),
                    purchasedate.Month, purchasedate.Year, row["Amount"], Convert.ToString(row["DiscountAmount"]), row["Amount"], row["DiscountAmount"],
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userid, row["AdditionalPaymentMasterId"], row["TenantId"], row["MemberId"], row["BillNo"]);
            }
            RevenueDAL.InsertRevenueForPosProduct(new MySqlParameter[] { new MySqlParameter("p_RevRecog", JsonConvert.SerializeObject(dt)) }, tran);
        }

        /// <summary>
        /// Moves the recognition of gift vouchers redeemed on the bill.
        /// </summary>
        public static void UpdateDeleteGiftVoucherRecognition(int billid, MySqlTransaction tran)
        {
            RevenueDAL.UpdateDeleteGiftVoucherRecognition(new MySqlParameter[] { new MySqlParameter("p_billid", billid) }, tran);
        }
    }
}
