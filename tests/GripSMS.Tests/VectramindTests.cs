using System.Linq;
using System.Net;
using System.Net.Security;
using RaltaLin.SMS;
using SmsGateway;
using Xunit;

namespace GripSMS.Tests
{
    /// <summary>
    /// Vectramind sends to https:// + the provider row's address: the SmsGateway stand-in's HTTPS port
    /// (23504), whose certificate, made at its start, only this test trusts.
    /// </summary>
    [Collection("Gateway certificate")]
    public class VectramindTests
    {
        static ISynoLin Send()
        {
            ISynoLin obj = new Vectramind { providerIPAddress = "127.0.0.1:23504", appendurl = "/api/send?", username = "gymuser", password = "secret", senderId = "GYMSND", mobileno = "9876543210", message = "Class at 7 & 8" };
            obj.sendSMS();
            return obj;
        }

        [Fact]
        public void Send_GoesOverHttpsToTheProvidersAddress_OnlyWhenItsCertificateIsTrusted()
        {
            using (Gateway gateway = new Gateway(23503) { HttpsPort = 23504 })
            {
                gateway.Start();
                Assert.ThrowsAny<WebException>(() => Send());
                ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => errors == SslPolicyErrors.None || cert.GetCertHashString() == gateway.Certificate.GetCertHashString();
                try
                {
                    ISynoLin obj = Send();

                    GatewayRequest r = gateway.Requests.Single();
                    Assert.Equal("127.0.0.1:23504 /api/send", r.Host + " " + r.Path);
                    Assert.Equal("user=gymuser&pass=secret&mobile=9876543210&senderid=GYMSND&lang=0&message=Class+at+7+%26+8", r.Query.ToString());
                    Assert.Equal("OK 1", obj.smsresult);
                    Assert.True(obj.isSent);
                }
                finally { ServicePointManager.ServerCertificateValidationCallback = null; }
            }
        }
    }
}
