/*
 * Fetches the SMS provider settings for a tenant by running one stored procedure with the caller's
 * parameters on a DataProvider connection, and returns its first result table.
 */
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN.OTP
{
    public class SMSSettingDal
    {
        private const string S_PROC_SMSPROVIDER_SETTINGS_GETALLFORTENANT = "proc_SMSProvider_Settings_getallfortenant";

        public static DataTable SMSProvider_getall_forTenant(MySqlParameter[] param)
        {
            MySqlConnection conn = DataProvider.GetConnection();
            return SqlHelper.ExecuteDataset(conn, S_PROC_SMSPROVIDER_SETTINGS_GETALLFORTENANT, param)
                            .Tables[0];
        }
    }
}
