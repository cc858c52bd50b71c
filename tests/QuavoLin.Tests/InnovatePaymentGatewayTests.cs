using QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The Innovate gateway's request codes and response messages, taken through the gateway interface as
    /// the payment page takes them. Nothing here reaches the network.
    /// </summary>
    public class InnovatePaymentGatewayTests
    {
        readonly IPaymentGatewayType gateway = new Innovate_PaymentGateway();

        [Fact]
        public void Request_CountryAndCurrencyCodes_FallBackToUs()
        {
            Assert.Equal("AE", gateway.GetCountryCode("United Arab Emirates"));
            Assert.Equal("US", gateway.GetCountryCode("taiwan"));
            Assert.Equal("OMR", gateway.GetCurrencyCode("omani rial"));
            Assert.Equal("USD", gateway.GetCurrencyCode("Omani Rial"));
        }

        [Fact]
        public void Response_StatusAndCodeGiveTheMessage()
        {
            Assert.Equal("Authorised Payment ", gateway.GetErrorMessage(" A ", "41"));
            Assert.Equal("Authorised, but placed on hold. Manual inspection required.", gateway.GetErrorMessage("h", ""));
            Assert.Equal("Insufficient funds ", gateway.GetErrorMessage("D", " 41"));
            Assert.Equal("Transaction cancelled ", gateway.GetErrorMessage("c", "33"));
            Assert.Equal("some error occured", gateway.GetErrorMessage("e", "41"));
        }
    }
}
