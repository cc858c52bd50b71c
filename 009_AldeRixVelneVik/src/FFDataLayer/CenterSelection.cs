using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// The centers a user may select: by tenant and user, for the multi-club report, and all centers of a user.
    /// </summary>
    public partial class CenterSelection : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_CENTERSELECTION_GETALLTENANTUSERSWISE = "CenterSelection_GetALLTenantUsersWise";
        private const string S_PROC_CENTERSELECTION_GETALLTENANTMCR = "CenterSelection_GetALLTenantMCR";
        private const string S_PROC_USERSCENTER_GETALL = "UsersCenter_GetAll";

        /// <summary>
        /// Each method here returns the whole DataSet, so callers pick the table; the same-named
        /// Company method runs another procedure and keeps only the first table.
        /// </summary>
        public static DataSet Company_GetALLTenantUsersWise(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CENTERSELECTION_GETALLTENANTUSERSWISE, param);
        }

        public static DataSet Company_GetALLTenantMCR(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CENTERSELECTION_GETALLTENANTMCR, param);
        }

        public static DataSet UsersCenter_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERSCENTER_GETALL, param);
        }
    }
}
