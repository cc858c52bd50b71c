using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel.Configuration;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using MailRelaySoap;
using QuavoLin.OTP;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's e-mail through the mail API's relay SOAP client (SendEmail_Mandrill; the relay stand-in on the
    /// port of the configured endpoint) and the two-factor OTP by e-mail to a member and to a user
    /// (TwoFactorVerification), on tenants and companies of 25.2M-25.9M.
    /// </summary>
    public class QuavoLinMailTests
    {
        static readonly Random rnd = new Random(Guid.NewGuid().GetHashCode());
        static readonly int RelayPort = ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints[0].Address.Port;

        static int NewId()
        {
            lock (rnd) return 25200000 + rnd.Next(8000) * 100;
        }

        static object Scalar(string sql, params object[] values)
        {
            return TestDb.Scalar(sql, values);
        }

        static int Setting(int tenant, int company, int credits)
        {
            return Convert.ToInt32(Scalar("INSERT INTO bulkemailsetting (bese_tenantid, bese_companyid, bese_balance, bese_activeProvider, bese_userid, bese_fromname, bese_fromId, bese_password) " +
                "VALUES (@p0, @p1, @p2, 'alderix', 'club@example.com', 'Club', 'club', 'api-key'); SELECT LAST_INSERT_ID()", tenant, company, credits));
        }

        static SendEmail_Mandrill Mail(int tenant, int setting, string body)
        {
            return new SendEmail_Mandrill
            {
                Password = "api-key", Body = body, Subject = "Welcome " + tenant, From_EmailID = "club@example.com", From_Name = "Club", To_EmailID = "asha@example.com",
                To_Name = "Asha", CC_EmailID = "desk@example.com", SubAccount = "club", settingId = setting, Tenantid = tenant, Companyid = tenant, MemberId = tenant + 1,
                TemplateId = 4, pagename = "member", LogInUserId = 7, Attachment = new string[0]
            };
        }

        /// <summary>The page the web front end runs in: the request's address and the user's session.</summary>
        static void Page(int user)
        {
            TestDb.WebRequest("http://127.0.0.1/member/verify.aspx");
            HttpContext.Current.Session["UserID"] = user;
            HttpContext.Current.Session["UserName"] = "Ravi";
        }

        /// <summary>
        /// The mail with its copy: two credits are taken, the relay hands it on for both and each recipient's
        /// answer is logged as sent with the relay's id.
        /// </summary>
        [Fact]
        public void SendEmail_RelaysDebitsAndLogsEachRecipient()
        {
            int tenant = NewId(), setting = Setting(tenant, tenant, 5);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@p0, 'UTC')", tenant);
            using (MailRelay relay = new MailRelay(RelayPort))
            {
                Mail(tenant, setting, "<p>Hello</p>").SendEmail();

                RelayedMail sent = relay.Mails.Single();
                Assert.Equal(new[] { "asha@example.com", "desk@example.com", "<p>Hello</p>", "Welcome " + tenant }, new[] { sent.To, sent.Cc, sent.Body, sent.Subject });
                Assert.Equal(3, Convert.ToInt32(Scalar("SELECT bese_balance FROM bulkemailsetting WHERE bese_settingid = @p0", setting)));
                Assert.Equal(sent.MessageIds.OrderBy(i => i), Enumerable.Range(0, 2).Select(i => Convert.ToString(Scalar(
                    "SELECT emqu_ResponseJobId FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_Status = 'sent' AND emqu_StatusId = 3 AND emqu_EmailFor = 'member' ORDER BY emqu_ResponseJobId LIMIT 1 OFFSET " + i, tenant))));
            }
        }

        /// <summary>The relay cannot be reached: the mail is logged as failed and the two credits go back.</summary>
        [Fact]
        public void SendEmail_RelayUnreachable_LogsFailureAndRevertsCredits()
        {
            int tenant = NewId(), setting = Setting(tenant, tenant, 5);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@p0, 'UTC')", tenant);

            Mail(tenant, setting, "<p>Hello</p>").SendEmail();

            Assert.Equal("Failed While Sending", Scalar("SELECT emqu_Status FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_StatusId = 12", tenant));
            Assert.Equal(5, Convert.ToInt32(Scalar("SELECT bese_balance FROM bulkemailsetting WHERE bese_settingid = @p0", setting)));
        }

        /// <summary>
        /// A member's OTP by e-mail through the club's account: the mail carries the code, the confirm-action
        /// block and the link of the page that asked; the OTP history is linked to the mail's log row and the
        /// code verifies.
        /// </summary>
        [Fact]
        public void MemberOtpByEmail_CarriesConfirmActionAndVerifies()
        {
            int tenant = NewId();
            Page(tenant);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_TenantName) VALUES (@p0, 'UTC', 'Test club')", tenant);
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_EmailAddress) VALUES (@p0, @p0, 'Ann', 'Member', 'ann@example.com')", tenant);
            Scalar("INSERT INTO otp_template (emstp_TemplateId, emstp_For, emstp_subject, emstp_text) VALUES (@p0, 'email', 'Verify your e-mail', 'Dear FIRSTNAME, your CLUBNAME code is OTPCODE. ')", tenant);
            int setting = Setting(tenant, tenant, 1);
            using (MailRelay relay = new MailRelay(RelayPort))
            {
                TwoFactorVerification tv = new TwoFactorVerification
                {
                    Session = new Dictionary<string, object> { { "UserID", tenant }, { "UserName", "Ravi" }, { "TimeZone", "UTC" } },
                    MemberId = tenant, Tenantid = tenant, TemplateId = tenant, pagename = "member profile"
                };

                int otpId = tv.sentotpemail();

                RelayedMail mail = relay.Mails.Single();
                Assert.Equal(new[] { "ann@example.com", "Verify your e-mail", "club@example.com" }, new[] { mail.To, mail.Subject, mail.From });
                Match m = Regex.Match(mail.Body, "\"@type\": \"ConfirmAction\".*\"url\": \"http://127\\.0\\.0\\.1/\\?id=" + otpId + "&code=(\\d{6})\".*Dear Ann, your Test club code is (\\d{6})\\.");
                Assert.True(m.Success, mail.Body);
                Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
                Assert.Equal(0, Convert.ToInt32(Scalar("SELECT bese_balance FROM bulkemailsetting WHERE bese_settingid = @p0", setting)));
                Assert.Equal("sent", Scalar("SELECT q.emqu_Status FROM gym_emailqueue q JOIN otp_history h ON h.otp_jobid = q.emqu_Id WHERE h.otp_id = @p0 AND q.emqu_MemberId = @p1", otpId, tenant));
                Assert.Single(TwoFactorVerification.verifyOTP(tenant, otpId, m.Groups[1].Value).Rows);
            }
        }

        /// <summary>
        /// A user's OTP by e-mail at company level: the company's account pays, the mail is logged as the
        /// user's with the company, and the code verifies.
        /// </summary>
        [Fact]
        public void UserOtpByEmail_ThroughTheCompanysAccount()
        {
            int company = NewId();
            Page(company);
            Scalar("INSERT INTO Company (comp_CompanyId, comp_Name, comp_Timezone) VALUES (@p0, 'Test company', 'UTC')", company);
            Scalar("INSERT INTO Users (UserId, UserName, CompanyId, user_emailid) VALUES (@p0, 'Ravi', @p0, 'ravi@example.com')", company);
            Scalar("INSERT INTO otp_template (emstp_TemplateId, emstp_For, emstp_subject, emstp_text) VALUES (@p0, 'email', 'Your login code', 'Hi FIRSTNAME, your COMPANYNAME login code is OTPCODE. ')", company);
            int setting = Setting(0, company, 2);
            using (MailRelay relay = new MailRelay(RelayPort))
            {
                TwoFactorVerification tv = new TwoFactorVerification
                {
                    Session = new Dictionary<string, object> { { "UserID", company }, { "companyId", company } },
                    Companyid = company, MemberId = company, TemplateId = company, pagename = "login"
                };

                int otpId = tv.sentotptouseremail();

                RelayedMail mail = relay.Mails.Single();
                Assert.Equal("ravi@example.com", mail.To);
                string code = Regex.Match(mail.Body, "Hi Ravi, your Test company login code is (\\d{6})\\.").Groups[1].Value;
                Assert.Contains("?id=" + otpId + "&code=" + code, mail.Body);
                Assert.Equal(1, Convert.ToInt32(Scalar("SELECT bese_balance FROM bulkemailsetting WHERE bese_settingid = @p0", setting)));
                Assert.Equal("user", Scalar("SELECT q.emqu_EmailFor FROM gym_emailqueue q JOIN otp_history h ON h.otp_jobid = q.emqu_Id WHERE h.otp_id = @p0 AND q.emqu_CompanyId = @p1 AND q.emqu_Status = 'sent'", otpId, company));
                Assert.Single(TwoFactorVerification.verifyOTP(0, otpId, code).Rows);
            }
        }
    }
}
