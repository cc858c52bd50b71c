using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    public partial class WorkflowDAL : DataProvider
    {
        private const string S_PROC_APPROVEWORKFLOWREQUEST = "FunApproveWorkflowRequest";
        private const string S_PROC_UPDATEWORKFLOWREQUEST = "FunUpdateWorkflowRequest";

        /// <summary>
        /// Sets the request's status, reason and approval date; returns the approved request.
        /// </summary>
        public static DataTable FunApproveWorkflowRequest(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_APPROVEWORKFLOWREQUEST, param).Tables[0];
        }

        /// <summary>
        /// Closes the request with the bill made for it; returns the number of requests updated.
        /// </summary>
        public static Int16 FunUpdateWorkflowRequest(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt16(SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEWORKFLOWREQUEST, param));
        }

        public static Int16 FunUpdateWorkflowRequest(MySqlParameter[] param)
        {
            return Convert.ToInt16(SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_UPDATEWORKFLOWREQUEST, param));
        }
    }
}
