namespace IntegraPay.HostedPaymentDemo
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    public class IntegraPayApiHandler
    {
        private string integraPayApiUrl;
        private string integraPayApiUsername;
        private string integraPayApiPassword;
        private string integraPayWebsiteUrl;

        public IntegraPayApiHandler(string integraPayUrl, string integraPayApiUsername, string integraPayApiPassword)
        {
            if (!integraPayUrl.EndsWith("/")) integraPayUrl = integraPayUrl + "/";
            integraPayWebsiteUrl = string.Format("{0}RTP/Payment.aspx", integraPayUrl);
            integraPayApiUrl = string.Format("{0}API/API.ashx", integraPayUrl);

            this.integraPayApiUsername = integraPayApiUsername;
            this.integraPayApiPassword = integraPayApiPassword;
        }

        public struct PostHostedRealTimePaymentResult
        {
            public string ResultID;
            public string ResultRejectionTypeID;
            public string ResultDescription;
            public string ResultBankReceiptID;
            public string ResultBankSettlementDate;
            public string CreditCardNumberMasked;
            public string CreditCardName;
            public string CreditCardType;
            public string FormErrorType;
            public string FormErrorMessage;
        }

        public string HostedPaymentRedirectUrl(string webPageToken)
        {
            // The token is added as it stands and isn't URL-encoded, so it has to be URL-safe
            // already.
            return string.Format("{0}?webPageToken={1}", integraPayWebsiteUrl, webPageToken);
        }

        public string PreHostedRealTimePayment(string returnUrl, string transactionID, string transactionDescription, decimal transactionAmount, string payerUniqueID,
            string payerFirstName, string payerLastName, string payerAddressStreet, string payerAddressSuburb, string payerAddressState, string payerAddressPostCode,
            string payerAddressCountry, string payerEmail, string payerPhone, string payerMobile, bool transparentRedirect, string auditUsername)
        {
            // Create an XDocument to represent the request
            XDocument requestXml = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("request",
                    new XElement("username", integraPayApiUsername),
                    new XElement("password", integraPayApiPassword),
                    new XElement("command", "PreHostedRealTimePayment"),
                    new XElement("returnUrl", returnUrl),
                    new XElement("transactionID", transactionID),
                    new XElement("transactionAmountInCents", Convert.ToInt64(Math.Floor(transactionAmount * 100)).ToString()),
                    new XElement("transactionDescription", transactionDescription),
                    new XElement("payerUniqueID", payerUniqueID),
                    new XElement("payerFirstName", payerFirstName),
                    new XElement("payerLastName", payerLastName),
                    new XElement("payerAddressStreet", payerAddressStreet),
                    new XElement("payerAddressSuburb", payerAddressSuburb),
                    new XElement("payerAddressState", payerAddressState),
                    new XElement("payerAddressPostCode", payerAddressPostCode),
                    new XElement("payerAddressCountry", payerAddressCountry),
                    new XElement("payerEmail", payerEmail),
                    new XElement("payerPhone", payerPhone),
                    new XElement("payerMobile", payerMobile),
                    new XElement("transparentRedirect", transparentRedirect ? "1" : "0"),
                    new XElement("auditUsername", auditUsername)
                    )
                );

            // Send the request and get XML response using a helper function
            string responseXml = SendHttpWebRequest(requestXml.ToString());

            // Parse the response and check for success/failure.
            XDocument responseDocument = new XDocument();
            try
            {
                responseDocument = XDocument.Parse(responseXml);
            }
            catch (XmlException)
            {
                // The XmlException is replaced with a WebException, so callers see one exception
                // type whether the service is unreachable or replies with something that isn't
                // XML.
                throw (new WebException("XML returned from web service was invalid. The web services may be unavailable or you network is not able to reach it"));
            }

            XElement responseElement = responseDocument.Element("response");
            // A body with no "response" or "result" element makes Element return null, and reading
            // Value then throws a NullReferenceException.
            string result = responseElement.Element("result").Value;

            // Only the exact value "ERROR" counts as failure. Any other result value carries on to
            // read the token.
            if (result == "ERROR")
            {
                string errorType = responseElement.Element("errortype").Value;
                string errorMessage = responseElement.Element("errormessage").Value;
                throw (new ApplicationException(errorType + " - " + errorMessage));
            }

            // get the webpage token
            string webPageToken = responseElement.Element("webPageToken").Value;
            // Sending the user to the hosted page needs a non-empty token. A present but empty
            // element is treated the same as an error.
            if (string.IsNullOrEmpty(webPageToken))
            {
                throw (new ApplicationException("No token was received from the API"));
            }

            return webPageToken;
        }

        public PostHostedRealTimePaymentResult PostHostedRealTimePayment(string webPageToken)
        {
            // Create an XDocument to represent the request
            XDocument requestXml = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("request",
                    new XElement("username", integraPayApiUsername),
                    new XElement("password", integraPayApiPassword),
                    new XElement("command", "PostHostedRealTimePayment"),
                    new XElement("webPageToken", webPageToken)
                    )
                );

            // log
            XDocument logXml = new XDocument(requestXml);
            // Works on a copy made from requestXml, so the request that is sent still carries the
            // real password. Only the logged text is masked.
            logXml.Root.Element("password").Value = "****";
            Log(logXml.ToString());

            // Send the request and get XML response using a helper function
            string responseXml = SendHttpWebRequest(requestXml.ToString());

            // log
            Log(responseXml);

            // Parse the response and check for success/failure.
            XDocument responseDocument = XDocument.Parse(responseXml);

            XElement responseElement = responseDocument.Element("response");
            string result = responseElement.Element("result").Value;

            // Any result other than "ERROR" fills the structure. A declined payment is reported
            // through ResultID and ResultRejectionTypeID, not through an exception.
            if (result == "ERROR")
            {
                string errorType = responseElement.Element("errortype").Value;
                string errorMessage = responseElement.Element("errormessage").Value;
                throw (new ApplicationException(errorType + " - " + errorMessage));
            }

            // result structure 
            PostHostedRealTimePaymentResult hostedPaymentResult = new PostHostedRealTimePaymentResult();
            hostedPaymentResult.ResultID = responseElement.Element("resultID").Value;
            hostedPaymentResult.ResultRejectionTypeID = responseElement.Element("resultRejectionTypeID").Value;
            hostedPaymentResult.ResultDescription = responseElement.Element("resultDescription").Value;
            hostedPaymentResult.ResultBankReceiptID = responseElement.Element("resultBankReceiptID").Value;
            hostedPaymentResult.ResultBankSettlementDate = responseElement.Element("resultBankSettlementDate").Value;
            hostedPaymentResult.CreditCardNumberMasked = responseElement.Element("creditCardNumberMasked").Value;
            hostedPaymentResult.CreditCardName = responseElement.Element("creditCardName").Value;
            hostedPaymentResult.CreditCardType = responseElement.Element("creditCardType").Value;
            hostedPaymentResult.FormErrorType = responseElement.Element("formErrorType").Value;
            hostedPaymentResult.FormErrorMessage = responseElement.Element("formErrorMessage").Value;
            return hostedPaymentResult;
        }

        private string SendHttpWebRequest(string webRequest)
        {
            // Setup the http request object to connect to API web page
            HttpWebRequest webClientRequest = (HttpWebRequest)HttpWebRequest.Create(integraPayApiUrl);
            // The timeout is in milliseconds, so this is 30000 ms. If it runs out,
            // GetRequestStream or GetResponse throws a WebException.
            webClientRequest.Timeout = 30 * 1000;  // 30 second timeout               
            webClientRequest.Method = "POST";
            webClientRequest.ContentType = "text/xml";
            // Turning off keep-alive closes the connection after each call, so no pooled
            // connection is reused between API requests.
            webClientRequest.KeepAlive = false;
            // Calling the parameterless constructor means no byte-order mark. The same encoding
            // reads the response whatever charset the server declares.
            UTF8Encoding encoding = new UTF8Encoding();

            // Write the XML xmlRequestString into the POST stream
            StreamWriter writer = new StreamWriter(webClientRequest.GetRequestStream(), encoding);
            writer.Write(webRequest);
            // Closing the writer flushes the body and closes the request stream. This has to
            // happen before GetResponse, or the request isn't sent complete.
            writer.Close();

            // Get the response of the web server
            HttpWebResponse webClientResponse = (HttpWebResponse)webClientRequest.GetResponse();
            StreamReader reader = new StreamReader(webClientResponse.GetResponseStream(), encoding);
            string responseXml = reader.ReadToEnd();
            reader.Close();

            return responseXml;
        }

        /// <summary>
        /// Logging must never break a payment flow, so any file error is swallowed and the entry is
        /// dropped.
        /// </summary>
        private void Log(string stringToLog)
        {
            try
            {
                // Passing true appends to the file, which keeps the entries from earlier calls.
                StreamWriter writer = new StreamWriter(@"e:\\HPPXml.txt", true);
                writer.WriteLine(stringToLog);
                writer.Close();
            }
            catch
            { }
        }
    }
}
