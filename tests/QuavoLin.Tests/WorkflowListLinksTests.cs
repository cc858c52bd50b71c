using System;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// WorkflowBLL (006) on MariaDB: the rule list search and a rule's sequence, the request-log links (saved,
    /// read, mapped to their receipt, their status set), and a request rejected by its first approver.
    /// Each test works on centres (and users) of its own.
    /// </summary>
    public class WorkflowListLinksTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public WorkflowListLinksTests()
        {
            // Tenants are multiples of 10 from 30300000. That keeps tenant+1 and tenant+2, used as
            // extra centres and as user ids, clear of any other test's range.
            lock (rnd) tenant = 30300000 + rnd.Next(90000) * 10;
        }

        public void Dispose()
        {
            // Request links are reachable only through their request's CenterID, so they must go
            // before the requests.
            Sql("DELETE k FROM tblworkflowrequestlink k JOIN TblWorkflowRequests r ON r.RequestID = k.RequestID WHERE r.CenterID = @t");
            Sql("DELETE FROM TblWorkflowRequests WHERE CenterID = @t");
            // Rules are written for three centres, so all three are cleared.
            Sql("DELETE FROM TblWorkflowMaster WHERE CenterID IN (@t, @t + 1, @t + 2)");
            Sql("DELETE FROM TblWorkflowRequestLog_Link WHERE CenterID = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        int Rule(int centre, string attribute, string module, int seq)
        {
            // @p1 fills both Name and AttributeName. Every rule is active with ApprovalType
            // 'order'.
            return Convert.ToInt32(Sql("INSERT INTO TblWorkflowMaster (CenterID, Name, AttributeName, ApprovalType, ModuleName, Seq, Active) VALUES (@p0, @p1, @p1, 'order', @p2, @p3, 1); SELECT LAST_INSERT_ID()",
                centre, attribute, module, seq));
        }

        [Fact]
        public void ListSearch_AndSequenceUpdate()
        {
            int discount = Rule(tenant, "discount", "billing", 1);
            Rule(tenant + 1, "refund", "billing", 2);
            Rule(tenant + 2, "freeze", "membership", 1);
            // tenant+2 is left out, so its membership rule must never appear.
            string centres = tenant + "," + (tenant + 1);

            // Rows come back in Seq order: discount (1) before refund (2).
            Assert.Equal("discount,refund", string.Join(",", WorkflowBLL.FunGetWorkflowList_Search(centres, "-1", "-1", "-1", "billing").Rows.Cast<DataRow>().Select(r => r["AttributeName"])));
            Assert.Single(WorkflowBLL.FunGetWorkflowList_Search(centres, "1", "refund", "order", "-1").Rows);
            // All rules are active, so the "0" filter matches none.
            Assert.Empty(WorkflowBLL.FunGetWorkflowList_Search(centres, "0", "-1", "-1", "-1").Rows);

            Assert.Equal(1, WorkflowBLL.FunUpdateSequence("3", discount, "billing", 9, DateTime.Now));
            // The module must match too. The same rule under "membership" updates nothing.
            Assert.Equal(0, WorkflowBLL.FunUpdateSequence("4", discount, "membership", 9, DateTime.Now));
            // With discount moved to Seq 3, refund now leads.
            Assert.Equal("refund,discount", string.Join(",", WorkflowBLL.FunGetWorkflowList_Search(centres, "-1", "-1", "-1", "billing").Rows.Cast<DataRow>().Select(r => r["AttributeName"])));
        }

        [Fact]
        public void RequestLogLinks_SavedReadMappedToReceiptAndStatusSet()
        {
            long first, second;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                first = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequestLog_Link(tran, new TblWorkflowRequestLog_Link { CenterID = tenant, MemberID = 7, RequestType = "contract",
                    Status = "pending", Amount = 500m, ReferenceKey = "K1", RequestID = 11, RequestLogID = 21, CreatedDate = DateTime.Now, CreatedBy = 3 }));
                // A row with only a few fields set must still insert and count as pending.
                second = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequestLog_Link(tran, new TblWorkflowRequestLog_Link { CenterID = tenant, MemberID = 8, Status = "pending", ReferenceKey = "K2" }));
                tran.Commit();
            }
            DataTable found = WorkflowBLL.Get_WorkflowRequestLog_Link(new TblWorkflowRequestLog_Link { CenterID = tenant, ReferenceKey = "K1" }).Tables[0];
            Assert.Equal(first, Convert.ToInt64(found.Rows[0]["RequestLogLinkID"]));
            // Assert.Equal compares boxed values here, so the column must read back as decimal.
            Assert.Equal(500m, found.Rows[0]["Amount"]);
            Assert.Equal(2, WorkflowBLL.Get_WorkflowRequestLog_Link(new TblWorkflowRequestLog_Link { CenterID = tenant, Status = "pending" }).Tables[0].Rows.Count);

            Assert.Equal(1, WorkflowBLL.WorkflowRequestLog_Link_MapReceiptDetails(new TblWorkflowRequestLog_Link { ReceiptNo = 99, ReceiptAmount = 500m, RequestLogLinkID = first }));
            // Ids are passed as one comma-separated string; both rows change.
            Assert.Equal(2, WorkflowBLL.WorkflowRequestLog_Link_UpdateStatus(new TblWorkflowRequestLog_Link { strRequestLogLinkIDs = first + "," + second, Status = "billed" }));
            DataRow billed = WorkflowBLL.Get_WorkflowRequestLog_Link(new TblWorkflowRequestLog_Link { RequestLogLinkID = first, Status = "billed" }).Tables[0].Rows[0];
            Assert.Equal(99L, Convert.ToInt64(billed["ReceiptID"]));
        }

        /// <summary>
        /// GetPendingWFRequestCount and GetPendingApprovals take the caller as a one-row
        /// UserId/Tenantid table.
        /// </summary>
        static DataTable Who(int user, int tenant)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("UserId", typeof(int));
            dt.Columns.Add("Tenantid", typeof(int));
            dt.Rows.Add(user, tenant);
            return dt;
        }

        [Fact]
        public void RejectionByTheFirstApprover_ClosesTheRequest()
        {
            int workflow = Rule(tenant, "refund", "billing", 1), first = tenant + 1, second = tenant + 2;
            object request = Sql("INSERT INTO TblWorkflowRequests (CenterID, MemberID, ApprovalType, RequestType, RequestStatus, CreatedDate) VALUES (@t, @t, 'order', 'refund', 'pending', NOW()); SELECT LAST_INSERT_ID()");
            // Two approvers with orders 1 and 2. MIN picks the first approver's link row.
            object link = Sql("INSERT INTO tblworkflowrequestlink (RequestID, WorkflowID, ApprovedBy, ApprovalOrder) VALUES (@p0, @p1, @p2, 1), (@p0, @p1, @p3, 2); SELECT MIN(RequestlinkId) FROM tblworkflowrequestlink WHERE RequestID = @p0",
                request, workflow, first, second);
            Assert.Equal(1, Convert.ToInt32(WorkflowBLL.GetPendingWFRequestCount(Who(second, tenant)).Rows[0]["PendingCount"]));

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // Action 2 with a reason must return the request as rejected.
                Assert.Equal("rejected", WorkflowBLL.FunApproveWorkflowRequest(tran, Convert.ToInt64(link), 2, "Not within policy", DateTime.Now).Rows[0]["RequestStatus"]);
                tran.Commit();
            }
            // After the rejection, nothing is left pending for the second approver.
            Assert.Equal(0, Convert.ToInt32(WorkflowBLL.GetPendingWFRequestCount(Who(second, tenant)).Rows[0]["PendingCount"]));
            Assert.Empty(WorkflowBLL.GetPendingApprovals(Who(second, tenant)).Tables[0].Rows);
        }
    }
}
