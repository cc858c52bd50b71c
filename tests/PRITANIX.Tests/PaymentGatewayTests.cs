using System;
using System.Net;
using System.Reflection;
using PRITANIX.PaymentGateway;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// The hosted pay page (PaytabClient) against the PayTabs stand-in on 127.0.0.1: the page is made
    /// for the amount, stays unpaid until the test pays on its payment_url, then reports the payment.
    /// </summary>
    public class PaymentGatewayTests
    {
        /// <summary>
        /// Created once for the class when the static fields initialise. Its port must match the
        /// 19192 in the URLs set below.
        /// </summary>
        static readonly PayTabsStandIn.PayTabsServer PayTabs = new PayTabsStandIn.PayTabsServer(19192);

        /// <summary>The client's API addresses (fixed PayTabs URLs in the code) point at the stand-in.</summary>
        static PaymentGatewayTests()
        {
            // The fields are non-public statics, found by name. If one is renamed, GetField
            // returns null, the static constructor throws, and every test in the class fails with
            // a TypeInitializationException.
            typeof(PaytabClient).GetField("CREATEPAYPAGE_URL", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "http://127.0.0.1:19192/apiv2/create_pay_page");
            typeof(PaytabClient).GetField("Verifypayment_URL", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "http://127.0.0.1:19192/apiv2/verify_payment");
        }

        [Fact]
        public void CreatePayPage_IsUnpaidUntilPaid_ThenGetPaymentReportsIt()
        {
            PaytabClient client = new PaytabClient("club@example.com", "s3cret");
            Paytab_Response page = client.CreatePayPage(new PayPage
            {
                site_url = "http://127.0.0.1", return_url = "http://127.0.0.1/paid", title = "Balance B-17", cc_first_name = "Asha", cc_last_name = "Rao",
                cc_phone_number = "91", phone_number = "9876543210", email = "asha@example.com", products_per_title = "Gold 3 months", unit_price = "300",
                quantity = "1", other_charges = "0", amount = "300", currency = "INR", reference_no = "B-17", ip_customer = "127.0.0.1", ip_merchant = "127.0.0.1",
                billing_address = "1 Main St", state = "KA", city = "Bengaluru", postal_code = "560001", country = "IND", shipping_first_name = "Asha",
                shipping_last_name = "Rao", address_shipping = "1 Main St", city_shipping = "Bengaluru", state_shipping = "KA", postal_code_shipping = "560001",
                country_shipping = "IND", msg_lang = "English", cms_with_version = "gym", discount = "0"
            });

            Assert.Equal("4012", page.response_code);
            // The server records each page's request fields under its p_id. This shows that the
            // secret given to the client constructor reaches the request.
            Assert.Equal("s3cret", PayTabs.Pages[page.p_id].Fields["secret_key"]);
            Assert.Equal("Balance B-17", PayTabs.Pages[page.p_id].Fields["title"]);
            // Checked before paying, so the later "paid" result can only come from the POST below.
            PayTab_Payment_Response unpaid = client.Get_Payment(page.p_id);
            Assert.Equal("0", unpaid.response_code);
            Assert.Null(unpaid.transaction_id);

            // Paying is a POST to the page's own payment_url. The response body is the transaction
            // id that Get_Payment must report afterwards.
            string transaction = new WebClient().UploadString(page.payment_url, "POST", "card=4111111111111111");

            PayTab_Payment_Response paid = client.Get_Payment(page.p_id);
            Assert.Equal("100", paid.response_code);
            Assert.Equal(transaction, paid.transaction_id);
            Assert.Equal(300m, paid.amount);
            Assert.Equal("B-17", paid.reference_no);
        }
    }
}
