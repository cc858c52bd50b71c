/*
 * Inserts an error-log entry through a stored procedure on its own connection and returns the
 * affected-row count that ExecuteNonQuery reports.
 */
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class OfflineBillingDAL
    {
        private const string S_ErrorLog_Insert_New = "Proc_ErrorLog_Insert_New";

        public static int Log_SyncError(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
                return SqlHelper.ExecuteNonQuery(conn, S_ErrorLog_Insert_New, param);
        }

    }
}
