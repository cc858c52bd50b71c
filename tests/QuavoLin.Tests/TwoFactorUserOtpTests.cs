using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using SmsGateway;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// Two-factor verification of a back-office user (TwoFactorVerification.sentotptousersms): the
    /// OTP goes by SMS through the company's account (the SmsGateway stand-in), with the confirm
    /// link on the site's configured address, and is logged in the OTP history and the company's SMS queue.
    /// </summary>
    public class TwoFactorUserOtpTests
    {
        const int Port = 19250;

        [Fact]
        public void UserOtpBySms_ReachesTheUserWithItsConfirmLinkAndVerifiesOnce()
        {
            int company = 25000000 + new Random().Next(100000);
            // The page is reached under another host than the site's configured address.
            TestDb.WebRequest("http://localhost:8080/user/otp.aspx");
            HttpContext.Current.Session["UserID"] = company;
            HttpContext.Current.Session["UserName"] = "Ravi";
            HttpContext.Current.Session["TimeZone"] = "UTC";
            TestDb.Scalar("INSERT INTO Company (comp_CompanyId, comp_Name, comp_Timezone) VALUES (@c, 'Test company', 'UTC')", null, "@c", company);
            TestDb.Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@c, 'UTC')", null, "@c", company);
            TestDb.Scalar("INSERT INTO Users (UserId, UserName, CompanyId, user_MobileNo) VALUES (@c, 'Ravi', @c, '9812345678')", null, "@c", company);
            TestDb.Scalar("INSERT INTO otp_template (emstp_TemplateId, emstp_For, emstp_text) VALUES (@c, 'sms', 'Hi FIRSTNAME, your COMPANYNAME login code is OTPCODE')", null, "@c", company);
            TestDb.Scalar("INSERT INTO sms_providersettings (tenantid, companyid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (0, @c, 'SmsCountry', 'gymuser', 'secret', @ip, 'GYM', '/SMSCwebservice_Bulk.aspx?')",
                null, "@c", company, "@ip", "127.0.0.1:" + Port);
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();
                TwoFactorVerification tv = new TwoFactorVerification
                {
                    Session = new Dictionary<string, object> { { "UserID", company } },
                    Companyid = company, MemberId = company, TemplateId = company, pagename = "login"
                };

                int otpId = tv.sentotptousersms("9812345678");

                Assert.True(otpId > 0);
                string text = HttpUtility.UrlDecode(Regex.Match(Assert.Single(gateway.Requests).Body, "mno_msg=([^&]*)").Groups[1].Value);
                Match m = Regex.Match(text, @"^9812345678\^Hi Ravi, your Test company login code is (\d{6}) http://127\.0\.0\.1/.*\?id=" + otpId + @"&code=(\d{6})$");
                Assert.True(m.Success, text);
                Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
                Assert.Equal("3", Convert.ToString(TestDb.Scalar("SELECT q.StatusId FROM sms_queue q JOIN otp_history h ON h.otp_jobid = q.SrNo WHERE h.otp_id = @o AND q.TenantId = @c AND q.SmsFor = 'user'", null, "@o", otpId, "@c", company)));
                Assert.Single(TwoFactorVerification.verifyOTP(0, otpId, m.Groups[1].Value).Rows);
            }
        }
    }
}
