using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Follow-ups: the filter lists, the listings and their exports, the statistics, and the follow-up a web
    /// transaction creates. A reader owns its own connection, which closes with it.
    /// </summary>
    public partial class FollowUpDAL : DataProvider
    {
        private const string S_PROC_FOLLOWUPFILTERDATA_GETALL = "FollowupFilterData_GetAll";
        private const string S_PROC_FOLLOWUPTYPE_GETALL = "FollowupType_GetAll";
        private const string S_PROC_CALLRESPONSE_GETALLBYSTATUS = "CallResponse_GetAllByStatus";
        private const string S_PROC_LATESTFOLLOWUP_GETALL = "LatestFollowup_GetAll";
        private const string S_PROC_FOLLOWUP_GETALL = "Followup_GetAll";
        private const string S_PROC_LATESTFOLLOWUP_GETALL_EXPORT = "LatestFollowup_GetAll_Export";
        private const string S_PROC_FOLLOWUP_GETALL_EXPORT = "Followup_GetAll_Export";
        private const string S_PROC_FOLLOWUPSTATISTICS_EXPECTED = "FollowupStatistics_Expected";
        private const string S_PROC_FOLLOWUPSTATISTICS_MISSED = "FollowupStatistics_Missed";
        private const string S_PROC_FOLLOWUPSTATISTICS_DONE = "FollowupStatistics_Done";
        private const string S_PROC_GETUSERACCESSRIGHT = "GetUserAccessRight";
        private const string S_PROC_GETEMAILSMSTEMPATEFORPREVIEW = "GetEmailSMSTempateForPreview";
        private const string S_PROC_WEBTRANSACTION_FOLLOWUP_CREATE = "WebTransaction_Followup_Create";

        /// <summary>
        /// The procedures a queued (scheduled) export runs; their parameters carry "@" names (FollowupParam_Queue).
        /// </summary>
        public const string LatestFollowup_GetAll_Export_Queue_SP = "LatestFollowup_GetAll_Export_Queue";
        public const string Followup_GetAll_Export_Queue_SP = "Followup_GetAll_Export_Queue";

        public static DataSet FollowupFilterData_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FOLLOWUPFILTERDATA_GETALL, param);
        }

        public static DataSet FollowupType_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FOLLOWUPTYPE_GETALL, param);
        }

        public static DataSet CallResponse_GetAllByStatus(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_CALLRESPONSE_GETALLBYSTATUS, param);
        }

        /// <summary>
        /// The reader holds its own open connection until it is closed, so callers must close or
        /// dispose it, also on exceptions, or the connection stays open.
        /// </summary>
        public static MySqlDataReader LatestFollowup_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_LATESTFOLLOWUP_GETALL, param);
        }

        /// <summary>
        /// Same ownership rule as LatestFollowup_GetAll: the caller closes the reader.
        /// </summary>
        public static MySqlDataReader Followup_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_FOLLOWUP_GETALL, param);
        }

        /// <summary>
        /// Exports load the whole result into memory as a DataSet, unlike the listing readers
        /// above.
        /// </summary>
        public static DataSet LatestFollowup_GetAll_Export(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_LATESTFOLLOWUP_GETALL_EXPORT, param);
        }

        public static DataSet Followup_GetAll_Export(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FOLLOWUP_GETALL_EXPORT, param);
        }

        public static DataSet FollowupStatistics_Expected(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FOLLOWUPSTATISTICS_EXPECTED, param);
        }

        public static DataSet FollowupStatistics_Missed(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FOLLOWUPSTATISTICS_MISSED, param);
        }

        public static DataSet FollowupStatistics_Done(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FOLLOWUPSTATISTICS_DONE, param);
        }

        public static DataTable GetUserAccessRight(int userid)
        {
            // A single named parameter; "@userid" must match the procedure's parameter name.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETUSERACCESSRIGHT, new MySqlParameter("@userid", userid)).Tables[0];
        }

        public static DataTable GetEmailSMSTempateForPreview(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETEMAILSMSTEMPATEFORPREVIEW, param).Tables[0];
        }

        /// <summary>
        /// Creates the follow-up and returns its id.
        /// </summary>
        public static int WebTransaction_Followup_Create(MySqlParameter[] param)
        {
            // Convert.ToInt32 maps a null scalar to 0 and throws on DBNull, so a 0 id means the
            // procedure returned no row.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_WEBTRANSACTION_FOLLOWUP_CREATE, param));
        }
    }
}
