using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The mobile owner's app (M-AldeRix): collections, enquiries, follow-ups and its login.
    /// </summary>
    public partial class Malderix : DataProvider
    {
        private const string S_PROC_MALDERIX_COLLECTION_GET = "Malderix_Collection_Get";
        private const string S_PROC_MALDERIX_COLLECTION_TENANTWISE_GET = "Malderix_Collection_Tenantwise_Get";
        private const string S_PROC_MALDERIX_ENQUIRY_GET = "Malderix_Enquiry_Get";
        private const string S_PROC_MALDERIX_TODAYFOLLOWUP_GET = "Malderix_TodayFollowup_Get";
        private const string S_PROC_MALDERIX_MONTHLYFOLLOWUP_GET = "Malderix_MonthlyFollowup_Get";
        private const string S_PROC_MALDERIX_LOGIN = "Malderix_Login";

        /// <summary>
        /// The whole DataSet is returned, so callers pick result sets by position in the order the
        /// procedure emits them. The other Get methods here do the same.
        /// </summary>
        public static DataSet GetCollection(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MALDERIX_COLLECTION_GET, param);
        }

        public static DataSet GetCollection_Tenantwise(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MALDERIX_COLLECTION_TENANTWISE_GET, param);
        }

        public static DataSet GetEnquiry(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MALDERIX_ENQUIRY_GET, param);
        }

        public static DataSet GetTodayFollowup(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MALDERIX_TODAYFOLLOWUP_GET, param);
        }

        public static DataSet GetMonthlyFollowup(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MALDERIX_MONTHLYFOLLOWUP_GET, param);
        }

        /// <summary>
        /// The reader owns its connection.
        /// </summary>
        public static MySqlDataReader Mloigin(MySqlParameter[] param)
        {
            // Dispose the reader to free the connection; it stays open until then.
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_MALDERIX_LOGIN, param);
        }
    }
}
