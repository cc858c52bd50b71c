using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Centers, clients and their session owners, changed in bulk or one by one, with the change history.
    /// </summary>
    public partial class MassSessionOwnerDAL : DataProvider
    {
        private const string S_PROC_CENTER_GETALL_SESSIONOWNERCHANGE = "Center_GetAll_SessionOwnerChange";
        private const string S_PROC_CENTER_GETALLNEW_SESSIONOWNERCHANGE = "Center_GetAllNew_SessionOwnerChange";
        private const string S_PROC_MASSSESSIONOWNER_UPDATE = "MassSessionOwner_Update";
        private const string S_PROC_SELECTED_MASSSESSIOOWNER_UPDATE = "Selected_MassSessioOwner_Update";
        private const string S_PROC_SESSIONOWNER_UPDATE = "SessionOwner_Update";
        private const string S_PROC_SESSIONOWNERCHANGE_GETALL = "SessionOwnerChange_GetAll";
        private const string S_PROC_SESSIONOWNER_GETALL = "SessionOwner_GetAll";
        private const string S_PROC_CLIENT_GETALL_SESSIONOWNERCHANGE = "Client_GetAll_SessionOwnerChange";
        private const string S_PROC_SESSIONOWNER_HISTORY = "SessionOwner_History";
        private const string S_PROC_SESSIONOWNER_INFO_GET = "SessionOwner_Info_Get";

        public static DataTable Center_GetAll_SessionOwnerChange(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CENTER_GETALL_SESSIONOWNERCHANGE, param).Tables[0];
        }

        public static DataTable Center_GetAllNew_SessionOwnerChange(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CENTER_GETALLNEW_SESSIONOWNERCHANGE, param).Tables[0];
        }

        /// <summary>
        /// Unlike the two updates below, this one takes no transaction and runs on its own
        /// connection, so it cannot be rolled back with the caller's other work.
        /// </summary>
        public static DataTable MassSessionOwner_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MASSSESSIONOWNER_UPDATE, param).Tables[0];
        }

        /// <summary>
        /// The transaction comes first here, the reverse of IntegerationDAL's order. The update
        /// runs on the transaction's connection and stays uncommitted until the caller commits.
        /// </summary>
        public static DataTable Selected_MassSessioOwner_Update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_SELECTED_MASSSESSIOOWNER_UPDATE, param).Tables[0];
        }

        public static DataTable SessionOwner_Update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_SESSIONOWNER_UPDATE, param).Tables[0];
        }

        /// <summary>
        /// Reads outside the transaction of the updates above, so their changes show here only
        /// after commit. The whole DataSet is returned, and callers index its tables by position.
        /// </summary>
        public static DataSet SessionOwnerChange_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_SESSIONOWNERCHANGE_GETALL, param);
        }

        public static DataSet SessionOwnerGetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_SESSIONOWNER_GETALL, param);
        }

        public static DataSet Client_GetAll_SessionOwnerChange(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENT_GETALL_SESSIONOWNERCHANGE, param);
        }

        /// <summary>
        /// Only the first result set is kept.
        /// </summary>
        public static DataTable SessionOwner_History(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_SESSIONOWNER_HISTORY, param).Tables[0];
        }

        public static DataSet GetSessionOwnerInfo(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_SESSIONOWNER_INFO_GET, param);
        }
    }
}
