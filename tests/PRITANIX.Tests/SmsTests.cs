using System;
using System.Configuration;
using System.Linq;
using MySql.Data.MySqlClient;
using SmsGateway;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// An SMS to a member through 004's wrapper (Common.SendSMS → OTP.SMSMEMBERWrapper): GripSMS.dll
    /// is loaded from the host's bin folder, the message reaches the tenant's gateway (the SmsGateway
    /// stand-in) and the send is logged.
    /// </summary>
    public class SmsTests
    {
        const int Port = 19260;
        static readonly string Conn = ConfigurationManager.AppSettings["ConnectionInfo"];

        static object Scalar(string sql, params object[] values)
        {
            return BillingTestDb.Scalar(sql, values);
        }

        [Fact]
        public void SendSMS_ReachesTheGatewayAndLogsTheSend()
        {
            // The web host's part: its bin folder is the domain's private path.
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            int tenant = 26000000 + new Random().Next(100000);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone) VALUES (@p0, 'Test club', 'UTC')", tenant);
            Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@p0, 'SmsCountry', 'gymuser', 'secret', @p1, 'GYM', '/send.aspx?')",
                tenant, "127.0.0.1:" + Port);
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();

                long srno = Common.SendSMS("9876543210", "1", tenant.ToString(), "Your bill is ready", "7", "5", "purchase", "tester");

                GatewayRequest sms = Assert.Single(gateway.Requests);
                Assert.Equal("9876543210", sms.Query["mobilenumber"]);
                Assert.Equal("Your bill is ready", sms.Query["message"]);
                Assert.True(srno > 0);
                Assert.Equal("9876543210", Scalar("SELECT mobileno FROM smslogs WHERE srno = @p0 AND tenanatid = @p1", srno, tenant));
                Assert.StartsWith("OK", (string)Scalar("SELECT msgStatus FROM smslogs WHERE srno = @p0", srno));
                Assert.Equal("5", Scalar("SELECT smsTemplateId FROM smslogs WHERE srno = @p0", srno));
                Assert.Equal(DateTime.UtcNow.Date, ((DateTime)Scalar("SELECT date FROM smslogs WHERE srno = @p0", srno)).Date);
            }
        }
    }
}
