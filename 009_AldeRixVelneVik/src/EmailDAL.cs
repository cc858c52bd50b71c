using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// VelneVik's e-mail data access is NORROFEN's OTP one (mail queue, credits, logs), with the OTP
    /// history of members and users and the OTP SMS queue; each method runs its stored procedure.
    /// </summary>
    public partial class EmailDAL : global::NORROFEN.OTP.EmailDAL
    {
        private const string S_PROC_INSERTOTPLOG = "InsertOTPLog";
        private const string S_PROC_INSERTOTPUSERLOG = "InsertOTPUserLog";
        private const string S_PROC_LOGQUEUESMS = "LogQueueSMS";

        public static DataTable InsertOTPLog(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(DataProvider.GetConnectionString(), S_PROC_INSERTOTPLOG, param).Tables[0];
        }

        public static DataTable InsertOTPUserLog(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(DataProvider.GetConnectionString(), S_PROC_INSERTOTPUSERLOG, param).Tables[0];
        }

        /// <summary>
        /// Queues an OTP SMS of a member, enquiry or trial; the first cell of the row returned is the queue id.
        /// </summary>
        public static DataTable LogQueueSMS(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(DataProvider.GetConnectionString(), S_PROC_LOGQUEUESMS, param).Tables[0];
        }
    }
}
