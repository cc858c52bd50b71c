/*
 * Client for an HTTP JSON SMS gateway that sends single or bulk messages, reads a sub account's
 * balance and transfers credit. Each public call first writes the request URL into providerurl and
 * the verb into Method. It then calls makehttprequestgetresponser, which reads those two
 * properties to send the request and returns the raw body. GetSmsStatusIdmanytomany or
 * GetSmsStatusIdonetoone turn send replies into a dictionary of job id, status id and error text,
 * and getsmsbalance handles balance replies. Because the URL and verb live on the instance, calls
 * on one object must run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using Newtonsoft.Json;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Credentials and message data are settable properties. Set username, password and
    /// smssendingtype, plus either the bulk fields or the single fields, before calling Sendsms.
    /// </summary>
    public class MiddleSendSmsBLL
    {
        public string[] MobileNumbers { get; set; }
        public string Message { get; set; }
        public string SenderName { get; set; }
        /// <summary>
        /// These per-recipient details are sent only on the bulk path.
        /// </summary>
        public MobileNumbers[] MessageDetails;
        public DateTime ScheduledDate { get; set; }
        public Boolean RemoveDuplicates { get; set; }
        public string ReferenceName { get; set; }
        public Boolean ReturnIndividualResponse { get; set; }
        public Boolean AsynchronousSubmission { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string providerurl { get; set; }
        /// <summary>
        /// This is compared case-insensitively with "bulk". Any other non-null value selects the
        /// single-message path, and null throws NullReferenceException.
        /// </summary>
        public string smssendingtype { get; set; }
        public string Method { get; set; }
        /// <summary>
        /// singlemobilenumber and singlemessage are used only by the single path.
        /// </summary>
        public string singlemobilenumber { get; set; }
        public string singlemessage { get; set; }
        /// <summary>
        /// The reseller credentials authenticate GetBalance and AddCredit, while username names the
        /// sub account.
        /// </summary>
        public string resellarusername { get; set; }
        public string resellarpassword { get; set; }
        public string Amount { get; set; }
        public string Validty { get; set; }
        public string ModeOfPayment { get; set; }
        public string Remarks { get; set; }


        /// <summary>
        /// The method returns a dictionary with the keys responseJobid, responseStatusId and
        /// errorMessage, built by the parser that matches the path taken.
        /// </summary>
        public Dictionary<string, string> Sendsms()
        {

            Dictionary<string, string> Resposemessgage = new Dictionary<string, string>();
            try
            {

                string stringpost = "";
                Method = "POST";
                string stringresult = "";


                // The bulk payload always carries RemoveDuplicates true, ReturnIndividualResponse
                // true and AsynchronousSubmission false. The like-named properties of this object
                // are not read here.
                if (smssendingtype.ToLower() == "bulk")
                {
                    Manytomanysms many = new Manytomanysms
                    {
                        MessageDetails = MessageDetails,
                        ReferenceName = ReferenceName,
                        SenderName = SenderName,
                        RemoveDuplicates = true,
                        ReturnIndividualResponse = true,
                        AsynchronousSubmission = false
                    };

                    stringpost = JsonConvert.SerializeObject(many, Newtonsoft.Json.Formatting.Indented);
                    // The base URL comes from the SecureBulkSmsUrl app setting, with a built-in
                    // default when that setting is absent. The credentials go in the query string
                    // and the message goes in the JSON body.
                    providerurl = (System.Configuration.ConfigurationManager.AppSettings["SecureBulkSmsUrl"] ?? "https://ep.securebulksms.com") + "/Developer/api/SendSMS/CustomSMS?Username=" + username + "&Password=" + password + "";
                    stringresult = makehttprequestgetresponser(stringpost);

                    // If the reply is not the expected JSON, or its Status is null, the parser
                    // throws and the exception leaves Sendsms.
                    Resposemessgage = GetSmsStatusIdmanytomany(stringresult);
                }
                else
                {
                    // The single payload holds one recipient and one text, serialized with the
                    // same indented JSON formatting as the bulk path.
                    sendonetoonesms single = new sendonetoonesms();
                    single.MobileNumbers = singlemobilenumber;
                    single.Message = singlemessage;
                    single.SenderName = SenderName;
                    stringpost = JsonConvert.SerializeObject(single, Newtonsoft.Json.Formatting.Indented);

                    providerurl = (System.Configuration.ConfigurationManager.AppSettings["SecureBulkSmsUrl"] ?? "https://ep.securebulksms.com") + "/Developer/api/SendSMS/SingleSMS?Username=" + username + "&Password=" + password + "";
                    stringresult = makehttprequestgetresponser(stringpost);
                    Resposemessgage = GetSmsStatusIdonetoone(stringresult);
                }




            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Resposemessgage;
        }

        /// <summary>
        /// Balance lookup uses the reseller credentials and names the sub account via username;
        /// error replies set error and leave the result empty; transport failures throw.
        /// </summary>
        public string GetBalance(ref string error)
        {
            string balance = "";
            try
            {
                string stringpost = "";
                // The query uses the reseller pair for login and username as SubAccountUserName.
                providerurl = (System.Configuration.ConfigurationManager.AppSettings["SecureBulkSmsUrl"] ?? "https://ep.securebulksms.com") + "/Developer/api/Credits/GetBalance?Username=" + resellarusername + "&Password=" + resellarpassword + "&SubAccountUserName=" + username + "";
                // Method must be set before the request helper runs. A GET sends no body, so the
                // empty post string is ignored.
                Method = "GET";

                stringpost = makehttprequestgetresponser("");
                // Here stringpost holds the reply body rather than a request.
                balance = getsmsbalance(stringpost, ref error);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return balance;

        }

        /// <summary>
        /// This is an optional proxy. makehttprequestgetresponser applies it when set and clears it
        /// in its finally block, so it covers at most one request.
        /// </summary>
        private WebProxy objProxy1 = null;
        /// <summary>
        /// Transport errors (no connection, timeout, an HTTP error status) are thrown to the caller.
        /// </summary>
        public string makehttprequestgetresponser(string stringpost)
        {

            // The method reads providerurl and Method from the instance, so both must be set
            // first. An empty URL skips the network entirely and returns the text "invalid method
            // type".
            string url = providerurl;
            HttpWebRequest webRequest = null;
            HttpWebResponse webResponse = null;
            StreamWriter requestWriter = null;
            StreamReader responseReader = null;

            try
            {
                string responseFromServer = null;
                if (url != "")
                {
                    webRequest = (HttpWebRequest)WebRequest.Create(url);
                    // Method is upper-cased here, so a null Method throws.
                    webRequest.Method = Method.ToUpper();

                    if (objProxy1 != null)
                        webRequest.Proxy = objProxy1;
                    // The JSON content type is sent on every request, including GET.
                    webRequest.ContentType = "application/json; charset=utf-8";
                    // Only POST writes a body. StreamWriter encodes UTF-8 by default, which
                    // matches the declared charset.
                    if (Method.ToUpper() == "POST")
                    {
                        requestWriter = new StreamWriter(webRequest.GetRequestStream());
                        requestWriter.Write(stringpost);
                        requestWriter.Flush();
                        requestWriter.Close();
                    }

                    // GetResponse throws WebException for a non-success HTTP status, so only
                    // success bodies are returned and parsed.
                    webResponse = (HttpWebResponse)webRequest.GetResponse();
                    responseReader = new StreamReader(webResponse.GetResponseStream());
                    responseFromServer = responseReader.ReadToEnd();
                    responseReader.Close();
                }
                else
                {
                    responseFromServer = "invalid method type";
                }
                return responseFromServer;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Whichever streams were opened are closed here, even after an exception. Closing
                // an already closed writer or reader again has no effect.
                if (requestWriter != null)
                    requestWriter.Close();

                if (responseReader != null)
                    responseReader.Close();
                webRequest = null;
                webResponse = null;
                objProxy1 = null;
            }
        }
        #region + Get Response +
        /// <summary>
        /// This maps a bulk send reply. Only Data[0] is examined, so any further per-recipient
        /// entries are ignored, and an empty Data array throws. Both status fields are compared
        /// case-insensitively.
        /// </summary>
        public static Dictionary<string, string> GetSmsStatusIdmanytomany(string SmsResponse)
        {
            string responseJobid = string.Empty;
            string responseStatusId = string.Empty;
            string errorMessage = string.Empty;
            Dictionary<string, string> Response = new Dictionary<string, string>();
            onetomanyandmanytomanyresponse result = JsonConvert.DeserializeObject<onetomanyandmanytomanyresponse>(SmsResponse);
            if (result.Status.ToLower() == "ok")
            {
                // Example: Status "OK" with Data[0].status "ok" gives bulkId, "3" and an empty
                // error. Status "OK" with Data[0].status "failed" gives bulkId, "11" and
                // Data[0].details.
                if (result.Data[0].status.ToLower() == "ok")
                {
                    responseJobid = result.Data[0].bulkId;
                    responseStatusId = "3";
                    errorMessage = "";
                }
                else
                {
                    responseJobid = result.Data[0].bulkId;
                    responseStatusId = "11";
                    errorMessage = result.Data[0].details;
                }
            }
            else
            {
                // When the gateway rejects the whole call there is no item to read, so the job id
                // is the literal "0" and the error is the top-level ErrorDescription.
                responseJobid = "0";
                responseStatusId = "11";
                errorMessage = result.ErrorDescription;
            }

            // GetSmsStatusIdonetoone builds the same three keys, so callers of Sendsms see one
            // dictionary shape on either path.
            Response.Add("responseJobid", responseJobid);
            Response.Add("responseStatusId", responseStatusId);
            Response.Add("errorMessage", errorMessage);

            return Response;

        }

        /// <summary>
        /// The mapping is the same as in the bulk parser, except that the job id is taken from the
        /// item's msgId instead of bulkId.
        /// </summary>
        public static Dictionary<string, string> GetSmsStatusIdonetoone(string SmsResponse)
        {
            string responseJobid = string.Empty;
            string responseStatusId = string.Empty;
            string errorMessage = string.Empty;
            Dictionary<string, string> Response = new Dictionary<string, string>();
            sendonetoonesmsresponse result = JsonConvert.DeserializeObject<sendonetoonesmsresponse>(SmsResponse);
            if (result.Status.ToLower() == "ok")
            {
                if (result.Data[0].status.ToLower() == "ok")
                {
                    responseJobid = result.Data[0].msgId;
                    responseStatusId = "3";
                    errorMessage = "";
                }
                else
                {
                    responseJobid = result.Data[0].msgId;
                    responseStatusId = "11";
                    errorMessage = result.Data[0].details;
                }
            }
            else
            {
                responseJobid = "0";
                responseStatusId = "11";
                errorMessage = result.ErrorDescription;
            }

            Response.Add("responseJobid", responseJobid);
            Response.Add("responseStatusId", responseStatusId);
            Response.Add("errorMessage", errorMessage);

            return Response;

        }

        /// <summary>
        /// The method returns Data.Balance when status is "ok" in any letter case. Otherwise it
        /// returns an empty string and puts ErrorDescription into error.
        /// </summary>
        public static string getsmsbalance(string SmsResponse, ref string error)
        {
            string balance="";
            try
            {
                checkbalance result = JsonConvert.DeserializeObject<checkbalance>(SmsResponse);
                if (result.status.ToLower() == "ok")
                {
                    balance = result.Data.Balance;
                }
                else
                {
                    error = result.ErrorDescription;
                }
            }
            catch (Exception ex)
            {
                // A deserialization failure or a null-field failure records its message in error
                // before rethrowing, so error is set even when the call throws.
                error = ex.Message;
                throw ex;
            }

            return balance;

        }


        /// <summary>
        /// This maps a delivery status text, case-insensitively, to a status id string. "sent"
        /// gives "3"; "sender not allowed" and any unknown text both give "11", the same two ids
        /// the send parsers use. A null msg throws.
        /// </summary>
        public static string getmessageStatusID(string msg)
        {
            string msgID = "";
            switch (msg.ToLower())
            {
                case "unsubscribed":
                    msgID = "9";
                    break;
                case "sent":
                    msgID = "3";
                    break;
                case "delivered":
                    msgID = "5";
                    break;
                case "undeliverable":
                    msgID = "6";
                    break;
                case "expired":
                    msgID = "7";
                    break;
                case "rejected":
                    msgID = "8";
                    break;
                case "no valid number":
                    msgID = "10";
                    break;
                case "sender not allowed":
                    msgID = "11";
                    break;
                case "error":
                    msgID = "12";
                    break;
                default:
                    msgID = "11";
                    break;
            }
            return msgID;
        }

        /// <summary>
        /// The net effect is that every LF becomes CR, so "a\r\nb" turns into "a\r\rb". The Unicode
        /// line separator U+2028 and paragraph separator U+2029 are removed. Null or empty input
        /// comes back unchanged.
        /// </summary>
        public static string RemoveLineEndings(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string text = ((char)0x2028).ToString();
            string str2 = ((char)0x2029).ToString();
            return value.Replace("\n\n", "\r\r").Replace("\n", "\r").Replace(text, "").Replace(str2, "");
        }
        #endregion

        /// <summary>
        /// Transfers credit from the reseller account to the sub account in username; returns the
        /// raw gateway reply, despite the variable's name.
        /// </summary>
        public string AddCredit()
        {
            string balance = "";
            try
            {
                string stringpost = "";
                // The reseller credentials in the query authenticate the transfer. The target sub
                // account, amount, validity, payment mode and remarks go in the JSON body.
                providerurl = (System.Configuration.ConfigurationManager.AppSettings["SecureBulkSmsUrl"] ?? "https://ep.securebulksms.com") + "/Developer/api/Credits/Transfer?Username=" + resellarusername + "&Password=" + resellarpassword + "";
                Method = "POST";
                addcredit single = new addcredit();
                single.UserName = username;
                single.Amount = Amount;
                single.ModeOfPayment = ModeOfPayment;
                single.Remarks = Remarks;
                single.Validty = Validty;
                stringpost = JsonConvert.SerializeObject(single, Newtonsoft.Json.Formatting.Indented);
                // The reply is returned as raw text without parsing, so callers must inspect it
                // themselves; transport failures throw.
                balance = makehttprequestgetresponser(stringpost);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return balance;

        }


     
    }

}
