using System;
using System.Data;
using System.Linq;
using PRITANIX.OTP;
using SmsGateway;
using UrlShortener;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's SMS to a list of members (SMSMEMBERWrapper with the club's provider row, GripSMS.dll and
    /// the gateway stand-in on port 19204) and short links (BitLy through the shortener stand-in that
    /// bitly_api_url names, port 19203).
    /// </summary>
    public class SmsLinksTests
    {
        /// <summary>
        /// Three members through a provider that takes two numbers a request: two requests reach the
        /// gateway (the first with two numbers), and each send is logged with the gateway's answer.
        /// </summary>
        [Fact]
        public void SendSMS_BulkProviderSendsInBatchesAndLogsEach()
        {
            // The web host's part: its bin folder is the domain's private path.
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            int tenant = NewTenant();
            Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL, bulkcount) VALUES (@p0, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:19204', 'GYM', '/send.aspx?', 2)", tenant);
            DataTable members = new DataTable();
            members.Columns.Add("Mobileno");
            foreach (string mobile in new[] { "9800000001", "9800000002", "9800000003" })
                members.Rows.Add(mobile);

            using (Gateway gateway = new Gateway(19204))
            {
                gateway.Start();
                new SMSMEMBERWrapper { MemberList = "1,2,3", _Message = "Club closed on " + tenant, Tenantid = tenant.ToString(), UserId = "7", MemberData = members, TemplateID = "9" }.SendSMS();

                Assert.Equal(new[] { "9800000001,9800000002", "9800000003" }, gateway.Requests.Select(r => r.Query["mobilenumber"]));
                Assert.All(gateway.Requests, r => Assert.Equal("Club closed on " + tenant, r.Query["message"]));
            }
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM smslogs WHERE tenanatid = @p0 AND msgStatus LIKE 'OK%' AND smsTemplateId = '9'", tenant));
        }

        /// <summary>A long link is shortened to the shortener's link; the same link again keeps its hash.</summary>
        [Fact]
        public void Shorten_GivesShortLinkAndKeepsItsHash()
        {
            using (Shortener shortener = new Shortener(19203))
            {
                string longUrl = "http://127.0.0.1/pay?bill=" + Guid.NewGuid();

                bitly_api_response first = BitLy.shorten(longUrl), again = BitLy.shorten(longUrl);

                Assert.Equal("200", first.status_code);
                Assert.Equal("http://127.0.0.1:19203/" + first.data.hash, first.data.url);
                Assert.Equal(longUrl, first.data.long_url);
                Assert.Equal(new[] { "1", "0" }, new[] { first.data.new_hash, again.data.new_hash });
                Assert.Equal(first.data.url, again.data.url);
                Assert.Contains("access_token=test-token", shortener.Requests.First());
            }
        }
    }
}
