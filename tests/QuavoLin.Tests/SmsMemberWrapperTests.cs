using System;
using System.Data;
using System.Linq;
using System.Net;
using SmsGateway;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// SMS to members through 006's wrapper (QuavoLin.OTP.SMSMEMBERWrapper): GripSMS.dll is loaded
    /// from the host's bin folder, the numbers reach the tenant's gateway (the SmsGateway stand-in)
    /// in batches of the provider's bulk count, and each send is logged.
    /// </summary>
    public class SmsMemberWrapperTests
    {
        const int Port = 19261;

        /// <summary>A club whose provider row names the class at the address (bulk count given or none), and the members to send to.</summary>
        static DataTable Club(int tenant, string className, string address, string url, int? bulk, params string[] mobiles)
        {
            TestDb.PlugInsInBin();
            TestDb.Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@t, 'UTC')", null, "@t", tenant);
            // A null bulk leaves bulkcount NULL.
            TestDb.Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL, bulkcount) VALUES (@t, @class, 'gymuser', 'secret', @ip, 'GYM', @url, @bulk)",
                null, "@t", tenant, "@class", className, "@ip", address, "@url", url, "@bulk", bulk);
            DataTable members = new DataTable();
            members.Columns.Add("Mobileno");
            foreach (string mobile in mobiles)
                members.Rows.Add(mobile);
            return members;
        }

        [Fact]
        public void SendSMS_SendsInBatchesAndLogsEachSend()
        {
            int tenant = 26100000 + new Random().Next(100000);
            // A bulk count of 2 with three numbers gives two sends: 2 numbers, then 1.
            DataTable members = Club(tenant, "SmsCountry", "127.0.0.1:" + Port, "/send.aspx?", 2, "9000000001", "9000000002", "9000000003");
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();

                new QuavoLin.OTP.SMSMEMBERWrapper { MemberList = "1,2,3", MemberData = members, _Message = "Class moved to 7 pm", Tenantid = tenant.ToString(), UserId = "7", TemplateID = "" }.SendSMS();

                Assert.Equal(2, gateway.Requests.Count);
                Assert.Equal("9000000001,9000000002", gateway.Requests[0].Query["mobilenumber"]);
                // COUNT(*) comes back as a long. An empty TemplateID is logged as '0'.
                Assert.Equal(2L, TestDb.Scalar("SELECT COUNT(*) FROM smslogs WHERE tenanatid = @t AND msgStatus LIKE 'OK%' AND smsTemplateId = '0'", null, "@t", tenant));
                // The last logged send holds only the third number.
                Assert.Equal("9000000003", TestDb.Scalar("SELECT mobileno FROM smslogs WHERE tenanatid = @t ORDER BY srno DESC LIMIT 1", null, "@t", tenant));
            }
        }

        [Fact]
        public void SendSMS_ReachesAVectramindProvider()
        {
            int tenant = 40000000 + new Random().Next(1000000);
            DataTable members = Club(tenant, "Vectramind", "127.0.0.1:24001", "/api/send?", null, "9000000001");
            // Plain HTTP on 24000 and HTTPS on 24001; the provider row points at the HTTPS port.
            using (Gateway gateway = new Gateway(24000) { HttpsPort = 24001 })
            {
                gateway.Start();
                // Only the gateway's own certificate is accepted. The callback is process-wide, so
                // it is cleared in finally.
                ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == gateway.Certificate.GetCertHashString();
                try { new QuavoLin.OTP.SMSMEMBERWrapper { MemberList = "1", MemberData = members, _Message = "Gym closed", Tenantid = tenant.ToString(), UserId = "7", TemplateID = "" }.SendSMS(); }
                finally { ServicePointManager.ServerCertificateValidationCallback = null; }

                // This provider gets the number under "mobile", not "mobilenumber".
                Assert.Equal("127.0.0.1:24001 9000000001", gateway.Requests.Select(r => r.Host + " " + r.Query["mobile"]).SingleOrDefault());
                Assert.Equal("OK 1", TestDb.Scalar("SELECT msgStatus FROM smslogs WHERE tenanatid = @t", null, "@t", tenant));
            }
        }
    }
}
