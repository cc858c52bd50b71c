using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// A tenant's API integrations (settings, Fitternity) read and written through their procedures.
    /// </summary>
    public partial class IntegerationDAL : DataProvider
    {
        private const string S_PROC_INTEGERATION_GETALL = "Integeration_GetAll";
        private const string S_PROC_SETTINGTENANTINTEGERATION_SAVE = "SettingTenantIntegeration_Save";
        private const string S_PROC_FITTERNITY_ENABLE = "Fitternity_Enable";
        private const string S_PROC_FITTERNITY_UPDATE = "Fitternity_Update";
        private const string S_PROC_FITTERNITY_GET = "Fitternity_Get";
        private const string S_PROC_APIINTEGERATION_DISABLEENABLE = "ApiIntegeration_DisableEnable";

        /// <summary>
        /// Reads on its own connection, outside any transaction the write methods below are given,
        /// so it does not see their uncommitted changes. Tables[0] throws if the procedure returns
        /// no result set; a set with no rows comes back as an empty table.
        /// </summary>
        public static DataTable getallintegerationDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_INTEGERATION_GETALL, param).Tables[0];
        }

        /// <summary>
        /// Writes run on the caller's transaction, and the caller commits or rolls back. The int is
        /// the affected-row count, not an id.
        /// </summary>
        public static int SavesettingtenantintegerationDAL(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_SETTINGTENANTINTEGERATION_SAVE, param);
        }

        public static int EnablefitternityDAL(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_FITTERNITY_ENABLE, param);
        }

        public static int updatefitternityDAL(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_FITTERNITY_UPDATE, param);
        }

        public static DataTable getfitternityDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_FITTERNITY_GET, param).Tables[0];
        }

        public static int DisableEnableApiIntegerationDAL(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_APIINTEGERATION_DISABLEENABLE, param);
        }
    }
}
