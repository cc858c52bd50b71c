using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Net;


namespace PRITANIX.PaymentGateway
{
    
    /// <summary>
    /// Sends form-encoded requests to the PayTabs v2 API, using the merchant email and secret key
    /// given to the constructor.
    /// </summary>
    public class PaytabClient
    {
        
        internal static string CREATEPAYPAGE_URL = "https://www.paytabs.com/apiv2/create_pay_page";
        internal static string Verifypayment_URL = "https://www.paytabs.com/apiv2/verify_payment";

        string MERCHANT_EMAIL = "";
        string SECRET_KEY = "";

        public PaytabClient(string MERCHANT_EMAIL,string SECRET_KEY)
        {
            this.MERCHANT_EMAIL = MERCHANT_EMAIL;
            this.SECRET_KEY = SECRET_KEY;
        }

        /// <summary>
        /// Overwrites any credentials on paypage with this client's own before the request is sent.
        /// </summary>
        public Paytab_Response CreatePayPage(PayPage paypage)
        {
            paypage.merchant_email = MERCHANT_EMAIL;
            paypage.secret_key = SECRET_KEY;
            WebClient client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";

            // Round-trips the object through JSON to get name/value pairs, so the property names
            // become the form field names sent to the API. Values are URL encoded before being
            // joined. A null property also makes this conversion fail.
            var postData = string.Join("&", JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(paypage))
                                        .Select(x => x.Key + "=" + WebUtility.UrlEncode(x.Value)).ToArray());

            // A non-success HTTP status makes WebClient throw a WebException rather than return a
            // response body.
            var ReturnedData = client.UploadString(CREATEPAYPAGE_URL, "POST", postData);

            return JsonConvert.DeserializeObject<Paytab_Response>(ReturnedData);

            
        }

        /// <summary>
        /// Looks up a payment by the p_id returned from CreatePayPage. Values are URL encoded
        /// before being concatenated.
        /// </summary>
        public PayTab_Payment_Response Get_Payment(string p_id)
        {
            WebClient client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            string postData = "merchant_email=" + WebUtility.UrlEncode(MERCHANT_EMAIL) + "&" +
                            "secret_key=" + WebUtility.UrlEncode(SECRET_KEY) + "&" +
                            "payment_reference=" + WebUtility.UrlEncode(p_id);

            var ReturnedData = client.UploadString(Verifypayment_URL, "POST", postData);

            return JsonConvert.DeserializeObject<PayTab_Payment_Response>(ReturnedData);
        }
    }



    /// <summary>
    /// Property names are the wire field names, so renaming one changes the request that is sent.
    /// </summary>
    public class PayPage
    {
        /// <summary>
        /// Pay Tab Merchant Email
        /// </summary>
        public string merchant_email { get; set; }
        /// <summary>
        /// /Pay Tab Merchant Secret Key
        /// </summary>
        public string secret_key { get; set; }
        /// <summary>
        /// /Website Name
        /// </summary>
        public string site_url { get; set; }
        /// <summary>
        /// Success Redirect URL
        /// </summary>
        public string return_url { get; set; }
        /// <summary>
        /// Payment BIll Title
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// Bill to Contact First Name
        /// </summary>
        public string cc_first_name { get; set; }
        /// <summary>
        /// Bill to Contact Last Name
        /// </summary>
        public string cc_last_name { get; set; }
        /// <summary>
        /// Bill to Contact Mobile Number
        /// </summary>
        public string cc_phone_number { get; set; }
        /// <summary>
        /// Contact Landline Number
        /// </summary>
        public string phone_number { get; set; }
        /// <summary>
        /// Bill to Contact Email
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// Payment Bill Line Items
        /// </summary>
        public string products_per_title { get; set; }
        /// <summary>
        /// Invoice Amount
        /// </summary>
        public string unit_price { get; set; }
        /// <summary>
        /// Static Quanity
        /// </summary>
        public string quantity { get; set; }
        /// <summary>
        /// Other Charges, Tax 
        /// </summary>
        public string other_charges { get; set; }
        /// <summary>
        /// Total Amount Payable
        /// </summary>
        public string amount { get; set; }
        /// <summary>
        /// Invoice Currency Code
        /// </summary>
        public string currency { get; set; }
        /// <summary>
        /// Orgnisation Invoice NUmber
        /// </summary>
        public string reference_no { get; set; }

        /// <summary>
        /// Payer IP Address
        /// </summary>
        public string ip_customer { get; set; }
        /// <summary>
        /// Accept PayTab Server IP Address
        /// </summary>
        public string ip_merchant { get; set; }
        /// <summary>
        /// Payer Invoice Address
        /// </summary>
        public string billing_address { get; set; }
        /// <summary>
        /// Payer Invoice  
        /// </summary>
        public string state { get; set; }
        /// <summary>
        /// Payer Invoice
        /// </summary>
        public string city { get; set; }
        /// <summary>
        /// Payer Invoice
        /// </summary>
        public string postal_code { get; set; }
        /// <summary>
        /// Payer Invoice         
        /// </summary>
        public string country { get; set; }

        /// <summary>
        /// Recepient Name for Product
        /// </summary>
        public string shipping_first_name { get; set; }
        /// <summary>
        /// Recepient Name
        /// </summary>
        public string shipping_last_name { get; set; }
        /// <summary>
        /// Recepient Address
        /// </summary>
        public string address_shipping { get; set; }
        /// <summary>
        /// Recepient Address
        /// </summary>
        public string city_shipping { get; set; }
        /// <summary>
        /// Recepient Address          
        /// </summary>
        public string state_shipping { get; set; }
        /// <summary>
        /// Recepient Address 
        /// </summary>
        public string postal_code_shipping { get; set; }
        /// <summary>
        /// Recepient Address
        /// </summary>
        public string country_shipping { get; set; }
        /// <summary>
        /// Payment Page Lang                         
        /// </summary>
        public string msg_lang { get; set; }
        /// <summary>
        /// Webiste Framework with version
        /// </summary>
        public string cms_with_version { get; set; }
        /// <summary>
        /// Discount Amount
        /// </summary>
        public string discount { get; set; }
    }

    public class Paytab_Response
    {
        /// <summary>
        /// Response Discription Retuned By System
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// Transaction Response Code
        /// </summary>
        public string response_code { get; set; }
        /// <summary>
        /// Paytab In voice Id 
        /// </summary>
        public string p_id { get; set; }
        /// <summary>
        /// Connect to this URL to make the payment
        /// </summary>
        public string payment_url { get; set; }
    }
    /// <summary>
    /// amount is deserialised as a decimal, so a non-numeric value in the response makes
    /// deserialisation throw.
    /// </summary>
    public class PayTab_Payment_Response
    {
        /// <summary>
        /// Response Discription Retuned By System
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// Transaction Response Code
        /// </summary>
        public string response_code { get; set; }
        /// <summary>
        /// Paytab In voice Id 
        /// </summary>
        public string pt_invoice_id { get; set; }
        /// <summary>
        /// Total Amount
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// Invoice Currancy
        /// </summary>
        public string currency { get; set; }
        /// <summary>
        /// Payment Trans Id from card processor 
        /// </summary>
        public string transaction_id { get; set; }
        /// <summary>
        /// Form ID 
        /// </summary>
        public string reference_no { get; set; }
    }
}
