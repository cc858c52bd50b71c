/*
 * Business-layer functions for approval workflows: they choose which configured workflow applies
 * to a refund or bill, record a workflow request, mail approval links to its approvers, and read,
 * log and update requests. SendRefundRequest drives the main path. FunGetElligibleWorkflow, which
 * reads rules through FunGetWorkflowList, picks the approvers. InsertWorkflowrequest stores the
 * request inside a transaction, a stored procedure attaches the refund JSON, and
 * SendEmailSMSLinkforApproval mails approvers through that same transaction before it is
 * committed. The other methods mostly turn their arguments into MySqlParameter arrays for
 * WorkflowDAL or SqlHelper, pass an optional caller-owned transaction along, and many of them
 * catch and rethrow exceptions.
 */
using AldeRix.CylaRio;
using NORROFEN;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Text;
using System.Threading;
using System.Web;

namespace PRITANIX
{
    /// <summary>
    /// Every member is static, and the only shared state is the three converter fields below.
    /// </summary>
    public class WorkflowBLL
    {
        /// <summary>
        /// Shared converters used by Get_RequestBy_RequestId to map reader columns. They follow
        /// Convert's rules, so ToI32 and ToDate throw on DBNull, while ToStr turns null or DBNull
        /// into an empty string.
        /// </summary>
        public static Func<object, int> ToI32 = (obj) => Convert.ToInt32(obj);
        public static Func<object, string> ToStr = (obj) => Convert.ToString(obj);
        public static Func<object, DateTime> ToDate = (obj) => Convert.ToDateTime(obj);

