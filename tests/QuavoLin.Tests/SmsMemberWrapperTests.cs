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

        [Fact]
        public void SendSMS_SendsInBatchesAndLogsEachSend()
        {
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            int tenant = 26100000 + new Random().Next(100000);
            TestDb.Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@t, 'UTC')", null, "@t", tenant);
            TestDb.Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL, bulkcount) VALUES (@t, 'SmsCountry', 'gymuser', 'secret', @ip, 'GYM', '/send.aspx?', 2)",
                null, "@t", tenant, "@ip", "127.0.0.1:" + Port);
            DataTable members = new DataTable();
            members.Columns.Add("Mobileno");
            foreach (string mobile in new[] { "9000000001", "9000000002", "9000000003" })
                members.Rows.Add(mobile);
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();

                new QuavoLin.OTP.SMSMEMBERWrapper { MemberList = "1,2,3", MemberData = members, _Message = "Class moved to 7 pm", Tenantid = tenant.ToString(), UserId = "7", TemplateID = "" }.SendSMS();

                Assert.Equal(2, gateway.Requests.Count);
                Assert.Equal("9000000001,9000000002", gateway.Requests[0].Query["mobilenumber"]);
                Assert.Equal(2L, TestDb.Scalar("SELECT COUNT(*) FROM smslogs WHERE tenanatid = @t AND msgStatus LIKE 'OK%' AND smsTemplateId = '0'", null, "@t", tenant));
                Assert.Equal("9000000003", TestDb.Scalar("SELECT mobileno FROM smslogs WHERE tenanatid = @t ORDER BY srno DESC LIMIT 1", null, "@t", tenant));
            }
        }

        [Fact]
        public void SendSMS_ReachesAVectramindProvider()
        {
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            int tenant = 40000000 + new Random().Next(1000000);
            TestDb.Scalar("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@t, 'UTC')", null, "@t", tenant);
            TestDb.Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@t, 'Vectramind', 'gymuser', 'secret', '127.0.0.1:24001', 'GYM', '/api/send?')", null, "@t", tenant);
            DataTable members = new DataTable();
            members.Columns.Add("Mobileno");
            members.Rows.Add("9000000001");
            using (Gateway gateway = new Gateway(24000) { HttpsPort = 24001 })
            {
                gateway.Start();
                ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == gateway.Certificate.GetCertHashString();
                try { new QuavoLin.OTP.SMSMEMBERWrapper { MemberList = "1", MemberData = members, _Message = "Gym closed", Tenantid = tenant.ToString(), UserId = "7", TemplateID = "" }.SendSMS(); }
                finally { ServicePointManager.ServerCertificateValidationCallback = null; }

                Assert.Equal("127.0.0.1:24001 9000000001", gateway.Requests.Select(r => r.Host + " " + r.Query["mobile"]).SingleOrDefault());
                Assert.Equal("OK 1", TestDb.Scalar("SELECT msgStatus FROM smslogs WHERE tenanatid = @t", null, "@t", tenant));
            }
        }
    }
}
