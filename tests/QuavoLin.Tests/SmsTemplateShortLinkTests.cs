using System;
using System.Configuration;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using MySql.Data.MySqlClient;
using QuavoLin.OTP;
using UrlShortener;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's SMS/e-mail account lookups (SmsTemplateBLL) and short links (BitLy through the shortener
    /// stand-in on the port bitly_api_url names), on tenants of 25.2M-25.9M (ids ending in 50).
    /// </summary>
    public class SmsTemplateShortLinkTests
    {
        /// <summary>A club's active SMS provider; an inactive one is passed over (the e-mail accounts: QuavoLinMailTests).</summary>
        [Fact]
        public void SmsTemplateBLL_ReadsTheClubsActiveProvider()
        {
            int tenant = 25200050 + new Random(Guid.NewGuid().GetHashCode()).Next(8000) * 100;
            TestDb.Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, providerIPAddress, IsActive) VALUES (@p0, 'Old', 'old', '127.0.0.1:1', 0), (@p0, 'SmsCountry', 'gymuser', '127.0.0.1:19258', 1)", new object[] { tenant });

            DataTable sms = SmsTemplateBLL.SMSProvider_getall_forTenant(new[] { new MySqlParameter("@tenantid", tenant) });

            Assert.Equal("SmsCountry", Convert.ToString(sms.Rows.Cast<DataRow>().Single()["ClassName"]));
        }

        /// <summary>A long link is shortened to the shortener's link; the same link again keeps its hash.</summary>
        [Fact]
        public void BitLyShorten_GivesShortLinkAndKeepsItsHash()
        {
            string api = ConfigurationManager.AppSettings["bitly_api_url"];
            using (Shortener shortener = new Shortener(new Uri(api).Port))
            {
                string longUrl = "http://127.0.0.1/member/verify?id=" + Guid.NewGuid();

                bitly_api_response first = BitLy.shorten(longUrl), again = BitLy.shorten(longUrl);

                Assert.Equal("200", first.status_code);
                Assert.Equal(api + "/" + first.data.hash, first.data.url);
                Assert.Equal(longUrl, first.data.long_url);
                Assert.Equal(new[] { "1", "0" }, new[] { first.data.new_hash, again.data.new_hash });
                Assert.Contains("access_token=test-token", shortener.Requests.First());
            }
        }
    }
}
