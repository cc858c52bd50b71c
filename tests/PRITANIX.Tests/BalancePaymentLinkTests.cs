using System;
using System.IO;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// WebTransactionBLL.SendBalancePaymentLink on MariaDB: a member with a balance whose payment link
    /// (the request and its log) is still valid gets it again by e-mail with the bills' content; a member
    /// without a balance is refused.
    /// </summary>
    public class BalancePaymentLinkTests
    {
        /// <summary>
        /// Static, so one recorder on port 19191 serves every test of the class; Web.MailServer
        /// must point each tenant at that same port.
        /// </summary>
        static readonly SmtpStandIn.SmtpRecorder Smtp = new SmtpStandIn.SmtpRecorder(19191, Path.Combine(Path.GetTempPath(), "h19-balance-mails"));
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own tenant.
        /// </summary>
        readonly int tenant = Web.NewTenant();
        readonly string email;

        public BalancePaymentLinkTests()
        {
            Web.Request("http://127.0.0.1/Member/Summary.aspx");
            Web.MailServer(tenant, 19191);
            // The tenant in the address lets WaitMail pick out this test's mail only.
            email = "asha." + tenant + "@example.com";
            Web.Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_EmailAddress, meco_Balance) " +
                "VALUES (@p0, @p0, 'Asha', 'Rao', '9876543210', @p1, 300)", tenant, email);
            // The placeholders FIRSTNAME, PAYMENTAMOUNT, PAYMENTURL and CENTERNAME come back
            // filled in the body checked below.
            Web.Scalar("INSERT INTO email_template (emtp_TenantId, emtp_TemplateName, emstp_subject, emstp_text) VALUES (@p0, @p1, 'Your balance', " +
                "'Dear FIRSTNAME, pay PAYMENTAMOUNT at PAYMENTURL to CENTERNAME for MEMBERSHIPNAME')", tenant, "Bill Payment URL");
        }

        [Fact]
        public void SendBalancePaymentLink_ValidLink_IsMailedAgainWithTheBills()
        {
            object bill = Web.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_No, Bill_Amount, Bill_Balance) VALUES (@p0, @p0, 'B-17', 900, 300); SELECT LAST_INSERT_ID()", tenant);
            Web.Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_tenantid) VALUES (@p0, 'Gold 3 months', @p0)", tenant);
            object mepi = Web.Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActivationDate, Mepi_ExpiryDate) " +
                "VALUES (@p0, @p0, @p0, '2026-01-01', '2026-03-31'); SELECT LAST_INSERT_ID()", tenant);
            Web.Scalar("INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (@p0, @p1, @p2)", tenant, mepi, bill);
            object request = Web.Scalar("INSERT INTO TblWorkflowRequests (CenterID, MemberID, RequestType, Status, RequestStatus) VALUES (@p0, @p0, 'balancepayment', 'pending', 'approved'); SELECT LAST_INSERT_ID()", tenant);
            // Started an hour ago and expiring tomorrow (UTC), so the log counts as still valid
            // and its existing link is sent again.
            object log = Web.Scalar("INSERT INTO TblWorkflowRequestLog (Tenantid, MemberID, RequestType, ShortLink, StartDate, ExpiryDate, Status, RequestID) " +
                "VALUES (@p0, @p0, 'balancepayment', 'http://127.0.0.1/s/abc', @p1, @p2, 'pending', @p3); SELECT LAST_INSERT_ID()", tenant, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddDays(1), request);

            var result = WebTransactionBLL.SendBalancePaymentLink(tenant, tenant, 7, "tester", "Summary", bill.ToString());

            Assert.True(result.isSuccess);
            Assert.Equal("Link sent successfully", result.message);
            var mail = Web.WaitMail(Smtp, email);
            Assert.NotNull(mail);
            // Undoes the quoted-printable encoding: soft line breaks "=\r\n" go and "=3D" becomes
            // "=", so the HTML can be matched as written.
            string body = mail.Data.Replace("=\r\n", "").Replace("=3D", "=");
            // The 300 is the member's and the bill's balance; "INR" is the tenant's currency.
            Assert.Contains("Dear Asha, pay INR 300 at http://127.0.0.1/s/abc to Test club", body);
            // The product's dates 2026-01-01 and 2026-03-31 show as 01-Jan-2026 and 31-Mar-2026.
            Assert.Contains("<legend><b><small>B-17</small></b></legend><b>Product(s)</b> : <br>Gold 3 months(Act:01-Jan-2026 Exp:31-Mar-2026)<br><b>Balance</b> : <br>INR 300", body);
            // ErrorLog is matched on the tenant as text.
            Assert.Equal(0L, Web.Scalar("SELECT COUNT(*) FROM ErrorLog WHERE TenantId = @p0 AND ErrorURL = 'WebTransactionBLL_SendBalancePaymentLink'", tenant.ToString()));
            // Both serial numbers land on the existing log row (Id = log), so the resend updates
            // that row instead of adding one.
            Assert.Equal(1L, Web.Scalar("SELECT COUNT(*) FROM TblWorkflowRequestLog WHERE Tenantid = @p0 AND Mail_SrNo IS NOT NULL AND SMS_SrNo IS NOT NULL AND Id = @p1", tenant, log));
        }

        [Fact]
        public void SendBalancePaymentLink_WithoutBalance_IsRefused()
        {
            // With a balance of 0 the call must refuse.
            Web.Scalar("UPDATE gym_memberCommon SET meco_Balance = 0 WHERE meco_Commonid = @p0", tenant);

            var result = WebTransactionBLL.SendBalancePaymentLink(tenant, tenant, 7, "tester", "Summary", "0");

            Assert.False(result.isSuccess);
            Assert.Equal("Member does not have any balance!", result.message);
            // A refusal leaves no workflow request behind.
            Assert.Equal(0L, Web.Scalar("SELECT COUNT(*) FROM TblWorkflowRequests WHERE CenterID = @p0", tenant));
        }
    }
}