        /// <summary>
        /// Creates a pending refund workflow request for a bill, mails its approvers and returns a
        /// JSON string {t, success}: t tells whether it worked and success carries the message
        /// text. The approvers come from the refund workflow whose bill-amount range holds
        /// refundAmount. When no such workflow exists, nothing is written and t is false. All
        /// writes share one transaction, which is committed only after SendEmailSMSLinkforApproval
        /// returns.
        /// </summary>
        public static string SendRefundRequest(string tenantID, decimal refundAmount, string userId, string memberID, string status,
            string billNo, string refundReason, string contractId,
            string companyId, string cancelContract, string refund_Memberships_PosJson)
        {
            // The id of the inserted request, needed both by the procedure that attaches the JSON
            // and by the approver mail.
            long workflowRequestId = 0;
            // Declared outside the try so that the catch and finally blocks can dispose the
            // transaction and its connection, whichever step fails.
            MySqlTransaction SqlTranObj = null;
            MySqlConnection SqlConnObj = null;
            string reason = string.Empty;
            string approvaltype = string.Empty;
            // Stays empty unless a branch below sets it. If the connection is found closed just
            // before commit, nothing is committed and the method returns this empty string.
            var _Json = "";
            string successMessage = "Refund request sent successfully.";
            string failureMessage = "No workflow defined for given refund values.";
            try
            {
                // Only the refund amount is passed as a criterion. Discount "0", zero back days
                // and zero duration mean only bill-amount rules in the refund rule list can match.
                // The returned table holds one row per approver of the first matching workflow.
                using (var dt = FunGetElligibleWorkflow(Convert.ToInt32(tenantID), "0", 0, 0, Convert.ToDecimal(refundAmount),
                    0, "refund"))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Reason and approval type are read from the first row only.
                        // FunGetElligibleWorkflow writes the combined reason into row 0, and all
                        // its rows share one WorkflowID.
                        reason = Convert.ToString(dt.Rows[0]["reason"]);
                        approvaltype = Convert.ToString(dt.Rows[0]["ApprovalType"]);
                        // Approvers are written as XML, one users element per row holding the
                        // workflow id, approver and approval order. Two approvers, for example,
                        // give <approval><users>…</users><users>…</users></approval>.
                        StringBuilder sbappvalfor = new StringBuilder("<approval>");
                        foreach (DataRow _dr in dt.Rows)
                        {
                            sbappvalfor.Append("<users><workflowid>" + _dr["WorkflowID"] +
                                "</workflowid><approvedby>" + _dr["ApprovedBy"] +
                                "</approvedby><approvalorder>" + _dr["ApprovedByOrder"] + "</approvalorder></users>");
                        }
                        sbappvalfor.Append("</approval>");

                        using (TblWorkflowRequests _TblWrkflowReq = new TblWorkflowRequests())
                        {
                            // The transaction is opened only after a workflow is found, so the
                            // no-workflow path never touches a connection.
                            SqlTranObj = DataProvider.GetTransaction();
                            // The connection is kept separately so that finally can dispose it
                            // after the transaction.
                            SqlConnObj = SqlTranObj.Connection;

                            _TblWrkflowReq.CenterID = Convert.ToInt32(tenantID);
                            // Placeholder JSON. The refund's own JSON is stored afterwards by the
                            // procedure below, keyed by the new request id.
                            _TblWrkflowReq.JSON = "{data:0}";
                            _TblWrkflowReq.ApprovalType = approvaltype;
                            _TblWrkflowReq.CreatedDate = DateTime.Now;
                            _TblWrkflowReq.CreatedBy = Convert.ToInt32(userId);
                            _TblWrkflowReq.ApprovalFor = sbappvalfor.ToString();
                            _TblWrkflowReq.MemberID = Convert.ToInt32(memberID);
                            // StartDate is stored as text in day, abbreviated month, year form.
                            // CreatedDate and ExpiryDate are DateTime values, and both are set to
                            // the current time.
                            _TblWrkflowReq.StartDate = DateTime.Now.ToString("dd-MMM-yyyy");
                            _TblWrkflowReq.ReasonForApproval = reason;
                            _TblWrkflowReq.ExpiryDate = DateTime.Now;
                            _TblWrkflowReq.RequestType = "refund";
                            _TblWrkflowReq.Status = Convert.ToString(status);
                            _TblWrkflowReq.Amount = Convert.ToDecimal(refundAmount);
                            _TblWrkflowReq.BillNo = Convert.ToInt64(billNo);
                            _TblWrkflowReq.Reason = Convert.ToString(refundReason);
                            _TblWrkflowReq.RequestStatus = "pending";
                            // An empty or null contract id becomes 0 rather than NULL; the same
                            // rule applies to cancelContract below. Non-numeric text throws, which
                            // ends in the catch and returns the exception message.
                            if (string.IsNullOrEmpty(contractId)) _TblWrkflowReq.ContractID = 0;
                            else _TblWrkflowReq.ContractID = Convert.ToInt32(contractId);

                            if (string.IsNullOrEmpty(cancelContract)) _TblWrkflowReq.CancelContract = 0;
                            else _TblWrkflowReq.CancelContract = Convert.ToInt32(cancelContract);

                            // InsertWorkflowrequest returns the DAL result as an object, and that
                            // value is read here as the new request id.
                            workflowRequestId = Convert.ToInt64(InsertWorkflowrequest(SqlTranObj, _TblWrkflowReq));

                            // Ties the request to the bill and stores the per-membership refund
                            // JSON inside the same transaction, so it is committed or discarded
                            // together with the insert.
                            var result = SqlHelper.ExecuteScalar(SqlTranObj, "proc_updte_tblworkflowrequests_refund_membership_PosJson",
                             new MySqlParameter("p_billid", billNo),
                             new MySqlParameter("p_requestid", workflowRequestId),
                              new MySqlParameter("p_refund_membership_pos_Json", refund_Memberships_PosJson)
                            );
                            int returnId = Convert.ToInt32(result ?? 0);

                            // Runs on the open transaction so that the approver lookup can see the
                            // request just inserted but not yet committed. Its exceptions are
                            // absorbed inside it, so a mail problem does not stop the commit
                            // below.
                            SendEmailSMSLinkforApproval(SqlTranObj, workflowRequestId, Convert.ToInt32(tenantID),
                                Convert.ToInt32(companyId), Convert.ToInt32(userId));

                            // The commit happens only while the connection is still open, and the
                            // success JSON is produced only after the commit.
                            if (SqlTranObj != null)
                            {
                                if (SqlTranObj.Connection.State != ConnectionState.Closed)
                                {
                                    SqlTranObj.Commit();
                                    _Json = JsonConvert.SerializeObject(new { t = true, success = successMessage });
                                }
                            }
                        }
                    }
                    else
                    {
                        // No eligible workflow was found: t is false and the fixed failure text
                        // goes in the success field.
                        _Json = JsonConvert.SerializeObject(new { t = false, success = failureMessage});
                    }
                }
            }
            catch (Exception ex)
            {
                // The transaction is disposed without being committed, so none of its writes are
                // committed.
                if (SqlTranObj != null)
                {
                    if (SqlTranObj.Connection.State != ConnectionState.Closed)
                    {
                        if (SqlTranObj != null) SqlTranObj.Dispose();
                    }
                }
                // The failure is reported inside the JSON instead of being thrown, so callers
                // learn of errors only through t=false and the message.
                _Json = JsonConvert.SerializeObject(new {t=false, success = ex.Message });
            }
            finally
            {
                // Runs on every path and disposes the transaction and connection, even after a
                // commit or after the catch has already disposed the transaction.
                if (SqlTranObj != null)
                {
                    if (SqlTranObj != null) SqlTranObj.Dispose();
                }
                if (SqlConnObj != null) SqlConnObj.Dispose();
            }
            return _Json;
        }

        #region Refund Request Cancellation

        /// <summary>
        /// Cancels a refund workflow request and returns status text: the success text when the DAL
        /// reports a positive count, otherwise the failure text. Only requestId is sent to the
        /// database.
        /// </summary>
        public static string CancelRefundRequest(string tenantId, string userId, string requestId)
        {
            var message = string.Empty;
            try
            {
                var result = WorkflowDAL.CancelRefundRequest
                    (new MySqlParameter[] { new MySqlParameter("P_RequestID", requestId) });

                if(result > 0)
                {
                    message = "cancelled successfully.";
                }
                else
                {
                    message = "unable to cancelled.";
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            return message;
        }

        #endregion
        /// <summary>
        /// Picks the workflow that applies to a set of values and returns its approver rows, or an
        /// empty table when nothing matches. Rows from FunGetWorkflowList are scanned in order. For
        /// each attribute (discount, backdated, billamount, billduration), the first row whose
        /// range contains the input records a reason, and the first row to match anything fixes the
        /// chosen WorkflowID. Campaign rows are skipped, and inputs of 0 or less never match.
        /// </summary>
        public static System.Data.DataTable FunGetElligibleWorkflow(int centerid, string discount, int backdays, int campaignid, decimal billamount,
     int billduration, string StrPriModuleNAme)
        {
            DataTable dtWorkFlowList = new DataTable();
            // An unbound DataView has Count 0, and that is what marks that no workflow has been
            // chosen yet.
            DataView dtvElligibleWorkflow = new DataView();
            DataTable dtNewElligibleWorkflow = new DataTable();
            string dicountreason = "";
            string backdatedreason = "";
            string billamountreason = "";
            string billdurationreason = "";
            try
            {

                // The module name selects which rules are loaded. Its lowercase form also drives
                // the early exits below.
                dtWorkFlowList = FunGetWorkflowList(centerid, StrPriModuleNAme);
                if (dtWorkFlowList.Rows.Count > 0)
                {
                    // Added to the source table so that ToTable below can project it. It stays
                    // empty until row 0 of the result is filled.
                    dtWorkFlowList.Columns.Add("reason");
                    foreach (DataRow dr in dtWorkFlowList.Rows)
                    {
                        // Stops early once both attributes relevant to the module have matched:
                        // discount and backdated for billing, bill amount and duration for refund.
                        // Any other module scans every row.
                        if (backdatedreason != "" && dicountreason != "" && StrPriModuleNAme.ToLower() == "billing")
                            break;
                        if (billamountreason != "" && billdurationreason != "" && StrPriModuleNAme.ToLower() == "refund")
                            break;
                        // Each reason string is set only once, so later rows with the same
                        // attribute cannot overwrite the first match.
                        if (Convert.ToString(dr["AttributeName"]).ToLower() == "discount" && string.IsNullOrEmpty(dicountreason) &&
                            Convert.ToDecimal(discount) > 0)
                        {

                            // Both bounds are inclusive. With MinValue 10 and MaxValue 20,
                            // discounts of 10 and 20 both match, while 20.5 does not.
                            if (Convert.ToDecimal(discount) >= Convert.ToDecimal(dr["MinValue"]) &&
                                Convert.ToDecimal(discount) <= Convert.ToDecimal(dr["MaxValue"]) && Convert.ToDecimal(discount) > 0)
                            {
                                dicountreason = string.Format("Discount({0}) is between {1} and {2} in Workflow({3})", discount, Convert.ToDecimal(dr["MinValue"]),
                                 Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                // Only the first matching row of any attribute chooses the
                                // workflow. Later matches from other workflows still add their
                                // reasons but keep this filter. The filter keeps every row of that
                                // WorkflowID, one per approver.
                                if (dtvElligibleWorkflow.Count == 0)
                                {
                                    dtvElligibleWorkflow = new DataView(dtWorkFlowList);
                                        dtvElligibleWorkflow.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                }
                            }

                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "backdated" && backdays > 0 &&
                            string.IsNullOrEmpty(backdatedreason))
                        {
                            if (backdays >= Convert.ToInt32(dr["MinValue"]) && backdays <= Convert.ToInt32(dr["MaxValue"]))
                            {
                                backdatedreason = string.Format("Backdated days({0}) is between {1} and {2} in Workflow({3})", backdays, Convert.ToDecimal(dr["MinValue"]),
                                 Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                if (dtvElligibleWorkflow.Count == 0)
                                {
                                    dtvElligibleWorkflow = new DataView(dtWorkFlowList);
                                        dtvElligibleWorkflow.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                }
                            }
                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "campaign")
                        {
                            // Campaign rules are never evaluated, and campaignid is not read
                            // anywhere in this method.
                            continue;
                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "billamount")
                        {
                            // The bill amount is compared against bounds converted to Int32, while
                            // the reason text shows those bounds converted to decimal.
                            if (billamount > 0 && string.IsNullOrEmpty(billamountreason))
                            {
                                // For an amount of 2500 and a row with MinValue 1000 and MaxValue
                                // 5000, the amount lies in range, so this row's Name appears in
                                // the bill-amount reason.
                                if (billamount >= Convert.ToInt32(dr["MinValue"]) && billamount <= Convert.ToInt32(dr["MaxValue"]))
                                {
                                    billamountreason = string.Format("Bill amount({0}) is between {1} and {2} in Workflow({3})", billamount, Convert.ToDecimal(dr["MinValue"]),
                                     Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                    if (dtvElligibleWorkflow.Count == 0)
                                    {
                                        dtvElligibleWorkflow = new DataView(dtWorkFlowList);
                                            dtvElligibleWorkflow.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                    }
                                }
                            }
                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "billduration")
                        {
                            // Bill duration uses the same inclusive-range rule with integer bounds
                            // and is also recorded only for its first match.
                            if (billduration > 0 && string.IsNullOrEmpty(billdurationreason))
                            {
                                if (billduration >= Convert.ToInt32(dr["MinValue"]) && billduration <= Convert.ToInt32(dr["MaxValue"]))
                                {
                                    billdurationreason = string.Format("Bill duration({0}) is between {1} and {2} in Workflow({3})", billduration, Convert.ToDecimal(dr["MinValue"]),
                                     Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                    if (dtvElligibleWorkflow.Count == 0)
                                    {
                                        dtvElligibleWorkflow = new DataView(dtWorkFlowList);
                                            dtvElligibleWorkflow.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                    }

                                }
                            }
                        }

                    }
                }
                // ToTable(true, …) keeps the distinct combinations of the five listed columns and
                // drops all other columns. The four reasons are joined with commas into row 0
                // only, keeping empty slots. A match on bill amount alone therefore gives ",,Bill
                // amount(...) ...,", and the other rows get no reason.
                if (dtvElligibleWorkflow.Count > 0)
                {
                    dtNewElligibleWorkflow = dtvElligibleWorkflow.ToTable(true, "WorkflowID", "ApprovedBy", "ApprovedByOrder", "ApprovalType", "reason");
                    dtNewElligibleWorkflow.Rows[0]["reason"] = dicountreason + "," + backdatedreason + "," + billamountreason + "," + billdurationreason;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtNewElligibleWorkflow;
        }
        /// <summary>
        /// Loads the workflow rule rows for a center and module through WorkflowDAL.
        /// FunGetElligibleWorkflow reads AttributeName, MinValue, MaxValue, Name and WorkflowID
        /// from them, and ApprovedBy, ApprovedByOrder and ApprovalType afterwards.
        /// </summary>
        public static System.Data.DataTable FunGetWorkflowList(int IntPriCenterID, string StrPriModuleName)
        {
            MySqlParameter[] oParam = new MySqlParameter[2];
            try
            {
                oParam[0] = new MySqlParameter("@CenterID", IntPriCenterID);
                oParam[1] = new MySqlParameter("@ModuleName", StrPriModuleName);
                oParam[0].Value = IntPriCenterID;
                oParam[1].Value = StrPriModuleName;
                return WorkflowDAL.FunGetWorkflowList(oParam);
            }
            catch (Exception ex)
            {
              
                throw ex;
            }
            finally
            {
                oParam = null;
            }
        }
        /// <summary>
        /// Maps a TblWorkflowRequests onto the 18 insert parameters, runs the insert inside the
        /// caller's transaction and returns the DAL result unchanged. SendRefundRequest reads that
        /// result as the new request id.
        /// </summary>
        public static object InsertWorkflowrequest(
            MySqlTransaction tran, TblWorkflowRequests TblWorkflowRequest)
        {
            try
            {
                MySqlParameter[] oParam1 = new MySqlParameter[18];
                oParam1[0] = new MySqlParameter("@CenterID", TblWorkflowRequest.CenterID);
                // An empty or null string, or a nullable value with no value, is sent as DBNull,
                // so the column becomes NULL rather than an empty string.
                oParam1[1] = new MySqlParameter("@JSON", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.JSON)) ? (object)Convert.ToString(TblWorkflowRequest.JSON) : DBNull.Value);
                oParam1[2] = new MySqlParameter("@ApprovalType", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.ApprovalType)) ? (object)Convert.ToString(TblWorkflowRequest.ApprovalType) : DBNull.Value);
                oParam1[3] = new MySqlParameter("@CreatedDate", TblWorkflowRequest.CreatedDate.HasValue ? (object)Common.ToDateTime(TblWorkflowRequest.CreatedDate) : DBNull.Value);
                oParam1[4] = new MySqlParameter("@CreatedBy", TblWorkflowRequest.CreatedBy.HasValue ? (object)TblWorkflowRequest.CreatedBy : DBNull.Value);
                oParam1[5] = new MySqlParameter("@ApprovalFor", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.ApprovalFor)) ? (object)Convert.ToString(TblWorkflowRequest.ApprovalFor) : DBNull.Value);
                oParam1[6] = new MySqlParameter("@MemberID", TblWorkflowRequest.MemberID.HasValue ? (object)TblWorkflowRequest.MemberID : DBNull.Value);
                oParam1[7] = new MySqlParameter("@StartDate", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.StartDate)) ? (object)Convert.ToString(TblWorkflowRequest.StartDate) : DBNull.Value);
                // ReasonForApproval is the exception: an empty or null reason is sent as an empty
                // string, never as NULL.
                oParam1[8] = new MySqlParameter("@ReasonForApproval", (string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.ReasonForApproval)) ? "" : Convert.ToString(TblWorkflowRequest.ReasonForApproval)));
                oParam1[9] = new MySqlParameter("@ExpiryDate", TblWorkflowRequest.ExpiryDate.HasValue ? (object)Common.ToDateTime(TblWorkflowRequest.ExpiryDate) : DBNull.Value);
                oParam1[10] = new MySqlParameter("@RequestType", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.RequestType)) ? (object)Convert.ToString(TblWorkflowRequest.RequestType) : DBNull.Value);
                oParam1[11] = new MySqlParameter("@Status", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.Status)) ? (object)Convert.ToString(TblWorkflowRequest.Status) : DBNull.Value);
                oParam1[12] = new MySqlParameter("@Amount", (TblWorkflowRequest.Amount.HasValue ? (object)TblWorkflowRequest.Amount : DBNull.Value));
                oParam1[13] = new MySqlParameter("@BillNo", (TblWorkflowRequest.BillNo.HasValue ? (object)TblWorkflowRequest.BillNo : DBNull.Value));
                oParam1[14] = new MySqlParameter("@Reason", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.Reason))
                    ? (object)Convert.ToString(TblWorkflowRequest.Reason) : DBNull.Value);
                oParam1[15] = new MySqlParameter("@RequestStatus", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.RequestStatus)) ?
                    (object)Convert.ToString(TblWorkflowRequest.RequestStatus) : DBNull.Value);
                // ContractID and CancelContract are passed as they are, with no NULL mapping.
                // SendRefundRequest already turns missing values into 0.
                oParam1[16] = new MySqlParameter("@ContractId", TblWorkflowRequest.ContractID);
                oParam1[17] = new MySqlParameter("@CancelContract", TblWorkflowRequest.CancelContract);

                return WorkflowDAL.InsertWorkflowRequest(tran, oParam1);
            }
            catch (Exception ex)
            {
               
                throw ex;
            }
        }

        /// <summary>
        /// Fetches the approval rows of a request through WorkflowDAL, passing the caller's
        /// transaction along.
        /// </summary>
        public static System.Data.DataTable GetWorkFlowApprovalUsingReqId(string tenantId, string companyId,
            string requestId, MySqlTransaction tran)
        {
            MySqlParameter[] oParams = new MySqlParameter[3];
            oParams[0] = new MySqlParameter("@Tenantid", tenantId);
            oParams[1] = new MySqlParameter("@CompanyId", companyId);
            oParams[2] = new MySqlParameter("@Requestid", requestId);
            return WorkflowDAL.GetWorkFlowApprovalUsingReqId(oParams, tran);
        }

        /// <summary>
        /// Mails each approver of a request a link to the approval page. Approver rows come from
        /// Proc_getWorkflowapprovalwithrequestid. When ApprovalType is "order", the loop stops
        /// early, as explained below. The link is built from the current HTTP request, so this must
        /// run during a web request. Any exception is caught here and only disposes the table;
        /// nothing is returned or rethrown.
        /// </summary>
        public static void SendEmailSMSLinkforApproval(MySqlTransaction tran, long requestid, int Tenantid, int Companyid, int apruserid)
        {
            System.Data.DataTable _dtAppUsers = new System.Data.DataTable();
            try
            {
                MySqlParameter[] parametersuser = 
                { 
                    new MySqlParameter("@Tenantid", Tenantid), 
                    new MySqlParameter("@CompanyId", Companyid),
                    new MySqlParameter("@Requestid",requestid),
                };

                // With a transaction, the lookup sees rows the caller has written but not yet
                // committed. Without one, a fresh connection is opened here and disposed after the
                // query.
                if (tran != null)
                {
                    // Only the first result table is used.
                    _dtAppUsers = SqlHelper.ExecuteDataset(tran, "Proc_getWorkflowapprovalwithrequestid", parametersuser).Tables[0];
                }
                else
                {
                    using (MySqlConnection conn = DataProvider.GetConnection())
                    {
                        _dtAppUsers = SqlHelper.ExecuteDataset(conn, "Proc_getWorkflowapprovalwithrequestid", parametersuser).Tables[0];
                    }
                }

                if (_dtAppUsers.Rows.Count > 0)
                {
                    for (int i = 0; i < _dtAppUsers.Rows.Count; i++)
                    {
                        // The body starts with the approver name from the Approvedby column. The
                        // link appended next differs only in its path prefix, which is chosen by
                        // the request's host.
                        string body = "Dear " + Convert.ToString(_dtAppUsers.Rows[i]["Approvedby"]) + " <br><br> Kindly click  below  link to  approved or reject Worflow  <br><br>";
                        // A localhost request uses the /ffwebapp path, one other named host uses
                        // /FCM, and every other host uses the site root. The query always carries
                        // the tenant id, pagevalue=108 and the request id.
                        if (HttpContext.Current.Request.Url.Host == "localhost")
                        {
                            body = body + HttpContext.Current.Request.Url.Scheme + "://"
                                + HttpContext.Current.Request.Url.Authority + "/ffwebapp/Workflow/WorkFlowApprovals.aspx?tenantid="
                                + Tenantid + "&pagevalue=108&requestid=" + requestid + "" ?? "";
                        }
                        else if (HttpContext.Current.Request.Url.Host == "192.168.1.2")
                        {
                            body = body + HttpContext.Current.Request.Url.Scheme + "://"
                              + HttpContext.Current.Request.Url.Authority + "/FCM/Workflow/WorkFlowApprovals.aspx?tenantid="
                              + Tenantid + "&pagevalue=108&requestid=" + requestid + "" ?? "";
                        }
                        else
                        {
                            body = body + HttpContext.Current.Request.Url.Scheme + "://"
                               + HttpContext.Current.Request.Url.Authority + "/Workflow/WorkFlowApprovals.aspx?tenantid="
                               + Tenantid + "&pagevalue=108&requestid=" + requestid + "" ?? "";
                        }
                        // user_userid identifies this approver. The provider sender receives it as
                        // MemberId, and the ordered stop check below compares it with apruserid.
                        int appruserid = Convert.ToInt32(_dtAppUsers.Rows[i]["user_userid"]);
                        var userEmail = Convert.ToString(_dtAppUsers.Rows[i]["user_emailid"]);
                        string subject = "Request for " + Convert.ToString(_dtAppUsers.Rows[i]["workflowname"])
                            + " Workflow for  Member " + Convert.ToString(_dtAppUsers.Rows[i]["MemberName"]) + "(" + Convert.ToString(_dtAppUsers.Rows[i]["MemberID"]) + ")";

                        System.Data.DataTable _dt = new System.Data.DataTable();
                        MySqlParameter[] param = { 
                                             new MySqlParameter("@tenantid", Tenantid)
                                            
                                                 };
                        // Tenant email settings are read again for each approver. When no settings
                        // row exists, the parameter-based threaded sender further down is used.
                        _dt = SMSTemplateBLL.emailSettings_getbyTenantId(param);

                        // An approver without an email address gets no mail but still takes part
                        // in the ordered stop check.
                        if (!string.IsNullOrEmpty(userEmail))
                        {
                            if (_dt.Rows.Count > 0)
                            {

                                // Only when the tenant's active provider equals this specific name
                                // is the provider sender used. It runs synchronously, with sender,
                                // credentials and setting id taken from the settings row. Any
                                // other provider value falls back to the threaded sender.
                                if (Convert.ToString(_dt.Rows[0]["bese_activeProvider"]).ToLower() == "alderix")
                                {
                                    PRITANIX.OTP.SendEmail_Mandrill obj = new OTP.SendEmail_Mandrill();
                                    obj.To_EmailID = userEmail;
                                    obj.Body = body;
                                    obj.Subject = subject;
                                    obj.Tenantid = Convert.ToInt32(Tenantid);
                                    obj.From_EmailID = Convert.ToString(_dt.Rows[0]["bese_userid"]);
                                    obj.From_Name = Convert.ToString(_dt.Rows[0]["bese_fromname"]);
                                    obj.SubAccount = Convert.ToString(_dt.Rows[0]["bese_fromId"]);
                                    obj.TemplateId = 0;
                                    obj.SubTemplateId = 0;
                                    obj.LanguageID = 1;
                                    obj.pagename = "WorkFlow Request";
                                    obj.Password = Convert.ToString(_dt.Rows[0]["bese_password"]);
                                    obj.settingId = Convert.ToInt32(_dt.Rows[0]["bese_settingid"]);
                                    obj.MemberId = appruserid;
                                    obj.IsMember = false;
                                    // The requester id from the approver row, not apruserid, is
                                    // recorded as the logged-in user for this send.
                                    obj.LogInUserId = Convert.ToInt32(_dtAppUsers.Rows[i]["Requestedbyid"]);

                                    obj.SendEmail();
                                }
                                else
                                {
                                    DataTable mailParams = new DataTable();
                                    // The sender address comes from the tenant's MailParam
                                    // parameters. The last row whose PRM_Text is "fromid",
                                    // compared case-insensitively, wins, and the address stays
                                    // empty when no such row exists.
                                    mailParams = HelperBLL.get_gymParameter("MailParam", false, Convert.ToString(Tenantid));
                                    string _fromId = "";
                                    if (_dtAppUsers.Rows.Count > 0)
                                    {
                                        foreach (DataRow dr in mailParams.Rows)
                                        {
                                            if (dr["PRM_Text"].ToString().ToLower() == "fromid")
                                            {
                                                _fromId = dr["prm_value"].ToString();
                                            }
                                        }
                                    }

                                    GripThreadingBLL obj = new GripThreadingBLL();
                                    obj.EmailID = userEmail;
                                    obj.MailContent = body;
                                    obj.MailHeader = subject;
                                    obj.MailTenantID = Convert.ToString(Tenantid);
                                    obj.MailFromId = _fromId;

                                    // The mail is sent on a new thread, so this loop does not wait
                                    // for delivery, and errors raised on that thread are not
                                    // caught by this method's catch.
                                    Thread trMail = new Thread(new ThreadStart(obj.SendMailWithoutSMTP));
                                    trMail.Start();

                                    body = "";
                                }
                            }
                            else
                            {
                                // No settings row exists for the tenant, so the same threaded
                                // fallback as above is used.
                                DataTable mailParams = new DataTable();
                                mailParams = HelperBLL.get_gymParameter("MailParam", false, Convert.ToString(Tenantid));
                                string _fromId = "";
                                if (_dtAppUsers.Rows.Count > 0)
                                {
                                    foreach (DataRow dr in mailParams.Rows)
                                    {
                                        if (dr["PRM_Text"].ToString().ToLower() == "fromid")
                                        {
                                            _fromId = dr["prm_value"].ToString();
                                        }
                                    }
                                }

                                GripThreadingBLL obj = new GripThreadingBLL();
                                obj.EmailID = userEmail;
                                obj.MailContent = body;
                                obj.MailHeader = subject;
                                obj.MailTenantID = Convert.ToString(Tenantid);
                                obj.MailFromId = _fromId;

                                Thread trMail = new Thread(new ThreadStart(obj.SendMailWithoutSMTP));
                                trMail.Start();

                                body = "";
                            }
                        }

                        // ApprovalType is read from the first row on every iteration. In order
                        // mode, the loop stops after mailing the first row with status 0, or after
                        // the row for apruserid that sits at its own position (ApprovalOrder − 1
                        // equals i). For example, statuses 1, 0, 0 mail rows 0 and 1 only.
                        if (Convert.ToString(_dtAppUsers.Rows[0]["ApprovalType"]).ToLower().Trim() == "order")
                        {
                            if (Convert.ToInt32(_dtAppUsers.Rows[i]["status"]) == 0)
                                break;
                            else if (Convert.ToInt32(_dtAppUsers.Rows[i]["user_userid"]) == apruserid
                                  && (Convert.ToInt32(_dtAppUsers.Rows[i]["ApprovalOrder"]) - 1) == i)
                                break; //case where user approved or rejected. we will not iterate furhter
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Failures end here, so callers such as SendRefundRequest carry on and can still
                // commit.
                _dtAppUsers.Dispose();
            }
        }

        /// <summary>
        /// Reads workflow request log entries by id, tenant, member, request, type, status and a
        /// reference date, and returns the DAL's DataSet. CurrentDate may be null and is passed
        /// through as given.
        /// </summary>
        public static DataSet Get_WorkflowRequestLog(TblWorkflowRequestLog oTblWorkflowRequestLog, DateTime? CurrentDate)
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] oParam = new MySqlParameter[7];
                oParam[0] = new MySqlParameter("@ID", SqlDbType.BigInt);
                oParam[1] = new MySqlParameter("@Tenantid", SqlDbType.BigInt);
                oParam[2] = new MySqlParameter("@MemberID", SqlDbType.BigInt);
                oParam[3] = new MySqlParameter("@RequestID", SqlDbType.BigInt);
                oParam[4] = new MySqlParameter("@RequestType", MySqlDbType.VarChar, 255);
                oParam[5] = new MySqlParameter("@CurrentDate", MySqlDbType.DateTime);
                oParam[6] = new MySqlParameter("@Status", MySqlDbType.VarChar);

                // Each parameter's Value is set explicitly from the log object after construction.
                // The order of names and values must stay aligned with what the DAL procedure
                // expects.
                oParam[0].Value = oTblWorkflowRequestLog.Id;
                oParam[1].Value = oTblWorkflowRequestLog.Tenantid;
                oParam[2].Value = oTblWorkflowRequestLog.MemberID;
                oParam[3].Value = oTblWorkflowRequestLog.RequestID;
                oParam[4].Value = oTblWorkflowRequestLog.RequestType;
                oParam[5].Value = CurrentDate;
                oParam[6].Value = oTblWorkflowRequestLog.Status;

                ds = WorkflowDAL.Get_WorkflowRequestLog(oParam);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Writes one request-log row, holding links, start and expiry dates, mobile number and
        /// request count, inside the caller's transaction. It returns the DAL result unchanged.
        /// </summary>
        public static object InsertWorkflowrequestLog(MySqlTransaction tran, TblWorkflowRequestLog oTblWorkflowRequestLog)
        {
            try
            {
                MySqlParameter[] oParam1 = new MySqlParameter[13];
                oParam1[0] = new MySqlParameter("@Tenantid", oTblWorkflowRequestLog.Tenantid);
                oParam1[1] = new MySqlParameter("@MemberID", oTblWorkflowRequestLog.MemberID);
                oParam1[2] = new MySqlParameter("@RequestType", oTblWorkflowRequestLog.RequestType);
                oParam1[3] = new MySqlParameter("@ActualLink", oTblWorkflowRequestLog.ActualLink);
                oParam1[4] = new MySqlParameter("@ShortLink", oTblWorkflowRequestLog.ShortLink);
                oParam1[5] = new MySqlParameter("@StartDate", oTblWorkflowRequestLog.StartDate);
                oParam1[6] = new MySqlParameter("@ExpiryDate", oTblWorkflowRequestLog.ExpiryDate);
                oParam1[7] = new MySqlParameter("@CreatedBy", oTblWorkflowRequestLog.CreatedBy);
                oParam1[8] = new MySqlParameter("@CreatedDate", oTblWorkflowRequestLog.CreatedDate);
                oParam1[9] = new MySqlParameter("@Status", oTblWorkflowRequestLog.Status);
                oParam1[10] = new MySqlParameter("@RequestID", oTblWorkflowRequestLog.RequestID);
                oParam1[11] = new MySqlParameter("@MobileNo", oTblWorkflowRequestLog.MobileNo);
                oParam1[12] = new MySqlParameter("@RequestCount", oTblWorkflowRequestLog.RequestCount);
                return WorkflowDAL.InsertWorkflowrequestLog(tran, oParam1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Changes only ActualLink and ShortLink of the log row with the given Id, inside the
        /// caller's transaction, and returns the DAL's integer result.
        /// </summary>
        public static int WorkflowrequestLog_UpdateLinks(MySqlTransaction tran, TblWorkflowRequestLog oTblWorkflowRequestLog)
        {
            try
            {
                MySqlParameter[] oParam1 = new MySqlParameter[3];
                oParam1[0] = new MySqlParameter("@ActualLink", oTblWorkflowRequestLog.ActualLink);
                oParam1[1] = new MySqlParameter("@ShortLink", oTblWorkflowRequestLog.ShortLink);
                oParam1[2] = new MySqlParameter("@Id", oTblWorkflowRequestLog.Id);
                return WorkflowDAL.WorkflowrequestLog_UpdateLinks(tran, oParam1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs proc_insert_TblWorkflowRequests_tblworkflowrequestlink with tenant, member,
        /// creator, bill id and freeze amount inside the caller's transaction. Its scalar result is
        /// returned as Int32, or 0 when the result is null.
        /// </summary>
        public static int GetRefundRequestId(MySqlTransaction tran, int tenantid, int memberId, int ChargeFreezebillId,
            decimal freezeChageAmount, int userid)
        {
            MySqlParameter[] parameters = new MySqlParameter[5]{
                            new MySqlParameter("p_Tenantid", tenantid),
                            new MySqlParameter("p_MemberId", memberId),
                            new MySqlParameter("p_CreatedBy", userid),
                            new MySqlParameter("p_Billid", ChargeFreezebillId),
                            new MySqlParameter("p_FreezeAmt", freezeChageAmount),
                        };

            var result = SqlHelper.ExecuteScalar(tran, "proc_insert_TblWorkflowRequests_tblworkflowrequestlink", parameters);
            return Convert.ToInt32(result ?? 0);
        }

        /// <summary>
        /// Request Id
        /// </summary>
        public static TblWorkflowRequests Get_RequestBy_RequestId(int RequestId)
        {
            // Reads a single request into a TblWorkflowRequests. A missing id throws, and only the
            // first row is read.
            using (MySqlDataReader sdr = WorkflowDAL.Get_RequestBy_RequestId(RequestId))
            {
                if (!sdr.HasRows)
                {
                    throw new Exception("RequestId not found");
                }
                // Columns are converted with Convert, so every non-string column, ApprovalDate
                // included, must be non-null or the conversion throws. String columns become empty
                // when they hold no value.
                sdr.Read();
                return new TblWorkflowRequests
                {
                    RequestID = ToI32(sdr["RequestID"]),
                    CenterID = ToI32(sdr["CenterID"]),
                    MemberID = ToI32(sdr["MemberID"]),
                    WorkflowID = ToI32(sdr["WorkflowID"]),
                    ApprovalType = ToStr(sdr["ApprovalType"]),
                    RequestStatus = ToStr(sdr["RequestStatus"]),
                    ApprovalDate = ToDate(sdr["ApprovalDate"]),
                    CreatedDate = ToDate(sdr["CreatedDate"]),
                    CreatedBy = ToI32(sdr["CreatedBy"]),
                    StartDate = ToStr(sdr["StartDate"]),
                    ReasonForApproval = ToStr(sdr["ReasonForApproval"]),
                    BillNo = Convert.ToInt64((sdr["BillNo"])),
                    ExpiryDate = ToDate(sdr["ExpiryDate"]),
                    RequestType = ToStr(sdr["RequestType"]),
                    Status = ToStr(sdr["Status"]),
                    Amount = Convert.ToDecimal((sdr["Amount"])),
                    ReferenceKey = ToStr(sdr["ReferenceKey"]),
                    Reason = ToStr(sdr["Reason"]),
                    JSON = ToStr(sdr["JSON"]),
                    Razorpay_suscriptionid = ToStr(sdr["Razorpay_suscriptionid"]),
                };
            }
        }

        /// <summary>
        /// Records a decision (status, reason, approval date) for the record IntPriID inside the
        /// caller's transaction, and returns the table produced by the explicitly qualified DAL.
        /// </summary>
        public static DataTable FunApproveWorkflowRequest(MySqlTransaction tran, long IntPriID, short IntPriStatus, string StrPriReason, DateTime DatApprovalDate)
        {
            DataTable dtbl = new DataTable();
            MySqlParameter[] oParam = new MySqlParameter[4];

            try
            {
                oParam[0] = new MySqlParameter("@ID", IntPriID);
                oParam[1] = new MySqlParameter("@Status", IntPriStatus);
                oParam[2] = new MySqlParameter("@Reason", StrPriReason);
                oParam[3] = new MySqlParameter("@ApprovalDate", DatApprovalDate);
                dtbl = AldeRix.VelneVik.WorkflowDAL.FunApproveWorkflowRequest(tran, oParam);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                oParam = null;
            }

            return dtbl;
        }

        /// <summary>
        /// Overload that runs inside the caller's transaction. Both overloads build their
        /// parameters with Get_FunUpdateWorkflow_param, so names and order stay identical. It
        /// returns the DAL's Int16 result.
        /// </summary>
        public static Int16 FunUpdateWorkflowRequest(MySqlTransaction tran,
            long IntPriRequestID, long IntPriBillNO, int MemberID, DateTime ApprovalDate)
        {
            short _IntPtiResult = 0;
            try
            {
                MySqlParameter[] oParam2 = Get_FunUpdateWorkflow_param(IntPriRequestID, IntPriBillNO, MemberID, ApprovalDate);
                _IntPtiResult = AldeRix.VelneVik.WorkflowDAL.FunUpdateWorkflowRequest(tran, oParam2);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _IntPtiResult;
        }
        #region get parameterss
        /// <summary>
        /// The single builder of the four update parameters, shared by both
        /// FunUpdateWorkflowRequest overloads.
        /// </summary>
        private static MySqlParameter[] Get_FunUpdateWorkflow_param(long IntPriRequestID, long IntPriBillNO, int MemberID, DateTime ApprovalDate)
        {
            MySqlParameter[] oParam1 = new MySqlParameter[4];
            oParam1[0] = new MySqlParameter("@RequestID", IntPriRequestID);
            oParam1[1] = new MySqlParameter("@BillNo", IntPriBillNO);
            oParam1[2] = new MySqlParameter("@MemberID", MemberID);
            oParam1[3] = new MySqlParameter("@ApprovalDate", ApprovalDate);
            return oParam1;
        }
        /// <summary>
        /// Overload without a transaction: the DAL call runs on its own, outside any caller's
        /// transaction.
        /// </summary>
        public static Int16 FunUpdateWorkflowRequest(long IntPriRequestID, long IntPriBillNO, int MemberID, DateTime ApprovalDate)
        {
            MySqlParameter[] oParam1 = Get_FunUpdateWorkflow_param(IntPriRequestID, IntPriBillNO, MemberID, ApprovalDate);

            return AldeRix.VelneVik.WorkflowDAL.FunUpdateWorkflowRequest(oParam1);
        }

        #endregion
    }
}
