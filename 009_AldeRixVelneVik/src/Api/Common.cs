using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.Api
{
    /// <summary>
    /// Data access for the mobile API's common calls; each method runs its stored procedure.
    /// </summary>
    public class Common : DataProvider
    {
        private const string S_PROC_TENANTADMINDETAILS_GET = "Api_TenantAdminDetails_Get";
        private const string S_PROC_TRACKMODE_UPDATE = "Api_Trackmode_Update";
        private const string S_PROC_APILOG_UPDATE = "Api_ApiLog_Update";

        public static DataSet TenantAdminDetails_Get(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_TENANTADMINDETAILS_GET, param);
        }

        public static int Trackmode_Update(MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_TRACKMODE_UPDATE, param));
        }

        public static int ApiLog_Update(MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_APILOG_UPDATE, param));
        }
    }
}
