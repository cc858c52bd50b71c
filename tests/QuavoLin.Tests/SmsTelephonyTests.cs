using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using SmsGateway;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// SMS and click-to-call at providers' own hosts, on the SmsGateway stand-in (port 23500; App.config's
    /// SecureBulkSmsUrl and ExotelUrl name it, and its defaultProxy is the stand-in's proxy port 23502).
    /// Each test works on a tenant and sub-account of its own (35000000-35999999).
    /// </summary>
    public class SmsTelephonyTests
    {
        const int Port = 23500;
        readonly int tenant = 35000000 + new Random(Guid.NewGuid().GetHashCode()).Next(1000000);

        static Gateway Start(params string[] dnd)
        {
            Gateway gateway = new Gateway(Port) { ProxyPort = Port + 2, Dnd = new HashSet<string>(dnd) };
            gateway.Start();
            return gateway;
        }

        MiddleSendSmsBLL SubAccount(string credit)
        {
            MiddleSendSmsBLL api = new MiddleSendSmsBLL { resellarusername = "reseller", resellarpassword = "rpw", username = "sub" + tenant, password = "pw", SenderName = "GYM", Amount = credit, Validty = "30", ModeOfPayment = "Cash", Remarks = "Top-up" };
            Assert.Contains("\"Status\":\"OK\"", api.AddCredit());
            return api;
        }

        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        [Fact]
        public void OtpSms_GoesOnTheSubAccountsCredit_ThenIsRefusedWhenItIsUsedUp()
        {
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_TenantName) VALUES (@t, 'UTC', 'Test club')");
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_MobileNo, meco_Type) VALUES (@t, @t, 'Ann', '9876543210', 'member')");
            Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, senderid) VALUES (@t, 'Other', CONCAT('sub', @t), 'pw', 'GYM')");
            using (Gateway gateway = Start())
            {
                MiddleSendSmsBLL api = SubAccount("1");
                TwoFactorVerification tv = new TwoFactorVerification();
                tv.SendOTPSMS("9876543210", tenant, tenant, "Your code is 123456", "7", tenant.ToString(), true);
                tv.SendOTPSMS("9876543210", tenant, tenant, "Your code is 654321", "7", tenant.ToString(), true);

                GatewayRequest sent = gateway.Requests[1];
                Assert.Equal("/Developer/api/SendSMS/SingleSMS", sent.Path);
                Assert.Contains("\"Message\": \"Your code is 123456\"", sent.Body);
                Assert.Equal("M2 3 ; 0 11 Insufficient credits", string.Join(" ; ", new[] { 0, 1 }.Select(i => Scalar("SELECT CONCAT_WS(' ', responseJobId, StatusId, NULLIF(ErrorMessage, '')) FROM sms_queue WHERE TenantId = @t ORDER BY SrNo LIMIT 1 OFFSET " + i))));
                string error = "";
                Assert.Equal("0", api.GetBalance(ref error));
                Scalar("DELETE FROM sms_queue WHERE TenantId = @t; DELETE FROM sms_providersettings WHERE tenantid = @t; DELETE FROM gym_memberCommon WHERE meco_tenantId = @t; DELETE FROM tenant WHERE tent_tenantId = @t");
            }
        }

        [Fact]
        public void BulkSms_UsesOneCreditANumber_RefusedBeyondTheCreditAndForAnUnknownSubAccount()
        {
            using (Gateway gateway = Start())
            {
                MiddleSendSmsBLL api = SubAccount("2");
                api.smssendingtype = "Bulk";
                api.ReferenceName = "Offer";
                api.MessageDetails = new[] { new MobileNumbers { To = "9876543211", Message = "Hi Ann" }, new MobileNumbers { To = "9876543212", Message = "Hi Bob" } };

                Dictionary<string, string> sent = api.Sendsms();
                Dictionary<string, string> beyond = api.Sendsms();

                Assert.Equal(new[] { "B2", "3", "" }, sent.Values);
                Assert.Equal(new[] { "0", "11", "Insufficient credits" }, beyond.Values);
                string error = "";
                Assert.Equal("0", api.GetBalance(ref error));
                api.username = "none" + tenant;
                Assert.Equal("", api.GetBalance(ref error));
                Assert.Equal("Sub account none" + tenant + " not found", error);
            }
        }

        [Fact]
        public void CreditTransfer_WithTheGatewayDown_ThrowsInsteadOfReturningTheErrorAsTheReply()
        {
            MiddleSendSmsBLL api = new MiddleSendSmsBLL { resellarusername = "reseller", resellarpassword = "rpw", username = "sub" + tenant, Amount = "5", Validty = "30", ModeOfPayment = "Cash", Remarks = "Top-up" };
            Assert.Throws<WebException>(() => api.AddCredit());
        }

        [Fact]
        public void ClickToCall_WhiteListsADndNumberThenConnects_AndFindsAnInvalidNumber()
        {
            using (Gateway gateway = Start("09800000001"))
            {
                Assert.Throws<WebException>(() => Exotel.ConnectCustomertoAgent("09800000001", "09800000002", "08030000000", "trans", null, null, null, null, "gym" + tenant, "token"));

                Assert.Equal("##@call@##", Exotel.checkdndstatus("09800000001", "09800000002", "gym" + tenant, "token", "08030000000"));
                Assert.Equal("##@call@##", Exotel.checkdndstatus("09800000001", null, "gym" + tenant, "token", "08030000000"));
                string call = Exotel.ConnectCustomertoAgent("09800000001", "09800000002", "08030000000", "trans", "600", null, null, null, "gym" + tenant, "token");

                Assert.Contains("<Status>in-progress</Status>", call);
                Assert.Equal("VirtualNumber=08030000000&Number[]=09800000001", gateway.Requests.Where(r => r.Path.EndsWith("/CustomerWhitelist/")).Select(r => r.Body).Distinct().Single());
                Assert.Equal("InValid Number", Exotel.checkdndstatus("12345", null, "gym" + tenant, "token", "08030000000"));
            }
        }

        [Fact]
        public void OneToOneSms_ToTheHostTheCodeNames_GoesThroughTheConfiguredProxy()
        {
            using (Gateway gateway = Start())
            {
                string answer = new AlderixSmsApiBLL().SendSMS("gym", "secret", "9876543210", "Closed today");

                GatewayRequest sent = gateway.Requests.Single();
                Assert.Equal("OK 1", answer);
                Assert.Equal("www.smscountry.com /SMSCwebservice_bulk.aspx", sent.Host + " " + sent.Path);
                Assert.Equal("User=gym&passwd=secret&mobilenumber=9876543210&message=Closed+today", sent.Body);
            }
            Assert.Contains("refused", new AlderixSmsApiBLL().SendSMS("gym", "secret", "9876543210", "Closed today"), StringComparison.OrdinalIgnoreCase);
        }
    }
}
