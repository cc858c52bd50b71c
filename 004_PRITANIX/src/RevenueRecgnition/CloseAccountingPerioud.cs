/*
 * Closes an open accounting month for a tenant and reads the range of months still open.
 * CloseOpenRevenue runs the close in its own transaction from DataProvider. It commits only when
 * the DAL reports a positive count, rolls back otherwise, and returns that count.
 * GetOpenMinAndMaxMonthYear is a single read on a connection from DataProvider.
 */
using System;
using System.Data;
using NORROFEN;
using MySql.Data.MySqlClient;
using Razorpay.Api;

namespace PRITANIX.RevenueRecgnition
{
   public class CloseAccountingPerioud
    {
        public static int CloseOpenRevenue(int month, int year, string tenantId, int userID, DateTime closeDate)
        {
            MySqlTransaction tran=null;
            int cnt = 0;
            try
            {
                // closeDate is sent as a formatted string with a 24-hour time, so half past two in
                // the afternoon becomes 14:30:00.
                MySqlParameter[] param = new MySqlParameter[]
                {
                    new MySqlParameter("p_month",month),
                    new MySqlParameter("p_year",year),
                    new MySqlParameter("p_tenantid",tenantId),
                    new MySqlParameter("p_userid",userID),
                    new MySqlParameter("p_closeDate",closeDate.ToString("yyyy-MM-dd HH:mm:ss"))
                };
                tran = DataProvider.GetTransaction();
                cnt = RevenueDAL.CloseOpenRevenue(param, tran);
                // A count of zero means nothing was closed and the work is rolled back; a count of
                // 3, for example, commits.
                if (cnt>0)
                {
                    tran.Commit();
                }
                else
                {
                    tran.Rollback();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Dispose runs on every path, including when the DAL throws before either Commit
                // or Rollback is reached.
                if (tran != null) { if (tran != null) tran.Dispose(); }
            }
            return cnt;
        }

        public static DataTable GetOpenMinAndMaxMonthYear(int tenantId)
        {
            DataTable dt;
            try
            {
                MySqlParameter[] param = new MySqlParameter[]
            {
                new MySqlParameter("p_tenantid",tenantId),

            };
                var conn = DataProvider.GetConnection();
            dt = RevenueDAL.GetOpenMinAndMaxMonthYear(param,conn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
    }

    
}
