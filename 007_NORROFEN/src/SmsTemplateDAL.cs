/*
 * Reads a tenant's bulk email settings by running bulkEmailSetting_getByTenantId and returning the
 * first result table. The connection is disposed when the call ends, while the table stays usable.
 */
using MySql.Data.MySqlClient;
using System.Data;
using Microsoft.ApplicationBlocks.Data;


namespace NORROFEN
{
   public class SmsTemplateDAL
    {
        #region constant stored Procedures
        const string s_proc_EmailSetting_GetByTenantId = "bulkEmailSetting_getByTenantId";
        #endregion
        #region Email Setting
        public static DataTable emailSettings_getbyTenantId(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, s_proc_EmailSetting_GetByTenantId, param).Tables[0];
            }
        }
        #endregion
    }
}
