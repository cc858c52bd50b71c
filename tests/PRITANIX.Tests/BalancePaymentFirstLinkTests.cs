using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using SmsGateway;
using UrlShortener;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// WebTransactionBLL.SendBalancePaymentLink when the member has no valid link (none, or only an
    /// expired one): a new request and its log, the pay page's link shortened by the shortener stand-in
    /// (bitly_api_url), sent by SMS through the club's gateway (SmsGateway stand-in, port 19196) and by
    /// e-mail (SMTP stand-in, port 19197), with the SMS and e-mail log numbers kept on the link's log.
    /// </summary>
    public class BalancePaymentFirstLinkTests
    {
        /// <summary>
        /// The SMTP recorder on port 19197 is shared by the class and writes received mails under
        /// the temp folder.
        /// </summary>
        static readonly SmtpStandIn.SmtpRecorder Smtp = new SmtpStandIn.SmtpRecorder(19197, Path.Combine(Path.GetTempPath(), "f19-balance-mails"));

        class LocalRequest : SimpleWorkerRequest
        {
            public LocalRequest() : base("/", AppDomain.CurrentDomain.BaseDirectory, "Member/Summary.aspx", "", new StringWriter()) { }
            /// <summary>
            /// Virtual paths resolve under the test's base directory.
            /// </summary>
            public override string MapPath(string path) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/')); }
        }

        [Fact]
        public void SendBalancePaymentLink_FirstLink_IsShortenedAndSentBySmsAndMail()
        {
            // The path is appended only when none is set, so repeated runs in one AppDomain don't
            // add it twice.
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            // This tenant falls in 19500000 to 19999999.
            int tenant = 19500000 + new Random().Next(500000);
            string email = "ravi." + tenant + "@example.com";
            // The page's request as the local web server gives it (its worker request tells the link's host).
            Web.Request("http://127.0.0.1/Member/Summary.aspx");
            HttpContext.Current = new HttpContext(new LocalRequest());
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            Web.Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR~Rs')", tenant);
            Web.MailServer(tenant, 19197);
            Web.Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_EmailAddress, meco_Balance) " +
                "VALUES (@p0, @p0, 'Ravi', 'Iyer', '9811122233', @p1, 450)", tenant, email);
            Web.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_No, Bill_Amount, Bill_Balance) VALUES (@p0, @p0, 'B-31', 1200, 450)", tenant);
            Web.Scalar("INSERT INTO sms_template (smtp_TenantId, smtp_TemplateName, smtp_Template_text, smtp_Status) VALUES (@p0, 'Balance Payment URL', 'Hi FIRSTNAME, pay PAYMENTAMOUNT at PAYMENTURL', 1)", tenant);
            Web.Scalar("INSERT INTO email_template (emtp_TenantId, emtp_TemplateName, emstp_subject, emstp_text) VALUES (@p0, 'Balance Payment URL', 'Your balance', 'Dear FIRSTNAME, pay PAYMENTAMOUNT at PAYMENTURL')", tenant);
            Web.Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@p0, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:19196', 'GYM', '/send.aspx?')", tenant);
            // This link started 5 days ago and expired 3 days ago, so a new request and log are
            // expected. Its id is kept to exclude it below.
            object expired = Web.Scalar("INSERT INTO TblWorkflowRequestLog (Tenantid, MemberID, RequestType, ShortLink, StartDate, ExpiryDate, Status) " +
                "VALUES (@p0, @p0, 'balancepayment', 'http://127.0.0.1/s/old', @p1, @p2, 'pending'); SELECT LAST_INSERT_ID()", tenant, DateTime.UtcNow.AddDays(-5), DateTime.UtcNow.AddDays(-3));

            // The shortener listens on the port from bitly_api_url, so that setting must name a
            // local address.
            using (Shortener shortener = new Shortener(new Uri(ConfigurationManager.AppSettings["bitly_api_url"]).Port))
            using (Gateway gateway = new Gateway(19196))
            {
                gateway.Start();

                // The tenant id also serves as the member id.
                WebTransactionBLL.SendBalancePaymentLink(tenant, tenant, 7, "tester", "Summary", "0");

                object request = Web.Scalar("SELECT RequestID FROM TblWorkflowRequests WHERE CenterID = @p0 AND MemberID = @p0 AND RequestType = 'balancepayment' AND RequestStatus = 'approved'", tenant);
                object log = Web.Scalar("SELECT Id FROM TblWorkflowRequestLog WHERE Tenantid = @p0 AND RequestID = @p1 AND Id <> @p2", tenant, request, expired);
                string actual = (string)Web.Scalar("SELECT ActualLink FROM TblWorkflowRequestLog WHERE Id = @p0", log);
                string shortLink = (string)Web.Scalar("SELECT ShortLink FROM TblWorkflowRequestLog WHERE Id = @p0", log);
                // The pay link carries the tenant, request and log ids with source=sms.
                Assert.Equal("http://dev.gymsuite.example:8088/fcm/WebPurchase/WebTransaction.aspx?source=sms&tenantid=" + tenant + "&requestid=" + request + "&requestlogid=" + log, actual);
                Assert.Contains("longUrl=" + Uri.EscapeDataString(actual), shortener.Requests.Single(), StringComparison.OrdinalIgnoreCase);
                Assert.StartsWith(ConfigurationManager.AppSettings["bitly_api_url"] + "/", shortLink);

                GatewayRequest sms = Assert.Single(gateway.Requests);
                Assert.Equal("9811122233", sms.Query["mobilenumber"]);
                // The currency is the part of "INR~Rs" before '~', so a balance of 450 gives "INR
                // 450". PAYMENTURL becomes the short link.
                Assert.Equal("Hi Ravi, pay INR 450 at " + shortLink, sms.Query["message"]);
                // The smslogs tenant column is spelled tenanatid.
                Assert.Equal(Web.Scalar("SELECT MAX(srno) FROM smslogs WHERE tenanatid = @p0", tenant), Web.Scalar("SELECT SMS_SrNo FROM TblWorkflowRequestLog WHERE Id = @p0", log));

                var mail = Web.WaitMail(Smtp, email);
                Assert.NotNull(mail);
                // The body is quoted-printable, so soft breaks "=\r\n" are removed and "=3D" is
                // turned back into '=' before matching.
                Assert.Contains("Dear Ravi, pay INR 450 at " + shortLink, mail.Data.Replace("=\r\n", "").Replace("=3D", "="));
                Assert.Equal(Web.Scalar("SELECT emqu_Id FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_Subject = 'Your balance'", tenant), Web.Scalar("SELECT Mail_SrNo FROM TblWorkflowRequestLog WHERE Id = @p0", log));
                // Any error logged for this tenant fails the send, even when both messages went
                // out.
                Assert.Equal(0L, Web.Scalar("SELECT COUNT(*) FROM ErrorLog WHERE TenantId = @p0", tenant.ToString()));
            }
        }
    }
}
