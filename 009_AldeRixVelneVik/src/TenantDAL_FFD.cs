using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Tenants filtered by id, name, company and status.
    /// </summary>
    public partial class TenantDAL_FFD : DataProvider
    {
        private const string S_PROC_GYM_TENANT_GETALL = "Gym_Tenant_GetAll";

        public static DataTable Gym_Tenant_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GYM_TENANT_GETALL, param).Tables[0];
        }
    }
}
