using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// The clubs of a tenant a user has access to (centralized club).
    /// </summary>
    public partial class CentralizedClub : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_CENTRALIZEDCLUB_GETALLTENANTUSERSWISE = "CentralizedClub_GetALLTenantUsersWise";

        public static DataTable Company_GetALLTenantUsersWise(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CENTRALIZEDCLUB_GETALLTENANTUSERSWISE, param).Tables[0];
        }
    }
}
