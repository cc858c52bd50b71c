using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using RaltaLin.SMS;
using SmsGateway;
using Xunit;

namespace GripSMS.Tests
{
    public class GatewayFixture : IDisposable
    {
        public readonly Gateway Gateway = new Gateway(18008) { HttpsPort = 18009 };
        public GatewayFixture() { Gateway.Start(); }
        public void Dispose() { Gateway.Dispose(); }
    }

    [Collection("Gateway certificate")]
    public class ProviderTests : IClassFixture<GatewayFixture>
    {
        readonly Gateway _gateway;
        public ProviderTests(GatewayFixture fixture) { _gateway = fixture.Gateway; }

        // As SMSMEMBERWrapper does: load GripSMS.dll, pick the type named "raltalin.sms." + ClassName,
        // cast it to the interface, set the provider row's values and send.
        static ISynoLin Send(string className, string providerIPAddress, string username, string password, string senderId,
            string cdmaheader, string appendurl, string mobileno, bool isBulkSMS, string parameterOrder, string message)
        {
            Assembly sms = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GripSMS.dll"));
            Type t = sms.GetTypes().First(x => x.FullName.ToLower().CompareTo("raltalin.sms." + className.Trim().ToLower()) == 0);
            ISynoLin obj = (ISynoLin)Activator.CreateInstance(t);
            obj.username = username;
            obj.password = password;
            obj.senderId = senderId;
            obj.providerIPAddress = providerIPAddress;
            obj.message = message;
            obj.cdmaheader = cdmaheader;
            obj.appendurl = appendurl;
            obj.mobileno = mobileno;
            obj.isBulkSMS = isBulkSMS;
            obj.ParameterOrder = parameterOrder;
            obj.sendSMS();
            return obj;
        }

        GatewayRequest Received(string text)
        {
            return _gateway.Requests.Last(r => (r.Body + r.Query["message"] + r.Query["text"]).Contains(text));
        }

        [Fact]
        public void SmsCountry_sends_its_fixed_query_keys_to_the_gateway()
        {
            string text = "Welcome " + Guid.NewGuid();
            ISynoLin obj = Send("SmsCountry", "127.0.0.1:18008", "gymuser", "secret", "GYMSND", "", "/SMSCwebservice_Bulk.aspx?", "9876543210", false, "", text);

            GatewayRequest r = Received(text);
            Assert.Equal("/SMSCwebservice_Bulk.aspx", r.Path);
            Assert.Equal(new[] { "User", "passwd", "mobilenumber", "message", "sid", "mtype", "DR" }, r.Query.AllKeys);
            Assert.Equal("gymuser", r.Query["User"]);
            Assert.Equal("secret", r.Query["passwd"]);
            Assert.Equal("9876543210", r.Query["mobilenumber"]);
            Assert.Equal("GYMSND", r.Query["sid"]);
            Assert.Equal("OK " + r.Id, obj.smsresult);
            Assert.True(obj.isSent);
        }

        [Fact]
        public void WahiXSms_sends_the_plain_message_type_and_a_password_with_an_ampersand()
        {
            string text = "Welcome " + Guid.NewGuid();
            Send("WahiXSms", "127.0.0.1:18008", "gymuser", "se&cret", "GYMSND", "", "/send?", "9876543210", false, "", text);

            GatewayRequest r = Received(text);
            Assert.Equal("N", r.Query["mtype"]);
            Assert.Equal("se&cret", r.Query["passwd"]);
        }

        [Fact]
        public void Thesoluters_sends_the_plain_unicode_flag_and_credentials_with_reserved_characters()
        {
            string text = "Welcome " + Guid.NewGuid();
            Send("thesoluters", "127.0.0.1:18008", "gym&co", "p+ss&1", "GYMSND", "", "/send?", "9876543210", true, "", text);

            GatewayRequest r = Received(text);
            Assert.Equal("0", r.Query["unicode"]);
            Assert.Equal("gym&co", r.Query["UserName"]);
            Assert.Equal("p+ss&1", r.Query["password"]);
        }

