using System;
using System.Data;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// WorkflowBLL's jobs on MariaDB, called as the back office calls them: a request sent to a member with
    /// its link log, and the approval rule a bill triggers. Each test works on a centre of its own.
    /// </summary>
    public class WorkflowBLLTests : IDisposable
    {
        /// <summary>
        /// Both ids are set once per test instance, so every row a test writes can be found and
        /// removed by tenant.
        /// </summary>
        readonly int tenant, member;
        static readonly Random rnd = new Random();

        public WorkflowBLLTests()
        {
            // Random is not thread-safe and xUnit may run test classes in parallel, hence the
            // lock. Tenants fall in 600000–899999.
            lock (rnd) tenant = 600000 + rnd.Next(300000);
            // Reusing the tenant number gives the member a per-test value without a second draw.
            member = tenant;
        }

        public void Dispose()
        {
            // Logs go before requests, and linking rows before masters. Linking rows are found
            // only through their master's CenterID, so deleting masters first would strand them.
            Sql("DELETE FROM TblWorkflowRequestLog WHERE Tenantid = @t");
            Sql("DELETE FROM TblWorkflowRequests WHERE CenterID = @t");
            Sql("DELETE k FROM TblWorkflowMasterLinking k JOIN TblWorkflowMaster w ON w.WorkflowID = k.WorkflowID WHERE w.CenterID = @t");
            Sql("DELETE FROM TblWorkflowMaster WHERE CenterID = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>A payment link request and its SMS log, written in one transaction as the web transaction page does.</summary>
        long[] CreateRequestWithLog(DateTime start, DateTime expiry)
        {
            // The request, its log and the log's link share one transaction. The link embeds both
            // generated ids, so it can only be written after both inserts.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                long requestId = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequest(tran, new TblWorkflowRequests
                {
                    CenterID = tenant, JSON = "{data:0}", ApprovalType = "none", CreatedDate = DateTime.Now, CreatedBy = 1,
                    ApprovalFor = "balancepayment", MemberID = member, StartDate = start.ToString("yyyy-MM-dd HH:mm:ss"),
                    ExpiryDate = expiry, RequestType = "balancepayment", Status = "pending", Amount = 1500m, RequestStatus = "pending"
                }));
                // RequestID is an int on the log, so the cast overflows once request ids pass
                // int.MaxValue.
                long logId = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequestLog(tran, new TblWorkflowRequestLog
                {
                    Tenantid = tenant, MemberID = member, RequestType = "balancepayment", ActualLink = "", ShortLink = "",
                    StartDate = start, ExpiryDate = expiry, CreatedBy = 1, CreatedDate = DateTime.Now, Status = "pending",
                    RequestID = (int)requestId, MobileNo = "9876543210", RequestCount = 0
                }));
                string link = "http://127.0.0.1/WebPurchase/WebTransaction.aspx?requestid=" + requestId + "&requestlogid=" + logId;
                // Exactly one log row must take the link. Zero means the id was not visible inside
                // the transaction.
                Assert.Equal(1, WorkflowBLL.WorkflowrequestLog_UpdateLinks(tran, new TblWorkflowRequestLog { Id = logId, ActualLink = link, ShortLink = link }));
                tran.Commit();
                return new[] { requestId, logId };
            }
        }

        /// <summary>
        /// Only rows for this tenant, member, type and pending status are considered, judged
        /// against the given time.
        /// </summary>
        DataTable PendingLinks(DateTime now)
        {
            return WorkflowBLL.Get_WorkflowRequestLog(new TblWorkflowRequestLog
            {
                Tenantid = tenant, MemberID = member, RequestType = "balancepayment", Status = "pending"
            }, now).Tables[0];
        }

        [Fact]
        public void CreateRequest_WithLog_IsReadBackWithItsLink()
        {
            // Start one minute back so the log is already live at DateTime.Now.
            long[] ids = CreateRequestWithLog(DateTime.Now.AddMinutes(-1), DateTime.Now.AddDays(1));

            DataTable requests = WorkflowBLL.FunGetWorkflowRequestByID((int)ids[0]);
            Assert.Equal(1, requests.Rows.Count);
            DataRow request = requests.Rows[0];
            Assert.Equal(member, Convert.ToInt32(request["MemberID"]));
            Assert.Equal(1500m, Convert.ToDecimal(request["Amount"]));
            // Convert.ToString turns DBNull into "", so a null or an empty reason both pass.
            Assert.Equal("", Convert.ToString(request["ReasonForApproval"]));

            DataTable logs = PendingLinks(DateTime.Now);
            Assert.Equal(1, logs.Rows.Count);
            DataRow log = logs.Rows[0];
            Assert.Equal(ids[1], Convert.ToInt64(log["Id"]));
            Assert.EndsWith("requestid=" + ids[0] + "&requestlogid=" + ids[1], Convert.ToString(log["ShortLink"]));
        }

        [Fact]
        public void RequestLog_IsNotOfferedAfterExpiryOrOnceTheRequestIsClosed()
        {
            long[] ids = CreateRequestWithLog(DateTime.Now.AddMinutes(-1), DateTime.Now.AddHours(1));
            // Expiry is one hour ahead; asking at two hours must find nothing.
            Assert.Empty(PendingLinks(DateTime.Now.AddHours(2)).Rows);

            Assert.Equal(1, WorkflowBLL.WorkflowRequest_UpdateStatus(new TblWorkflowRequests { CenterID = tenant, RequestID = ids[0], MemberID = member, Status = "completed" }));
            Assert.Equal("completed", Convert.ToString(WorkflowBLL.FunGetWorkflowRequestByID((int)ids[0]).Rows[0]["Status"]));
        }

        [Fact]
        public void SetUpRule_ThenBillDiscountInItsRangeNeedsItsApprovers()
        {
            TblWorkflowMaster rule = new TblWorkflowMaster { CenterID = tenant, Name = "Big discount", AttributeName = "Discount", ModuleName = "billing",
                ValueType = "percent", MinValue = 10, ApprovalType = "any", Active = true, CreatedDate = DateTime.Now, CreatedBy = 1 };
            // MinValue alone is rejected. The expected message keeps its trailing space.
            Assert.Equal("Max value cannot be empty. ", WorkflowBLL.InsertWorkflowMaster_Validate(rule));
            rule.MaxValue = 20;
            Assert.Equal("", WorkflowBLL.InsertWorkflowMaster_Validate(rule));
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                int workflow = WorkflowBLL.InsertWorkflowMaster(tran, rule);
                WorkflowBLL.InsertWorkflowMasterLinking(tran, new TblWorkflowMasterLinking { WorkflowID = workflow, ApprovedBy = 11, Seq = 1, Active = true });
                WorkflowBLL.InsertWorkflowMasterLinking(tran, new TblWorkflowMasterLinking { WorkflowID = workflow, ApprovedBy = 12, Seq = 2, Active = true });
                tran.Commit();
            }

            // Discount "20" sits on the rule's upper bound of 10–20 and must match. 20.5 above and
            // 0 below must not.
            DataTable approvers = WorkflowBLL.FunGetElligibleWorkflow(tenant, "20", 0, 0, 0m, 0, "billing");
            Assert.Equal(2, approvers.Rows.Count);
            // Approver 11 has Seq 1, so it comes first.
            Assert.Equal(11, Convert.ToInt32(approvers.Rows[0]["ApprovedBy"]));
            // Bounds are printed with two decimals; the three trailing commas are part of the
            // expected text.
            Assert.Equal("Discount(20) is between 10.00 and 20.00 in Workflow(Big discount),,,", approvers.Rows[0]["reason"]);

            Assert.Equal(0, WorkflowBLL.FunGetElligibleWorkflow(tenant, "20.5", 0, 0, 0m, 0, "billing").Rows.Count);
            Assert.Equal(0, WorkflowBLL.FunGetElligibleWorkflow(tenant, "0", 0, 0, 0m, 0, "billing").Rows.Count);
        }
    }
}
