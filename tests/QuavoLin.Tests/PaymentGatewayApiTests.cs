using System;
using System.Net;
using AldeRix.QuavoLin;
using IntegraPay.HostedPaymentDemo;
using IntegraPayStandIn;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The payment gateways' own calls: IntegraPay's hosted real-time payment (through the IntegraPay
    /// stand-in, which keeps a payment unpaid until the payer's page is posted) and Airpay's checks
    /// of a post and its secure hash.
    /// </summary>
    public class PaymentGatewayApiTests
    {
        const int Port = 19255;

        [Fact]
        public void IntegraPayHostedPayment_IsUnpaidUntilThePayerPays()
        {
            using (HostedPaymentServer server = new HostedPaymentServer(Port, "gym", "secret"))
            {
                server.Start();
                IntegraPayApiHandler api = new IntegraPayApiHandler("http://127.0.0.1:" + Port, "gym", "secret");

                string token = api.PreHostedRealTimePayment("http://127.0.0.1/return", "B-77", "Gold 3 months", 1499.50m, "M-9", "Asha", "Rao",
                    "", "", "", "", "", "asha@example.com", "", "9876543210", false, "tester");

                // 1499.50 is sent as whole cents: 1499.50 × 100 = 149950.
                Assert.Equal(149950, server.Payments[token].AmountInCents);
                // Until the payer's page is posted, the payment reads back as "F".
                Assert.Equal("F", api.PostHostedRealTimePayment(token).ResultID);
                string page = api.HostedPaymentRedirectUrl(token);
                // Posting the hosted page is what marks the payment paid.
                Assert.Equal("Paid", new WebClient().UploadString(page, "pay=1"));
                IntegraPayApiHandler.PostHostedRealTimePaymentResult paid = api.PostHostedRealTimePayment(token);
                Assert.Equal("S", paid.ResultID);
                Assert.Equal("Approved", paid.ResultDescription);
                // A wrong password is refused with an ApplicationException whose message starts
                // with "AUTH".
                Exception refused = Assert.Throws<ApplicationException>(() => new IntegraPayApiHandler("http://127.0.0.1:" + Port, "gym", "wrong").PostHostedRealTimePayment(token));
                Assert.StartsWith("AUTH", refused.Message);
            }
        }

        [Fact]
        public void AirpayPost_IsValidatedAndItsHashChecked()
        {
            // A valid post returns "", not a message.
            Assert.Equal("", AirpayApi.validateAirpaypost("asha@example.com", "9876543210", "Asha", "Rao", "", "Pune", "", "", "411001", "1499.50", "B-77"));
            Assert.Equal("Please enter valid email.", AirpayApi.validateAirpaypost("asha@", "9876543210", "Asha", "Rao", "", "", "", "", "", "1499.50", "B-77"));
            Assert.Equal("Please enter valid amount.", AirpayApi.validateAirpaypost("asha@example.com", "9876543210", "Asha", "Rao", "", "", "", "", "", "14a", "B-77"));
            // With everything blank, one message names all the required fields.
            Assert.Equal("Token,Email,PhoneNo,Fname,Lname,OrderId,Amount,PaymentMode cannot be blank.",
                AirpayApi.validateAirpaypostForStandingInstruction("", "", "", "", "", "", "", "", "", "", "", "", ""));
            string crc = new AirpayApi().CRCCode("B-77|1499.50|200", "0");
            // The hex CRC is turned into its unsigned decimal text, e.g. "FFFFFFFF" becomes
            // "4294967295", which is the form the check compares against.
            string key = Convert.ToUInt32(crc, 16).ToString();
            Assert.Equal("secure hash match.", AirpayApi.AirpayValidateCRCCode("B-77|1499.50|200", key));
            // Changing the last character of the data breaks the match.
            Assert.Equal("secure hash mismatch", AirpayApi.AirpayValidateCRCCode("B-77|1499.50|201", key));
        }

        [Fact]
        public void AirpayValidatePost_RefusesAPostThatFailsACheck()
        {
            // Returns the text "True" or "False", not a bool.
            Assert.Equal("True", AirpayApi.validatepost("asha@example.com", "9876543210", "Asha", "Rao", "", "Pune", "", "", "411001", "1499.50", "B-77"));
            Assert.Equal("False", AirpayApi.validatepost("asha@", "9876543210", "Asha", "Rao", "", "Pune", "", "", "411001", "1499.50", "B-77"));
        }
    }
}
