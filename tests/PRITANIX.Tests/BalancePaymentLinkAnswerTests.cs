using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using UrlShortener;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// WebTransactionBLL.SendBalancePaymentLink's answer for a first link (the member has none): the link is
    /// made, shortened (shortener stand-in at bitly_api_url) and logged, and the page is told it was sent.
    /// The club has no SMS or e-mail template, so nothing else is sent. Tenant ids 33000000-33999999.
    /// </summary>
    public class BalancePaymentLinkAnswerTests
    {
        /// <summary>
        /// Runs the page request inside this process; MapPath drops the path's leading slash and
        /// joins it to the base directory, so any file the code maps is read from the test output
        /// folder.
        /// </summary>
        class LocalRequest : SimpleWorkerRequest
        {
            public LocalRequest() : base("/", AppDomain.CurrentDomain.BaseDirectory, "Member/Summary.aspx", "", new StringWriter()) { }
            public override string MapPath(string path) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/')); }
        }

        [Fact]
        public void SendBalancePaymentLink_FirstLink_AnswersSent()
        {
            // Only when no private path is set, the base directory (trailing separators trimmed)
            // is added to the assembly probing path.
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            // Next(1000000) gives 0-999999, so the id always stays within 33000000-33999999.
            int tenant = 33000000 + new Random().Next(1000000);
            Web.Request("http://127.0.0.1/Member/Summary.aspx");
            // Set after Web.Request, so this context, with its session, is the one current during
            // the call.
            HttpContext.Current = new HttpContext(new LocalRequest());
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            Web.Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR')", tenant);
            Web.Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_MobileNo, meco_Balance) VALUES (@p0, @p0, 'Ravi', '9811122233', 450)", tenant);
            Web.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_No, Bill_Amount, Bill_Balance) VALUES (@p0, @p0, 'B-31', 1200, 450)", tenant);

            // The shortener listens on the port of the configured bitly_api_url, so the link made
            // in the call reaches it; it stops when the using block ends.
            using (new Shortener(new Uri(ConfigurationManager.AppSettings["bitly_api_url"]).Port))
            {
                // "0" names no bill, unlike the mailed test, which passes the bill id.
                JsonResult result = WebTransactionBLL.SendBalancePaymentLink(tenant, tenant, 7, "tester", "Summary", "0");

                Assert.True(result.isSuccess);
                Assert.Equal("Link sent successfully", result.message);
                // Exactly one log row whose link carries the shortener's host and port, so the
                // link was shortened and logged once.
                Assert.Equal(1L, Web.Scalar("SELECT COUNT(*) FROM TblWorkflowRequestLog WHERE Tenantid = @p0 AND ShortLink LIKE 'http://127.0.0.1:%'", tenant));
            }
        }
    }
}
