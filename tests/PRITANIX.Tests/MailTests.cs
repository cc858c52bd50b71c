using System;
using System.Linq;
using MailRelaySoap;
using PRITANIX.OTP;
using SmtpStandIn;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's e-mail on MariaDB: through the mail API's relay SOAP service (SendEmail_Mandrill, the
    /// relay stand-in on the configured endpoint, port 19202) and over SMTP (the club's MailParam
    /// rows point at the SMTP stand-in on port 19201).
    /// </summary>
    public class MailTests
    {
        private static readonly MailRelay Relay = new MailRelay(19202);
        private static readonly SmtpRecorder Smtp = new SmtpRecorder(19201, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pritanix-mails"));

        private static SendEmail_Mandrill Mail(int tenant, int setting, string to, string cc, string body)
        {
            return new SendEmail_Mandrill
            {
                Password = "api-key", Body = body, Subject = "Welcome " + tenant, From_EmailID = "club@example.com", From_Name = "Club", To_EmailID = to,
                To_Name = "Asha", CC_EmailID = cc, SubAccount = "club", settingId = setting, Tenantid = tenant, Companyid = tenant, MemberId = tenant + 1, TemplateId = 4,
                pagename = "member", LogInUserId = 7, Attachment = new string[0]
            };
        }

        private static int Setting(int tenant, int credits)
        {
            return Convert.ToInt32(Scalar("INSERT INTO bulkemailsetting (bese_tenantid, bese_companyid, bese_balance) VALUES (@p0, @p0, @p1); SELECT LAST_INSERT_ID()", tenant, credits));
        }

        /// <summary>
        /// A welcome mail to a member with a copy: two credits are taken, the relay hands it on for
        /// both, and each recipient's answer is logged as sent with the relay's message id.
        /// </summary>
        [Fact]
        public void SendEmail_RelaysDebitsAndLogsEachRecipient()
        {
            int tenant = NewTenant(), setting = Setting(tenant, 5);

            Mail(tenant, setting, "asha@example.com", "desk@example.com", "<p>Hello</p>").SendEmail();

            RelayedMail sent = Relay.Mails.Single(m => m.Subject == "Welcome " + tenant);
            Assert.Equal(new[] { "asha@example.com", "desk@example.com", "<p>Hello</p>" }, new[] { sent.To, sent.Cc, sent.Body });
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT bese_balance FROM bulkemailsetting WHERE bese_settingid = @p0", setting)));
            Assert.Equal(sent.MessageIds.OrderBy(i => i), Enumerable.Range(0, 2).Select(i => Convert.ToString(Scalar(
                "SELECT emqu_ResponseJobId FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_Status = 'sent' AND emqu_StatusId = 3 ORDER BY emqu_ResponseJobId LIMIT 1 OFFSET " + i, tenant))));
        }

        /// <summary>
        /// No credits left: nothing is relayed and the mail is logged failed; an empty body is logged
        /// failed; an address the API finds invalid is logged invalid.
        /// </summary>
        [Fact]
        public void SendEmail_RefusesWithoutCreditsOrBodyAndLogsInvalidAddress()
        {
            int poor = NewTenant(), empty = NewTenant(), bad = NewTenant();
            Mail(poor, Setting(poor, 0), "asha@example.com", null, "Hi").SendEmail();
            Mail(empty, Setting(empty, 5), "asha@example.com", null, "").SendEmail();
            Mail(bad, Setting(bad, 5), "not-an-address", null, "Hi").SendEmail();

            Assert.DoesNotContain(Relay.Mails, m => m.Subject == "Welcome " + poor || m.Subject == "Welcome " + empty);
            Assert.Equal("Failed due to insufficient balance", Scalar("SELECT emqu_ErrorMessage FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_StatusId = 12", poor));
            Assert.Equal("Content Cannot be empty", Scalar("SELECT emqu_ErrorMessage FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_StatusId = 12", empty));
            Assert.Equal("invalid", Scalar("SELECT emqu_Status FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_StatusId = 11", bad));
        }

        /// <summary>An OTP mail is relayed and its log id returned.</summary>
        [Fact]
        public void OtpSendEmail_RelaysAndReturnsLogId()
        {
            int tenant = NewTenant();
            SendEmail_Mandrill otp = Mail(tenant, Setting(tenant, 1), "asha@example.com", null, "Your code is 4711");

            int log = otp.otp_SendEmail();

            Assert.Contains(Relay.Mails, m => m.Body == "Your code is 4711" && m.To == "asha@example.com");
            Assert.Equal("Your code is 4711", Scalar("SELECT emqu_TemplateText FROM gym_emailqueue WHERE emqu_Id = @p0 AND emqu_Status = 'sent' AND emqu_CompanyId = @p1", log, tenant));
        }

        /// <summary>
        /// Over SMTP from the club's MailParam account: a mail from a given sender (what GripThreadingBLL's
        /// threads run) and one from the club's own sender, and its log in the mail queue.
        /// </summary>
        [Fact]
        public void SmtpMail_SentThroughClubAccountAndLogged()
        {
            int tenant = NewTenant();
            Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_TEXT, PRM_Value, PRM_TenantID) VALUES ('MailParam', 'mailfrom', 'club@example.com', @p0), ('MailParam', 'mailpassword', 'pw', @p0), ('MailParam', 'mailsmtpserver', '127.0.0.1', @p0), ('MailParam', 'mailportno', '19201', @p0), ('MailParam', 'isssl', 'no', @p0)", tenant);

            HelperBLL.SendMailWithAnyMailId("desk@example.com", "asha@example.com", "<b>Receipt</b>", "Receipt " + tenant, tenant.ToString());
            PRITANIX.Core.Common.SendMail("ravi@example.com", "Reminder", "Reminder " + tenant, tenant.ToString());
            HelperBLL.LogEmail(tenant + 1, "<b>Receipt</b>", "Receipt " + tenant, "2026-12-13 10:00:00", "4", "receipt", tenant.ToString(), "7", "Desk");

            RecordedMail receipt = Smtp.Mails.Single(m => m.Data.Contains("Receipt " + tenant));
            Assert.Equal("desk@example.com", receipt.From);
            Assert.Equal(new[] { "asha@example.com" }, receipt.To);
            Assert.Equal("club@example.com", Smtp.Mails.Single(m => m.Data.Contains("Reminder " + tenant)).From);
            Assert.Equal("Desk", Scalar("SELECT emqu_CreatedByName FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_Subject = @p1", tenant, "Receipt " + tenant));

            // A club whose mail server does not answer: the send fails and its error is logged.
            Scalar("UPDATE gym_Parameters SET PRM_Value = '19209' WHERE PRM_TenantID = @p0 AND PRM_TEXT = 'mailportno'", tenant);
            long logged = (long)Scalar("SELECT COUNT(*) FROM ErrorLog WHERE ErrorExeption LIKE 'System.Net.Mail.SmtpException%'");
            HelperBLL.SendMailWithAnyMailId("desk@example.com", "asha@example.com", "<b>Receipt</b>", "Unsent " + tenant, tenant.ToString());
            Assert.Equal(logged + 1, Scalar("SELECT COUNT(*) FROM ErrorLog WHERE ErrorExeption LIKE 'System.Net.Mail.SmtpException%'"));
        }
    }
}
