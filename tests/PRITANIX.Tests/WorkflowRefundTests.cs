using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using MySql.Data.MySqlClient;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// The tests' own SQL on the tests' database (@p0, @p1 ...) and the web front end's request and
    /// session (user 7), which the business layer reads.
    /// </summary>
    static class Web
    {
        /// <summary>
        /// Shared by all callers. Random is not thread-safe and xUnit runs test classes in
        /// parallel, so it is only used under the lock below.
        /// </summary>
        static readonly Random rnd = new Random();

        public static object Scalar(string sql, params object[] values)
        {
            return BillingTestDb.Scalar(sql, values);
        }

        /// <summary>A tenant id of this helper's range (19000000-19999999) with its tenant row.</summary>
        public static int NewTenant()
        {
            int tenant;
            // Next(1000000) gives 0–999999, so ids run from 19000000 to 19999999.
            lock (rnd) tenant = 19000000 + rnd.Next(1000000);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR~Rs')", tenant);
            return tenant;
        }

        /// <summary>
        /// Same setup as the PurchaseTests constructor, but without the "Centralized" session
        /// value.
        /// </summary>
        public static void Request(string url)
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new HttpRequest("", url, ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current.Session["UserID"] = 7;
        }

        /// <summary>The tenant's mail server (MailParam) is the SMTP stand-in on the port given.</summary>
        public static void MailServer(int tenant, int port)
        {
            // Five MailParam rows for the tenant. The port is stored as text.
            foreach (var p in new[] { new[] { "mailfrom", "club@example.com" }, new[] { "fromid", "club@example.com" }, new[] { "mailsmtpserver", "127.0.0.1" },
                new[] { "mailportno", port.ToString() }, new[] { "isssl", "no" } })
                Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_TEXT, PRM_Value, prm_Status, PRM_TenantID) VALUES ('MailParam', @p0, @p1, 'Active', @p2)", p[0], p[1], tenant);
        }

        /// <summary>
        /// Polls up to 100 times at 100 ms, about 10 s. It returns null on timeout, so callers must
        /// assert NotNull.
        /// </summary>
        public static SmtpStandIn.RecordedMail WaitMail(SmtpStandIn.SmtpRecorder smtp, string to)
        {
            for (int i = 0; i < 100; i++)
            {
                // Mails is read under a lock on the list itself. Code adding to it must take the
                // same lock.
                lock (smtp.Mails)
                {
                    var mail = smtp.Mails.FirstOrDefault(m => m.To.Contains(to));
                    if (mail != null) return mail;
                }
                Thread.Sleep(100);
            }
            return null;
        }
    }

    /// <summary>
    /// WorkflowBLL's refund request on MariaDB: the eligible workflow of the amount, the request with its
    /// approvers, the approval link mailed to the approver whose turn it is, his approval
    /// (purchase.SaveBill), the request closed, and cancellation.
    /// </summary>
    public class WorkflowRefundTests
    {
        /// <summary>
        /// One recorder on port 19190 serves every test in the class. Each recipient address
        /// contains the tenant id, so tests do not pick up each other's mails.
        /// </summary>
        static readonly SmtpStandIn.SmtpRecorder Smtp = new SmtpStandIn.SmtpRecorder(19190, Path.Combine(Path.GetTempPath(), "h19-workflow-mails"));
        readonly int tenant = Web.NewTenant();

        public WorkflowRefundTests()
        {
            Web.Request("http://127.0.0.1/Refund.aspx");
            Web.MailServer(tenant, 19190);
            Web.Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@p0, @p0, 'Asha', 'Rao')", tenant);
        }

        /// <summary>A refund workflow for amounts 0-1000, approved in order by two users of the tenant.</summary>
        void RefundWorkflow()
        {
            // MaxValue is quoted because MAXVALUE is a reserved word in MariaDB. The workflow
            // covers amounts 0 to 1000 and is approved in order.
            object workflow = Web.Scalar("INSERT INTO TblWorkflowMaster (CenterID, Name, AttributeName, ModuleName, MinValue, `MaxValue`, ApprovalType, Active) " +
                "VALUES (@p0, 'Refund approval', 'billamount', 'refund', 0, 1000, 'order', 1); SELECT LAST_INSERT_ID()", tenant);
            for (int i = 1; i <= 2; i++)
            {
                // Approvers are users tenant + 1 and tenant + 2, with sequence 1 and 2 and e-mail
                // addresses unique to the tenant.
                Web.Scalar("INSERT INTO Users (UserId, UserName, user_emailid) VALUES (@p0, @p1, @p2)", tenant + i, "Approver" + i, "approver" + i + "." + tenant + "@example.com");
                Web.Scalar("INSERT INTO TblWorkflowMasterLinking (WorkflowID, ApprovedBy, Seq, Active) VALUES (@p0, @p1, @p2, 1)", workflow, tenant + i, i);
            }
        }

        [Fact]
        public void SendRefundRequest_MailsFirstApprover_ApprovalAndClosingRefuseLaterCancel()
        {
            RefundWorkflow();

            // 500 lies within the 0–1000 range of the workflow.
            string sent = WorkflowBLL.SendRefundRequest(tenant.ToString(), 500m, "7", tenant.ToString(), "refund", "4711", "moved away", "", "1", "0", "[{\"billid\":4711}]");

            Assert.Equal("{\"t\":true,\"success\":\"Refund request sent successfully.\"}", sent);
            object request = Web.Scalar("SELECT RequestID FROM TblWorkflowRequests WHERE CenterID = @p0 AND RequestType = 'refund' AND RequestStatus = 'pending' AND Amount = 500 AND BillNo = 4711", tenant);
            Assert.Equal("[{\"billid\":4711}]", Web.Scalar("SELECT Refund_Membership_PosJson FROM TblWorkflowRequests WHERE RequestID = @p0", request));
            Assert.Equal(",,Bill amount(500) is between 0.00 and 1000.00 in Workflow(Refund approval),", (string)Web.Scalar("SELECT ReasonForApproval FROM TblWorkflowRequests WHERE RequestID = @p0", request));
            var approvers = WorkflowBLL.GetWorkFlowApprovalUsingReqId(tenant.ToString(), "1", request.ToString(), null);
            Assert.Equal(new[] { "Approver1", "Approver2" }, approvers.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Approvedby"]).ToArray());
            Assert.Equal(new[] { 0, 0 }, approvers.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r["status"])).ToArray());
            var mail = Web.WaitMail(Smtp, "approver1." + tenant + "@example.com");
            Assert.NotNull(mail);
            Assert.Contains("Request for Refund approval Workflow for  Member Asha Rao(" + tenant + ")", mail.Data);
            // The body is quoted-printable. Soft line breaks are removed first so that an "=3D"
            // split across lines joins up, and then "=3D" is turned back into "=".
            Assert.Contains("WorkFlowApprovals.aspx?tenantid=" + tenant + "&pagevalue=108&requestid=" + request, mail.Data.Replace("=\r\n", "").Replace("=3D", "="));
            // Allows time for a mail to approver 2 to arrive before checking that none was sent.
            Thread.Sleep(500);
            lock (Smtp.Mails) Assert.DoesNotContain(Smtp.Mails, m => m.To.Contains("approver2." + tenant + "@example.com"));

            // The link row of approver 1, the one whose turn it is.
            object link = Web.Scalar("SELECT RequestlinkId FROM tblworkflowrequestlink WHERE RequestID = @p0 AND ApprovedBy = @p1", request, tenant + 1);
            string approved = PRITANIX.purchase.SaveBill(true, Convert.ToInt64(link), 1, "fine", DateTime.Now, tenant, false, Convert.ToInt32(request), tenant, null);
            Assert.Equal("{\"success\":\"true\",\"message\":\"Request approved successfully.\"}", approved);
            Assert.Equal(1, Convert.ToInt32(Web.Scalar("SELECT Status FROM tblworkflowrequestlink WHERE RequestlinkId = @p0", link)));

            // One request row updated.
            Assert.Equal(1, WorkflowBLL.FunUpdateWorkflowRequest(Convert.ToInt64(request), 0, tenant, DateTime.Now));
            var closed = WorkflowBLL.Get_RequestBy_RequestId(Convert.ToInt32(request));
            Assert.Equal("approved", closed.RequestStatus);
            Assert.Equal(4711L, closed.BillNo);
            // A request that is already approved cannot be cancelled.
            Assert.Equal("unable to cancelled.", WorkflowBLL.CancelRefundRequest(tenant.ToString(), "7", request.ToString()));
        }

        [Fact]
        public void SendRefundRequest_WithoutWorkflow_IsRefused_PendingOneIsCancelled_FreezeChargeRequest()
        {
            // Sent before any workflow exists for the tenant.
            Assert.Equal("{\"t\":false,\"success\":\"No workflow defined for given refund values.\"}",
                WorkflowBLL.SendRefundRequest(tenant.ToString(), 500m, "7", tenant.ToString(), "refund", "4711", "moved away", "", "1", "0", "[]"));

            RefundWorkflow();
            WorkflowBLL.SendRefundRequest(tenant.ToString(), 800m, "7", tenant.ToString(), "refund", "4712", "moved away", "", "1", "0", "[]");
            object request = Web.Scalar("SELECT RequestID FROM TblWorkflowRequests WHERE CenterID = @p0 AND BillNo = 4712", tenant);
            Assert.Equal("cancelled successfully.", WorkflowBLL.CancelRefundRequest(tenant.ToString(), "7", request.ToString()));
            Assert.Equal("cancelled", Web.Scalar("SELECT RequestStatus FROM TblWorkflowRequests WHERE RequestID = @p0", request));

            using (MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                // The request is written inside the transaction. It is counted after Commit, on
                // another connection, which should find one link row for each of the two
                // approvers.
                int freeze = WorkflowBLL.GetRefundRequestId(tran, tenant, tenant, 4713, 200m, 7);
                tran.Commit();
                Assert.Equal(2L, Web.Scalar("SELECT COUNT(*) FROM tblworkflowrequestlink k JOIN TblWorkflowRequests r ON r.RequestID = k.RequestID WHERE r.RequestID = @p0 AND r.BillNo = 4713 AND r.Amount = 200 AND r.RequestStatus = 'pending'", freeze));
            }
        }
            /// <summary>A request and its link log are read back while the link is valid; after its expiry it is not offered.</summary>
        [Fact]
        public void RequestAndLog_AreReadWhileValid_NotAfterExpiry()
        {
            // The start is a minute back, so the request has already started. The expiry is two
            // days ahead.
            DateTime start = DateTime.Now.AddMinutes(-1), expiry = DateTime.Now.AddDays(2);
            using (MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                long request = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequest(tran, new AldeRix.CylaRio.TblWorkflowRequests
                {
                    CenterID = tenant, JSON = "{data:0}", ApprovalType = "none", CreatedDate = DateTime.Now, CreatedBy = 7, MemberID = tenant,
                    StartDate = start.ToString("dd-MMM-yyyy"), ExpiryDate = expiry, RequestType = "balancepayment", Status = "pending", Amount = 0, BillNo = 0, RequestStatus = "approved"
                }));
                long log = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequestLog(tran, new AldeRix.CylaRio.TblWorkflowRequestLog
                {
                    Tenantid = tenant, MemberID = tenant, RequestType = "balancepayment", StartDate = start, ExpiryDate = expiry, CreatedBy = 7,
                    CreatedDate = DateTime.Now, Status = "pending", RequestID = (int)request, MobileNo = "9876543210", RequestCount = 0
                }));
                Assert.Equal(1, WorkflowBLL.WorkflowrequestLog_UpdateLinks(tran, new AldeRix.CylaRio.TblWorkflowRequestLog { Id = log, ActualLink = "http://127.0.0.1/pay", ShortLink = "http://127.0.0.1/s/1" }));
                tran.Commit();
                // Read after Commit, on another connection.
                Assert.Equal("approved", WorkflowBLL.Get_RequestBy_RequestId((int)request).RequestStatus);
            }
            var criteria = new AldeRix.CylaRio.TblWorkflowRequestLog { Tenantid = tenant, MemberID = tenant, RequestType = "balancepayment", Status = "pending" };

            Assert.Equal("http://127.0.0.1/s/1", WorkflowBLL.Get_WorkflowRequestLog(criteria, DateTime.Now).Tables[0].Rows[0]["ShortLink"]);
            // A read time one minute past the expiry returns no rows.
            Assert.Equal(0, WorkflowBLL.Get_WorkflowRequestLog(criteria, expiry.AddMinutes(1)).Tables[0].Rows.Count);
        }
    }
}
