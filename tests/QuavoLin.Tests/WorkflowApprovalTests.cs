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
    /// WorkflowBLL (006) on MariaDB: a rule updated, relinked and deactivated with its validation, and a
    /// request's pending approvals, their count and the approvers' decisions (approve, reject).
    /// Each test works on a centre (and users) of its own.
    /// </summary>
    public class WorkflowApprovalTests : IDisposable
    {
        readonly int tenant, first, second, third;
        static readonly Random rnd = new Random();

        public WorkflowApprovalTests()
        {
            // Tenants are multiples of 5 from 24,200,000 to 24,299,995. Each one owns t to t + 4
            // (member t, users t + 1 to t + 3), so instances never overlap.
            lock (rnd) tenant = 24200000 + rnd.Next(20000) * 5;
            first = tenant + 1; second = tenant + 2; third = tenant + 3;
            Sql("INSERT INTO Users (UserId, UserName) VALUES (@t + 1, 'Anna Owner'), (@t + 2, 'Ben Manager'), (@t + 3, 'Cleo Clerk')");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t, @t, 'Max', 'Member')");
        }

        public void Dispose()
        {
            // Link rows are deleted through a join on their parent rows, so they must go before
            // the requests and masters.
            Sql("DELETE k FROM tblworkflowrequestlink k JOIN TblWorkflowRequests r ON r.RequestID = k.RequestID WHERE r.CenterID = @t");
            Sql("DELETE FROM TblWorkflowRequests WHERE CenterID = @t");
            Sql("DELETE k FROM TblWorkflowMasterLinking k JOIN TblWorkflowMaster w ON w.WorkflowID = k.WorkflowID WHERE w.CenterID = @t");
            Sql("DELETE FROM TblWorkflowMaster WHERE CenterID = @t");
            Sql("DELETE FROM Users WHERE UserId IN (@t + 1, @t + 2, @t + 3)");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>
        /// Creates an ordered-approval rule for 5 to 10 percent, approved first by user t + 1 (Seq
        /// 1) and then by t + 2 (Seq 2). The first link's id is returned through firstLink.
        /// </summary>
        int NewRule(out long firstLink)
        {
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                int workflow = WorkflowBLL.InsertWorkflowMaster(tran, new TblWorkflowMaster { CenterID = tenant, Name = "Discount", AttributeName = "discount",
                    ModuleName = "billing", ValueType = "percent", MinValue = 5, MaxValue = 10, ApprovalType = "order", Active = true, CreatedDate = DateTime.Now, CreatedBy = first });
                firstLink = WorkflowBLL.InsertWorkflowMasterLinking(tran, new TblWorkflowMasterLinking { WorkflowID = workflow, ApprovedBy = first, Seq = 1, Active = true });
                WorkflowBLL.InsertWorkflowMasterLinking(tran, new TblWorkflowMasterLinking { WorkflowID = workflow, ApprovedBy = second, Seq = 2, Active = true });
                tran.Commit();
                return workflow;
            }
        }

        [Fact]
        public void UpdateRule_RelinksItsApproversThenDeactivates()
        {
            long firstLink;
            int workflow = NewRule(out firstLink);
            TblWorkflowMaster rule = new TblWorkflowMaster { WorkflowID = workflow, CenterID = tenant, Name = "Big discount", AttributeName = "discount",
                ModuleName = "billing", ValueType = "percent", MinValue = 10, ApprovalType = "any", Active = true, UpdatedDate = DateTime.Now, UpdatedBy = third };
            // Validation messages each end with ". " and are concatenated, so an empty string
            // means valid.
            Assert.Equal("Max value cannot be empty. ", WorkflowBLL.UpdateWorkflowMaster_Validate(rule));
            rule.MaxValue = 30;
            Assert.Equal("", WorkflowBLL.UpdateWorkflowMaster_Validate(rule));
            Assert.Equal("ID cannot be empty. Select approver. ", WorkflowBLL.UpdateWorkflowMasterLinking_Validate(new TblWorkflowMasterLinking { Seq = 1 }));
            Assert.Equal("Workflow id cannot be empty. ", WorkflowBLL.InsertUpdateWorkflowMasterLinking_Validate(new TblWorkflowMasterLinking { ApprovedBy = third, Seq = 1 }));

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Assert.Equal(1, WorkflowBLL.UpdateWorkflowMaster(tran, rule));
                // Both existing links are deactivated (2 rows) before the approvers are written
                // again.
                Assert.Equal(2, WorkflowBLL.SetInactiveWorkflowMasterLinking(tran, workflow));
                // With an ID, the existing link is updated and its ID returned. Without one, a new
                // link is inserted.
                long kept = WorkflowBLL.InsertUpdateWorkflowMasterLinking(tran, new TblWorkflowMasterLinking { ID = firstLink, WorkflowID = workflow, ApprovedBy = first, Seq = 2, Active = true });
                long added = WorkflowBLL.InsertUpdateWorkflowMasterLinking(tran, new TblWorkflowMasterLinking { WorkflowID = workflow, ApprovedBy = third, Seq = 1, Active = true });
                Assert.Equal(firstLink, kept);
                Assert.NotEqual(firstLink, added);
                // Moving the added link to Seq 3 puts the first user (Seq 2) ahead of the third
                // (Seq 3) in the read below.
                Assert.Equal(1, WorkflowBLL.UpdateWorkflowMasterLinking(tran, new TblWorkflowMasterLinking { ID = added, ApprovedBy = third, Seq = 3, Active = true }));
                tran.Commit();
            }

            DataSet ds = WorkflowBLL.GetWorkflowMaster(new TblWorkflowMaster { WorkflowID = workflow, CenterID = tenant });
            Assert.Equal("Big discount", ds.Tables[0].Rows[0]["Name"]);
            Assert.Equal(30m, Convert.ToDecimal(ds.Tables[0].Rows[0]["MaxValue"]));
            Assert.Equal(third, Convert.ToInt32(ds.Tables[0].Rows[0]["UpdatedBy"]));
            Assert.Equal(new[] { first, third }, new[] { Convert.ToInt32(ds.Tables[1].Rows[0]["ApprovedBy"]), Convert.ToInt32(ds.Tables[1].Rows[1]["ApprovedBy"]) });
            Assert.Equal(2, ds.Tables[1].Rows.Count);
            // After the update the range is 10 to 30, so the value 25 matches, with one row per
            // active approver.
            Assert.Equal(2, WorkflowBLL.FunGetElligibleWorkflow(tenant, "25", 0, 0, 0m, 0, "billing").Rows.Count);

            rule.Active = false;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                WorkflowBLL.UpdateWorkflowMaster(tran, rule);
                tran.Commit();
            }
            // Once the rule is inactive, nothing is eligible, even for a value in range.
            Assert.Equal(0, WorkflowBLL.FunGetElligibleWorkflow(tenant, "25", 0, 0, 0m, 0, "billing").Rows.Count);
        }

        /// <summary>
        /// A one-row table of user and tenant, the shape the approval reads take.
        /// </summary>
        static DataTable Who(int user, int tenant)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("UserId", typeof(int));
            dt.Columns.Add("Tenantid", typeof(int));
            dt.Rows.Add(user, tenant);
            return dt;
        }

        long Link(long request, int workflow, int user, int order)
        {
            Sql("INSERT INTO tblworkflowrequestlink (RequestID, WorkflowID, ApprovedBy, ApprovalOrder) VALUES (@p0, @p1, @p2, @p3)", request, workflow, user, order);
            // Returns the link just added, the highest id for this request.
            return Convert.ToInt64(Sql("SELECT MAX(RequestlinkId) FROM tblworkflowrequestlink WHERE RequestID = @p0", request));
        }

        /// <summary>
        /// Status 1 approves and 2 rejects in these tests. The returned row carries the request's
        /// centre.
        /// </summary>
        void Decide(long link, short status, string reason)
        {
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                DataTable request = WorkflowBLL.FunApproveWorkflowRequest(tran, link, status, reason, DateTime.Now);
                Assert.Equal(tenant, Convert.ToInt32(request.Rows[0]["CenterID"]));
                tran.Commit();
            }
        }

        [Fact]
        public void PendingApprovals_AreDecidedInTheirOrder()
        {
            long unused;
            int workflow = NewRule(out unused);
            long request;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                request = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequest(tran, new TblWorkflowRequests
                {
                    CenterID = tenant, JSON = "{data:0}", ApprovalType = "order", CreatedDate = DateTime.Now, CreatedBy = third, ApprovalFor = "refund",
                    MemberID = tenant, StartDate = DateTime.Now.ToString("dd-MMM-yyyy"), ExpiryDate = DateTime.Now, RequestType = "refund",
                    Status = "pending", Amount = 800m, Reason = "Moved away", RequestStatus = "pending"
                }));
                tran.Commit();
            }
            // The first user approves first (order 1), then the second (order 2).
            long firstLink = Link(request, workflow, first, 1), secondLink = Link(request, workflow, second, 2);

            // The second approver's count already includes the request, even though the list below
            // withholds that approver's button.
            Assert.Equal(1, Convert.ToInt32(WorkflowBLL.GetPendingWFRequestCount(Who(second, tenant)).Rows[0]["PendingCount"]));
            DataTable pending = WorkflowBLL.GetPendingApprovals(Who(first, tenant)).Tables[0];
            Assert.Equal("Max Member", pending.Rows[0]["MemberName"]);
            Assert.Equal(firstLink, Convert.ToInt64(pending.Rows[0]["RequestlinkId"]));

            // The second approver waits for the first; the first may decide.
            Assert.DoesNotContain("onclick='approveworkflow(this);'", WorkflowBLL.bindworkflowapprovalsBLL(second, 0, tenant, false, null));
            // The last argument narrows the list to one request.
            string html = WorkflowBLL.bindworkflowapprovalsBLL(first, 0, tenant, false, (int)request);
            Assert.Contains("requestlinkid='" + firstLink + "' requestid='" + request + "' memberid='" + tenant + "' onclick='approveworkflow(this);'", html);
            Assert.Contains("Moved away", html);
            Assert.Contains("refund- <a href='Javascript:void(0)'>Cleo Clerk </a>", html);

            Decide(firstLink, 1, "");
            Assert.Equal(0, Convert.ToInt32(WorkflowBLL.GetPendingWFRequestCount(Who(first, tenant)).Rows[0]["PendingCount"]));
            html = WorkflowBLL.bindworkflowapprovalsBLL(second, 0, tenant, false, null);
            Assert.Contains("requestlinkid='" + secondLink + "'", html);
            // The earlier approval is shown with its date in dd-MMM-yyyy form.
            Assert.Contains("title='Approved on " + DateTime.Today.ToString("dd-MMM-yyyy") + "'", html);

            Decide(secondLink, 2, "Not within policy");
            // The rejection closes the request: it leaves the approvers' lists.
            Assert.DoesNotContain("requestid='" + request + "'", WorkflowBLL.bindworkflowapprovalsBLL(first, 0, tenant, false, null));
            Assert.Empty(WorkflowBLL.GetPendingApprovals(Who(second, tenant)).Tables[0].Rows);
        }
    }
}