        [Fact]
        public void MobiHub_sends_a_user_name_password_and_sender_with_reserved_characters_whole()
        {
            string text = "Welcome " + Guid.NewGuid();
            Send("mobiHub", "127.0.0.1:18008", "gym&co", "p+ss word", "GYM&SND", "", "/send?", "9876543210", false, "", text);

            GatewayRequest r = _gateway.Requests.Last(x => x.Query["msg"] == text);
            Assert.Equal(new[] { "user", "pwd", "mobile", "sender", "CDMAHeader", "msg" }, r.Query.AllKeys);
            Assert.Equal("gym&co", r.Query["user"]);
            Assert.Equal("p+ss word", r.Query["pwd"]);
            Assert.Equal("GYM&SND", r.Query["sender"]);
        }

        [Theory]
        [InlineData("WorldKlickSMS")]
        [InlineData("BCubeIt")]
        [InlineData("bookingdomain")]
        public void Credentials_go_over_https_to_the_providers_address(string className)
        {
            string text = "Welcome " + Guid.NewGuid();
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == _gateway.Certificate.GetCertHashString();
            try { Send(className, "127.0.0.1:18009", "gymuser", "secret", "GYMSND", "", "/send?", "9876543210", false, "", text); }
            finally { ServicePointManager.ServerCertificateValidationCallback = null; }

            GatewayRequest r = Received(text);
            Assert.Equal("127.0.0.1:18009 /send", r.Host + " " + r.Path);
            Assert.Equal("secret", r.Query["password"]);
        }

        [Fact]
        public void Other_builds_the_query_in_the_rows_parameter_order_from_its_key_fields()
        {
            string text = "Renew & save " + Guid.NewGuid();
            ISynoLin obj = Send("other", "http://127.0.0.1:18008/api/send?", "uid=gymuser", "pwd=secret", "from=GYMSND",
                "text=", "to=", "9876543210", false, "url, senderid,username,mobileno,msg,password", text);

            GatewayRequest r = Received(text);
            Assert.Equal("/api/send", r.Path);
            Assert.Equal(new[] { "from", "uid", "to", "text", "pwd" }, r.Query.AllKeys);
            Assert.Equal("GYMSND", r.Query["from"]);
            Assert.Equal("9876543210", r.Query["to"]);
            Assert.Equal(text, r.Query["text"]);
            Assert.Equal("OK " + r.Id, obj.smsresult);
        }

        [Fact]
        public void Other_pushes_a_bulk_batch_to_the_ismartsms_soap_service_as_one_message()
        {
            string text = "Class moved " + Guid.NewGuid();
            ISynoLin obj = Send("Other", "ismartsms.net", "gymuser", "secret", "GYMSND", "", "", "9876543210,9123456789,", true, "", text);

            GatewayRequest r = Received(text);
            Assert.Equal("http://tempuri.org/PushMessage", r.SoapAction.Trim('"'));
            Assert.Equal(new[] { "9876543210", "9123456789" }, r.SoapFields["Recipients"]);
            Assert.Equal("gymuser", r.SoapFields["UserID"].Single());
            Assert.Equal("secret", r.SoapFields["Password"].Single());
            Assert.Equal("2", obj.smsresult);
        }

        [Fact]
        public void A_gateway_that_cannot_be_reached_fails_the_send()
        {
            ISynoLin obj = (ISynoLin)Activator.CreateInstance(typeof(Common).Assembly.GetType("RaltaLin.SMS.SmsCube"));
            obj.providerIPAddress = "127.0.0.1:1";
            obj.appendurl = "/send?";
            obj.mobileno = "9876543210";
            Assert.ThrowsAny<System.Net.WebException>(() => obj.sendSMS());
            Assert.False(obj.isSent);
        }
    }
}
