using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public partial class Users
    {
        /// <summary>
        /// The user's row with the rights of his access template on the tenant (@userId, @tenantid).
        /// The caller owns the reader and closes it.
        /// </summary>
        public static MySqlDataReader GetUserDetails_WithAccessTemplatesRights_ByTenantId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(DataProvider.GetConnection(), "GetUserDetails_WithAccessTemplatesRights_ByTenantId", param);
        }
    }
}
