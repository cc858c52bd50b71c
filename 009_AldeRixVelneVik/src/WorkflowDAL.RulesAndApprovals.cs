using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The workflow rules, their linking, the request log links and the approval lists of QuavoLin's WorkflowBLL.
    /// </summary>
    public partial class WorkflowDAL
    {
        private const string S_PROC_INSERTWORKFLOWMASTER = "InsertWorkflowMaster";
        private const string S_PROC_INSERTWORKFLOWMASTERLINKING = "InsertWorkflowMasterLinking";
        private const string S_PROC_INSERTUPDATEWORKFLOWMASTERLINKING = "InsertUpdateWorkflowMasterLinking";
        private const string S_PROC_SETINACTIVEWORKFLOWMASTERLINKING = "SetInactiveWorkflowMasterLinking";
        private const string S_PROC_GETPENDINGAPPROVALS = "GetPendingApprovals";
        private const string S_PROC_GETPENDINGWFREQUESTCOUNT = "GetPendingWFRequestCount";
        private const string S_PROC_GETWORKFLOWMASTER = "GetWorkflowMaster";
        private const string S_PROC_UPDATEWORKFLOWMASTER = "UpdateWorkflowMaster";
        private const string S_PROC_UPDATEWORKFLOWMASTERLINKING = "UpdateWorkflowMasterLinking";
        private const string S_PROC_FUNGETWORKFLOWLIST_SEARCH = "FunGetWorkflowList_Search";
        private const string S_PROC_FUNUPDATESEQUENCE = "FunUpdateSequence";
        private const string S_PROC_FUNGETWORKFLOWREQUESTBYID = "FunGetWorkflowRequestByID";
        private const string S_PROC_INSERTWORKFLOWREQUESTLOG_LINK = "InsertWorkflowrequestLog_Link";
        private const string S_PROC_GET_WORKFLOWREQUESTLOG_LINK = "Get_WorkflowRequestLog_Link";
        private const string S_PROC_WORKFLOWREQUESTLOG_LINK_MAPRECEIPTDETAILS = "WorkflowRequestLog_Link_MapReceiptDetails";
        private const string S_PROC_WORKFLOWREQUEST_UPDATESTATUS = "WorkflowRequest_UpdateStatus";
        private const string S_PROC_WORKFLOWREQUESTLOG_LINK_UPDATESTATUS = "WorkflowRequestLog_Link_UpdateStatus";
        private const string S_PROC_GETWORKFLOWAPPROVALS = "GetworkFlowapprovals";

        /// <summary>
        /// Inserts a workflow rule and returns its id.
        /// </summary>
        public static int InsertWorkflowMaster(MySqlTransaction tran, MySqlParameter[] param)
        {
            // No row gives 0, and a NULL scalar throws InvalidCastException. An id above
            // 2147483647 throws OverflowException instead of being truncated.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERTWORKFLOWMASTER, param));
        }

        public static Int64 InsertWorkflowMasterLinking(MySqlTransaction tran, MySqlParameter[] param)
        {
            // The value is read as Int64 so link ids beyond the int range pass through. A missing
            // row still converts to 0.
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_INSERTWORKFLOWMASTERLINKING, param));
        }

        public static Int64 InsertUpdateWorkflowMasterLinking(MySqlTransaction tran, MySqlParameter[] param)
        {
            // The conversion is the same as for the plain linking insert. A 0 may mean the
            // procedure selected no row.
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_INSERTUPDATEWORKFLOWMASTERLINKING, param));
        }

        public static int SetInactiveWorkflowMasterLinking(MySqlTransaction tran, MySqlParameter[] param)
        {
            // This returns the affected count only. The caller's transaction decides whether the
            // deactivation is kept.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_SETINACTIVEWORKFLOWMASTERLINKING, param);
        }

        public static DataSet GetPendingApprovals(MySqlParameter[] param)
        {
            // Every result set is returned, and callers pick tables by the procedure's output
            // order.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETPENDINGAPPROVALS, param);
        }

        public static DataTable GetPendingWFRequestCount(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETPENDINGWFREQUESTCOUNT, param).Tables[0];
        }

        public static DataSet GetWorkflowMaster(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETWORKFLOWMASTER, param);
        }

        public static int UpdateWorkflowMaster(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEWORKFLOWMASTER, param);
        }

        public static Int64 UpdateWorkflowMasterLinking(MySqlTransaction tran, MySqlParameter[] param)
        {
            // ExecuteNonQuery's int count is widened to Int64 here. It is an affected-row count,
            // not a linking id like the insert methods return.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEWORKFLOWMASTERLINKING, param);
        }

        public static DataTable FunGetWorkflowList_Search(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FUNGETWORKFLOWLIST_SEARCH, param).Tables[0];
        }

        public static int FunUpdateSequence(MySqlParameter[] param)
        {
            // This runs outside any transaction, so each sequence change stands by itself even if
            // a rule update made in a transaction is rolled back.
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_FUNUPDATESEQUENCE, param);
        }

        public static DataTable FunGetWorkflowRequestByID(int RequestID)
        {
            // The parameter is matched by the name @RequestID, not by position, so that name must
            // match the procedure's parameter.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FUNGETWORKFLOWREQUESTBYID, new MySqlParameter("@RequestID", RequestID)).Tables[0];
        }

        /// <summary>
        /// Inserts a request log link and returns the scalar the procedure selects (the new link's id).
        /// </summary>
        public static object InsertWorkflowrequestLog_Link(MySqlTransaction tran, MySqlParameter[] param)
        {
            // The scalar is returned raw: null when the procedure selects no row, DBNull when it
            // selects NULL. The caller does the conversion.
            return SqlHelper.ExecuteScalar(tran, S_PROC_INSERTWORKFLOWREQUESTLOG_LINK, param);
        }

        public static DataSet Get_WorkflowRequestLog_Link(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GET_WORKFLOWREQUESTLOG_LINK, param);
        }

        public static int WorkflowRequestLog_Link_MapReceiptDetails(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_WORKFLOWREQUESTLOG_LINK_MAPRECEIPTDETAILS, param);
        }

        public static int WorkflowRequest_UpdateStatus(MySqlParameter[] param)
        {
            // Status changes here commit on their own, separate from this class's transactional
            // inserts.
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_WORKFLOWREQUEST_UPDATESTATUS, param);
        }

        public static int WorkflowRequestLog_Link_UpdateStatus(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_WORKFLOWREQUESTLOG_LINK_UPDATESTATUS, param);
        }

        /// <summary>
        /// The approvals the user may act on (all of them, or the one request asked for).
        /// </summary>
        public static DataSet GetworkFlowapprovalsDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETWORKFLOWAPPROVALS, param);
        }
    }
}
