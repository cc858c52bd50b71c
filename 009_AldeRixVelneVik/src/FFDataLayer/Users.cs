using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// The master log of the users' changes.
    /// </summary>
    public partial class Users : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_MASTERLOG_MANAGE = "MasterLog_Manage";

        public static int MasterLog(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_MASTERLOG_MANAGE, param);
        }
    }
}
