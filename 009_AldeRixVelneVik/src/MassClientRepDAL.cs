using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Centers, clients and their client representatives, changed in bulk or one by one, with the change history.
    /// </summary>
    public partial class MassClientRepDAL : DataProvider
    {
        private const string S_PROC_CLIENTREP_CENTER_GETALL = "ClientRep_Center_GetAll";
        private const string S_PROC_CLIENTREP_CENTER_GETALLNEW = "ClientRep_Center_GetAllNew";
        private const string S_PROC_CLIENTREP_UPDATE_UCL = "ClientRep_Update_Ucl";
        private const string S_PROC_MASSCLIENTREP_UPDATE = "MassClientRep_Update";
        private const string S_PROC_SELECTED_MASSCLIENTREP_UPDATE = "Selected_MassClientRep_Update";
        private const string S_PROC_CLIENTREP_UPDATE = "ClientRep_Update";
        private const string S_PROC_CLIENTREP_GETALL = "ClientRep_GetAll";
        private const string S_PROC_CLIENTREP_GETALLREPS = "ClientRep_GetAllReps";
        private const string S_PROC_CLIENTREP_CLIENT_GETALL = "ClientRep_Client_GetAll";
        private const string S_PROC_CLIENTREP_HISTORY = "ClientRep_History";
        private const string S_PROC_CLIENTREP_INFO_GET = "ClientRep_Info_Get";

        public static DataTable Center_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_CENTER_GETALL, param).Tables[0];
        }

        public static DataTable Center_GetAllNew(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_CENTER_GETALLNEW, param).Tables[0];
        }

        /// <summary>
        /// This is the only method here that returns the affected-row count. The other updates
        /// return the first result set their procedure selects.
        /// </summary>
        public static int ClientRep_Update_Ucl(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_CLIENTREP_UPDATE_UCL, param);
        }

        /// <summary>
        /// No transaction is passed, so the update runs on its own connection, outside any caller's
        /// transaction, and cannot be rolled back with the caller's other work. Tables[0] throws if
        /// the procedure selects nothing back.
        /// </summary>
        public static DataTable MassClientRep_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MASSCLIENTREP_UPDATE, param).Tables[0];
        }

        public static DataTable Selected_MassClientRep_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_SELECTED_MASSCLIENTREP_UPDATE, param).Tables[0];
        }

        public static DataTable ClientRep_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_UPDATE, param).Tables[0];
        }

        /// <summary>
        /// ClientRep_GetAll and ClientRepGetAll call different procedures (ClientRep_GetAll and
        /// ClientRep_GetAllReps). Both return every result set.
        /// </summary>
        public static DataSet ClientRep_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_GETALL, param);
        }

        public static DataSet ClientRepGetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_GETALLREPS, param);
        }

        public static DataSet Client_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_CLIENT_GETALL, param);
        }

        /// <summary>
        /// Only the first result set is kept; any further sets are dropped.
        /// </summary>
        public static DataTable ClientRep_History(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_HISTORY, param).Tables[0];
        }

        public static DataSet GetClientRepInfo(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREP_INFO_GET, param);
        }
    }
}
