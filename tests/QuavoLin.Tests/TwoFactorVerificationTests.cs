using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using System.Net;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using SmsGateway;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The mobile API's OTP on MariaDB: TwoFactorVerification sends the code by SMS through the tenant's
    /// provider (the SmsGateway stand-in) and verifies it. Each test works on a tenant of its own.
    /// </summary>
    public class TwoFactorVerificationTests : IDisposable
    {
        const int Port = 18055;
        readonly int tenant;
        static readonly Random rnd = new Random(Guid.NewGuid().GetHashCode());

        public TwoFactorVerificationTests()
        {
            lock (rnd) tenant = 2500000 + rnd.Next(33000);
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_TenantName) VALUES (@t, 'UTC', 'Test club')");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_Type) VALUES (@t, @t, 'Ann', 'Member', '9876543210', 'member')");
            Sql("INSERT INTO otp_template (emstp_TemplateId, emstp_For, emstp_text) VALUES (@t, 'sms', 'Dear FIRSTNAME, your CLUBNAME code is OTPCODE')");
        }

        public void Dispose()
        {
            Sql("DELETE FROM otp_history WHERE otp_tenantid = @t");
            Sql("DELETE FROM sms_queue WHERE TenantId = @t");
            Sql("DELETE FROM otp_template WHERE emstp_TemplateId = @t");
            Sql("DELETE FROM sms_providersettings WHERE tenantid = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        void Sql(string sql) { Scalar(sql); }

        int SendOtp(bool mobileApi = true)
        {
            TwoFactorVerification tv = new TwoFactorVerification
            {
                Session = new Dictionary<string, object>(), MemberId = tenant, Tenantid = tenant, TemplateId = tenant,
                pagename = mobileApi ? "mobileapi" : "online_web_page", IsMobileAPI = mobileApi
            };
            return tv.sentotpsms("9876543210");
        }

        [Fact]
        public void SendOtpBySms_ThenVerifyTheCodeTheMemberGot()
        {
            Sql("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@t, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:" + Port + "', 'GYM', '/SMSCwebservice_Bulk.aspx?')");
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();
                int otpId = SendOtp();

                Assert.True(otpId > 0);
                GatewayRequest sms = Assert.Single(gateway.Requests);
                var form = sms.Body.Split('&').Select(f => f.Split(new[] { '=' }, 2)).Where(f => f.Length == 2)
                    .ToDictionary(f => f[0], f => WebUtility.UrlDecode(f[1]));
                Assert.Equal("gymuser", form["User"]);
                Match m = Regex.Match(form["mno_msg"], @"^9876543210\^Dear Ann, your Test club code is (\d{6})$");
                Assert.True(m.Success, form["mno_msg"]);
                string code = m.Groups[1].Value;

                DataTable status = TwoFactorVerification.getOtpData_ByOtpId(otpId);
                Assert.Equal("1", Convert.ToString(status.Rows[0]["smssentstatus"]));
                Assert.Equal("3", Convert.ToString(status.Rows[0]["messageStatus"]));

                string wrong = code == "111111" ? "222222" : "111111";
                Assert.Equal(0, TwoFactorVerification.verifyOTP(tenant, otpId, wrong).Rows.Count);
                Assert.Equal(0, TwoFactorVerification.verifyOTP(tenant + 1, otpId, code).Rows.Count);
                Assert.Single(TwoFactorVerification.verifyOTP(tenant, otpId, code).Rows);
                Assert.Equal(0, TwoFactorVerification.verifyOTP(tenant, otpId, code).Rows.Count);
                Assert.Equal(1, Convert.ToInt32(Scalar("SELECT otp_status FROM otp_history WHERE otp_tenantid = @t")));
            }
        }

        [Fact]
        public void SendOtpBySms_InTheMembersOwnLanguage_GoesAsUnicode()
        {
            Sql("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@t, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:" + Port + "', 'GYM', '/SMSCwebservice_Bulk.aspx?')");
            Sql("UPDATE gym_memberCommon SET meco_LanguageId = 2 WHERE meco_Commonid = @t");
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();
                int otpId = SendOtp();

                string body = Assert.Single(gateway.Requests).Body;
                string code = Convert.ToString(Scalar("SELECT otp_hexcode FROM otp_history WHERE otp_id = " + otpId));
                Assert.Contains("&mno_msg=9876543210^" + TwoFactorVerification.GetUnicodeMessage("Dear Ann, your Test club code is " + code) + "&mtype=L&", body);
            }
        }

        [Fact]
        public void SendOtp_WithoutSmsProvider_LogsTheOtpAsNotSent()
        {
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();
                int otpId = SendOtp();

                Assert.True(otpId > 0);
                Assert.Empty(gateway.Requests);
                Assert.Equal("SMS Setting error.", Scalar("SELECT ErrorMessage FROM sms_queue WHERE TenantId = @t"));
                Assert.Equal("11", Convert.ToString(Scalar("SELECT StatusId FROM sms_queue WHERE TenantId = @t")));
            }
        }

        [Fact]
        public void SendOtp_FromTheOnlinePageWithAnEmptySession_IsLoggedAsSystemGenerated()
        {
            Assert.True(SendOtp(mobileApi: false) > 0);
            Assert.Equal("System generated", Scalar("SELECT otp_createdbyname FROM otp_history WHERE otp_tenantid = @t"));
        }
    }
}
