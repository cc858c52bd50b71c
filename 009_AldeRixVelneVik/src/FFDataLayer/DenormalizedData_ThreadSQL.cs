using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// The error log written from the business layer's catch blocks.
    /// </summary>
    public partial class DenormalizedData_ThreadSQL : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_ERRORLOG_INSERT = "ErrorLog_Insert";

        /// <summary>
        /// Logs one error row (exception text, url, date, tenant, utility, ...) and returns the affected-row count.
        /// </summary>
        public static int ErrorLog_Insert(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_ERRORLOG_INSERT, param);
        }
    }
}
