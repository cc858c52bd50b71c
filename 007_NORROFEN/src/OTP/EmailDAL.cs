/*
 * Wraps seven MySQL stored procedures for queuing emails, deducting or restoring email credit, and
 * logging bulk mail errors. Each static method takes a parameter array built by the caller. It
 * opens a connection from DataProvider, runs one procedure, and reduces the result to a table, a
 * flag, an int or an affected-row count. The class holds no state, so its methods can be called in
 * any order.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN.OTP
{
    public  class  EmailDAL
    {
        #region constant stored Procedures

        /// <summary>
        /// Each constant holds the exact name of a database routine passed to SqlHelper, so
        /// renaming a routine means changing its constant here.
        /// </summary>
        const string s_proc_member_Queueemail_forsendingEmail_Single_live = "proc_member_Queueemail_forsendingEmail_Single_live";

        const string s_deductemailbalance_companylevel_sp = "deductemailbalance_companylevel_sp";
        const string s_DeductEmailBalance_sp = "DeductEmailBalance_sp";
        const string s_RevertEmailCedits_Sp = "RevertEmailCedits_Sp";
        const string s_bulkMailErrorLog_Insert = "bulkMailErrorLog_Insert";
        const string s_proc_user_Queueemail_forsendingEmail_Single_OTPlive = "proc_user_Queueemail_forsendingEmail_Single_OTPlive";
        const string s_proc_member_Queueemail_forsendingEmail_Single_live_otp = "proc_member_Queueemail_forsendingEmail_Single_liveotp";
        #endregion

        /// <summary>
        /// Only the first result table is returned; if the procedure produces no result set at all,
        /// Tables[0] throws.
        /// </summary>
        public static DataTable LogQueueEmail_Mandrill(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return SqlHelper.ExecuteDataset(conn, s_proc_member_Queueemail_forsendingEmail_Single_live, param).Tables[0];
        }

        /// <summary>
        /// The outcome is the first cell of the first row. A numeric cell becomes true when
        /// non-zero, so 1 gives true and 0 gives false. An empty result makes Rows[0] throw.
        /// </summary>
        public static bool UpDateCreditCompanyLevelBeforeSend(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return Convert.ToBoolean(SqlHelper.ExecuteDataset(conn, s_deductemailbalance_companylevel_sp, param).Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Reads the flag the same way as the company-level variant above, but from the per-account
        /// deduction procedure.
        /// </summary>
        public static bool UpDateCreditBeforeSend(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return Convert.ToBoolean(SqlHelper.ExecuteDataset(conn, s_DeductEmailBalance_sp, param).Tables[0].Rows[0][0]);
        }


        /// <summary>
        /// Returns the count reported by ExecuteNonQuery, not any value the procedure selects.
        /// </summary>
        public static int RevertEmailCedits(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return SqlHelper.ExecuteNonQuery(conn, s_RevertEmailCedits_Sp, param);
        }

        /// <summary>
        /// Although the procedure inserts a log row, this method reads its first result table, so
        /// the procedure must select at least one result set.
        /// </summary>
        public static DataTable Email_LogTable(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return SqlHelper.ExecuteDataset(conn, s_bulkMailErrorLog_Insert, param).Tables[0];
        }


        /// <summary>
        /// The first cell of the first row is converted with Convert.ToInt32; a DBNull cell throws
        /// InvalidCastException instead of giving 0.
        /// </summary>
        public static int OTP_User_LogQueueEmail_SendGrid(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return Convert.ToInt32(SqlHelper.ExecuteDataset(conn, s_proc_user_Queueemail_forsendingEmail_Single_OTPlive, param).Tables[0].Rows[0][0]);
        }
      

        /// <summary>
        /// Reads the int the same way as OTP_User_LogQueueEmail_SendGrid, from the member OTP queue
        /// procedure.
        /// </summary>
        public static int OTP_LogQueueEmail_Mandrill(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return Convert.ToInt32(SqlHelper.ExecuteDataset(conn, s_proc_member_Queueemail_forsendingEmail_Single_live_otp, param).Tables[0].Rows[0][0]);
        }
    }
}
