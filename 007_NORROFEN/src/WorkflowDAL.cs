/*
 * Reads and writes workflow requests, their approvals and the request log through eight stored
 * procedures. Read methods mostly open and dispose their own connection. The insert and
 * link-update methods take a MySqlTransaction, so several writes commit or roll back together, and
 * GetWorkFlowApprovalUsingReqId accepts either. The caller owns any transaction it passes: it
 * begins the transaction, passes it to each call in turn, then commits or rolls it back. Results
 * come back as tables, a DataSet, scalars, a row count or an open reader, depending on the
 * procedure.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;


namespace NORROFEN
{
    public class WorkflowDAL
    {
        #region Constant Stored Procedures

        private const string S_Proc_Workflow_GetAll_Center = "proc_Workflow_GetAll_Center";
        private const string S_PROC_WORKFLOWREQUEST_INSERT = "proc_WorkflowRequest_Insert";
        private const string S_Proc_getWorkflowapprovalwithrequestid = "Proc_getWorkflowapprovalwithrequestid";
        private const string S_Proc_cancel_refundRequest = "proc_cancel_refundRequest";
        private const string S_PROC_TBLWORKFLOWREQUESTLOG_GET = "PROC_TblWorkFlowRequestLog_GET";
        private const string S_PROC_TBLWORKFLOWREQUESTLOG_INSERT = "proc_TblWorkflowRequestLog_Insert";
        private const string S_PROC_TBLWORKFLOWREQUESTLOG_UPDATELINKS = "proc_TblWorkflowrequestLog_UpdateLinks";
        private const string S_PROC_WORKFLOWREQUESTBYID = "proc_workflowrequestByID";

        #endregion

        /// <summary>
        /// Returns the first table of the center workflow list; the connection is disposed after
        /// the fill.
        /// </summary>
        public static DataTable FunGetWorkflowList(MySqlParameter[] param)
        {
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {
                    return SqlHelper.ExecuteDataset(conn, S_Proc_Workflow_GetAll_Center, param)
                                    .Tables[0];
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }


        #region ApprovalProcess




        /// <summary>
        /// Converts the scalar with Convert.ToInt32 but returns it boxed as object, so callers
        /// unbox to int. A null scalar, as when the procedure selects nothing, becomes 0; DBNull
        /// throws.
        /// </summary>
        public static object InsertWorkflowRequest(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_WORKFLOWREQUEST_INSERT, param));
        }
        #endregion


        /// <summary>
        /// to get the details of the approver details
        /// </summary>
        /// <param name="prm"></param>
        /// <returns></returns>
        public static DataTable GetWorkFlowApprovalUsingReqId(MySqlParameter[] prm, MySqlTransaction tran)
        {

            // With no transaction, the read opens and disposes its own connection. With one, it
            // runs on the transaction's connection, so it sees rows that transaction has written
            // but not yet committed.
            if (tran == null)
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {
                    return SqlHelper.ExecuteDataset(conn, S_Proc_getWorkflowapprovalwithrequestid, prm).Tables[0];
                }
            }
            return SqlHelper.ExecuteDataset(tran, S_Proc_getWorkflowapprovalwithrequestid, prm).Tables[0];

        }

        /// <summary>
        /// to cancel the refund request
        /// </summary>
        /// <param name="prm"></param>
        /// <returns></returns>
        public static int CancelRefundRequest(MySqlParameter[] prm)
        {
            // The first selected cell is converted to int; a null scalar gives 0 and DBNull
            // throws.
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return Convert.ToInt32(SqlHelper.ExecuteScalar(conn, S_Proc_cancel_refundRequest, prm));
            }
        }


        //********* Workflow Request Log ***********

        public static DataSet Get_WorkflowRequestLog(MySqlParameter[] param)
        {
            // Returns the whole DataSet, keeping every result set the log procedure selects.
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_TBLWORKFLOWREQUESTLOG_GET, param);
            }
        }


        /// <summary>
        /// Unlike InsertWorkflowRequest, the scalar is returned unconverted: callers get the type
        /// the driver produced, or null when nothing was selected, and must convert it themselves.
        /// </summary>
        public static object InsertWorkflowrequestLog(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteScalar(tran, S_PROC_TBLWORKFLOWREQUESTLOG_INSERT, param);
        }





        /// <summary>
        /// Runs on the caller's transaction, so the link update commits or rolls back together with
        /// the other writes on it. Returns the ExecuteNonQuery count.
        /// </summary>
        public static int WorkflowrequestLog_UpdateLinks(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_TBLWORKFLOWREQUESTLOG_UPDATELINKS, param);
        }

        /// <summary>
        /// Passes a connection string and the id as a positional value rather than a
        /// MySqlParameter. The reader is returned open, for the caller to read and dispose.
        /// </summary>
        public static MySqlDataReader Get_RequestBy_RequestId(int RequestId)
        {
            return SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_WORKFLOWREQUESTBYID, RequestId);
        }



    }
}
