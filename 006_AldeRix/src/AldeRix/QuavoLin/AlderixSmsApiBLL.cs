/*
 * Sends SMS requests to an HTTP web service by POSTing URL-encoded form data, and returns the
 * service's reply body as a string. Four SendSMS overloads build the form from separate fields,
 * each adding one field to the previous overload, and post it to a fixed bulk endpoint.
 * SendSMSManyToMany and SendSMSOneToMany instead take a prebuilt body plus a provider address that
 * may be mapped to a concrete endpoint. Every method runs the same sequence: build the body,
 * create the request, apply the optional proxy from objProxy1, write and close the request stream,
 * then read the response. Failures are returned as the exception message rather than thrown, and
 * each call clears objProxy1 in its finally block.
 */
using System;

using System.IO;

using System.Net;




namespace AldeRix.QuavoLin

{
    /// <summary>
    /// The class keeps only objProxy1 between calls; all request, stream and body state is local to
    /// each method, so one instance can serve successive sends.
    /// </summary>
    public class AlderixSmsApiBLL 

    {

        /// <summary>
        /// When non-null, this proxy is applied to the next request. It starts null and is reset to
        /// null at the end of every send method, so a proxy never outlives one call.
        /// </summary>
        private System.Net.WebProxy objProxy1 = null;



        /// <summary>
        /// Sends with the smallest field set. On success it returns the raw reply text, and on any
        /// failure it returns the exception message, so callers cannot tell an error from a reply
        /// by type and must inspect the string.
        /// </summary>
        public string SendSMS(String User, String password, String Mobile_Number, String Message)
        {



            String postData = null;

            // Each value is URL-encoded so separators inside a value stay literal: a Message of
            // "Hi & bye" becomes "Hi+%26+bye", which keeps the & from starting a new field. A null
            // argument encodes to null and concatenates as empty, so the field is still sent, with
            // no value.
            postData = "User=" + WebUtility.UrlEncode(User) + "&passwd=" + WebUtility.UrlEncode(password) + "&mobilenumber=" + WebUtility.UrlEncode(Mobile_Number) + "&message=" + WebUtility.UrlEncode(Message);



            System.Net.HttpWebRequest objRequest = null;

            System.Net.HttpWebResponse objResponse = null;

            System.IO.StreamWriter objWriter = null;

            System.IO.StreamReader objReader = null;



            try
            {

                String responseString = null;



                // The endpoint is fixed here; unlike the two provider-mapped methods, the caller
                // cannot redirect this overload.
                objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.smscountry.com/SMSCwebservice_bulk.aspx");

                objRequest.Method = "POST";



                // Without a proxy in the field, the request keeps HttpWebRequest's default proxy
                // setting.
                if ((objProxy1 != null))

                {

                    objRequest.Proxy = objProxy1;

                }



                // The content type must match the form encoding of postData for the fields to be
                // parsed as key/value pairs.
                objRequest.ContentType = "application/x-www-form-urlencoded";

                objWriter = new System.IO.StreamWriter(objRequest.GetRequestStream());

                objWriter.Write(postData);

                objWriter.Flush();

                // Closing the writer also closes the request stream, which completes the body;
                // GetResponse needs that before it sends the request and waits for the reply.
                objWriter.Close();

                // GetResponse throws WebException for non-success HTTP status codes, so such
                // replies reach the catch block rather than being returned as text.
                objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();

                objReader = new System.IO.StreamReader(objResponse.GetResponseStream());

                // The whole body is read as text and returned unparsed; interpreting it is left to
                // the caller.
                responseString = objReader.ReadToEnd();

                objReader.Close();



                return responseString;



            }

            catch (System.Exception ex) {



                // Any exception, from request creation through reading, ends the call here with
                // its message string instead of propagating.
                return ex.Message;


            }

            finally

            {

                // The null checks cover failures that happen before the writer or reader exists.
                // Closing a stream already closed in the try block is harmless, so this cleanup
                // runs on both the success and the failure path.
                if ((objWriter != null))

                {

                    objWriter.Close();

                }

                if ((objReader != null))

                {

                    objReader.Close();

                }

                objRequest = null;

                objResponse = null;

                // Clearing the proxy here means a proxy set before the call applies to this one
                // request only.
                objProxy1 = null;



            }



        }



        /// <summary>
        /// Same flow as the four-argument overload, with the MType field appended after message.
        /// </summary>
        public string SendSMS(String User, String password, String Mobile_Number, String Message, string Mtype)
        {



            System.String postData = "User=" + WebUtility.UrlEncode(User) + "&passwd=" + WebUtility.UrlEncode(password) + "&mobilenumber=" + WebUtility.UrlEncode(Mobile_Number) + "&message=" + WebUtility.UrlEncode(Message) + "&MType=" + WebUtility.UrlEncode(Mtype);



            System.Net.HttpWebRequest objRequest = null;

            System.Net.HttpWebResponse objResponse = null;

            System.IO.StreamWriter objWriter = null;

            System.IO.StreamReader objReader = null;



            try
            {

                String responseString = null;



                // The trailing question mark only adds an empty query string; all fields still
                // travel in the POST body.
                objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.smscountry.com/SMSCwebservice_bulk.aspx?");

                objRequest.Method = "POST";



                if ((objProxy1 != null))

                {

                    objRequest.Proxy = objProxy1;

                }



                objRequest.ContentType = "application/x-www-form-urlencoded";

                objWriter = new System.IO.StreamWriter(objRequest.GetRequestStream());

                objWriter.Write(postData);

                objWriter.Flush();

                objWriter.Close();

                objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();

                objReader = new System.IO.StreamReader(objResponse.GetResponseStream());

                responseString = objReader.ReadToEnd();

                objReader.Close();



                return responseString;



            }

            catch (System.Exception ex)
            {



                return ex.Message;

            }



            finally

            {

                if ((objWriter != null))

                {

                    objWriter.Close();

                }

                if ((objReader != null))

                {

                    objReader.Close();

                }

                objRequest = null;

                objResponse = null;

                objProxy1 = null;



            }





        }



        /// <summary>
        /// Adds DR after MType, so fields are appended in the fixed order User, passwd,
        /// mobilenumber, message, MType, DR.
        /// </summary>
        public string SendSMS(String User, String password, String Mobile_Number, String Message, string Mtype, string DR)
        {



            System.String postData = "User=" + WebUtility.UrlEncode(User) + "&passwd=" + WebUtility.UrlEncode(password) + "&mobilenumber=" + WebUtility.UrlEncode(Mobile_Number) + "&message=" + WebUtility.UrlEncode(Message) + "&MType=" + WebUtility.UrlEncode(Mtype) + "&DR=" + WebUtility.UrlEncode(DR);



            System.Net.HttpWebRequest objRequest = null;

            System.Net.HttpWebResponse objResponse = null;

            System.IO.StreamWriter objWriter = null;

            System.IO.StreamReader objReader = null;

            try
            {

                String responseString = null;



                objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.smscountry.com/SMSCwebservice_bulk.aspx?");

                objRequest.Method = "POST";



                if ((objProxy1 != null))

                {

                    objRequest.Proxy = objProxy1;

                }



                objRequest.ContentType = "application/x-www-form-urlencoded";

                objWriter = new System.IO.StreamWriter(objRequest.GetRequestStream());

                objWriter.Write(postData);

                objWriter.Flush();

                objWriter.Close();

                objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();

                objReader = new System.IO.StreamReader(objResponse.GetResponseStream());

                responseString = objReader.ReadToEnd();

                objReader.Close();



                return responseString;



               }

            catch (System.Exception ex)
            {



                return ex.Message;

             }

            finally

            {

                if ((objWriter != null))
                {

                    objWriter.Close();

                }

                if ((objReader != null))

                {

                    objReader.Close();

                }

                objRequest = null;

                objResponse = null;

                objProxy1 = null;



            }





        }



        /// <summary>
        /// Adds SID last. The four SendSMS overloads repeat the same request code and differ only
        /// in the fields appended to postData.
        /// </summary>
        public string SendSMS(String User, String password, String Mobile_Number, String Message, string Mtype, string DR, string SID)
        {



            // With SID appended, the body holds seven key=value pairs joined by six ampersands.
            System.String postData = "User=" + WebUtility.UrlEncode(User) + "&passwd=" + WebUtility.UrlEncode(password) + "&mobilenumber=" + WebUtility.UrlEncode(Mobile_Number) + "&message=" + WebUtility.UrlEncode(Message) + "&MType=" + WebUtility.UrlEncode(Mtype) + "&DR=" + WebUtility.UrlEncode(DR) + "&SID=" + WebUtility.UrlEncode(SID);



            System.Net.HttpWebRequest objRequest = null;

            System.Net.HttpWebResponse objResponse = null;

            System.IO.StreamWriter objWriter = null;

            System.IO.StreamReader objReader = null;

            try
            {

                String responseString = null;



                objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.smscountry.com/SMSCwebservice_bulk.aspx?");

                objRequest.Method = "POST";



                if ((objProxy1 != null))

                {

                    objRequest.Proxy = objProxy1;

                }



                objRequest.ContentType = "application/x-www-form-urlencoded";

                objWriter = new System.IO.StreamWriter(objRequest.GetRequestStream());

                objWriter.Write(postData);

                objWriter.Flush();

                objWriter.Close();

                objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();

                objReader = new System.IO.StreamReader(objResponse.GetResponseStream());

                responseString = objReader.ReadToEnd();

                objReader.Close();



                return responseString;



            }

            catch (System.Exception ex)
            {



                return ex.Message;

             }

            finally

            {

                if ((objWriter != null))
                {

                    objWriter.Close();

                }

                if ((objReader != null))


                {

                    objReader.Close();

                }

                objRequest = null;

                objResponse = null;

                objProxy1 = null;

            }

        }



        /// <summary>
        /// Posts a body the caller built, unchanged. posteddata is not encoded here, so it must
        /// already be form-encoded and carry its own field names.
        /// </summary>
        public string SendSMSManyToMany(String providerUrl, String posteddata)
        {


            string postData = posteddata;
            switch (providerUrl)
            {
                case "http://sms.provider.example":
                    postData = posteddata;
                    // A recognised base address is replaced by the full multi-message endpoint
                    // path before the request is created.
                    providerUrl = "http://sms.provider.example/WebserviceSMS_MultiMessages_test1.aspx";
                    break;
                case "https://api.smscountry.com":
                    postData = posteddata;
                    providerUrl = "http://sms.provider.example/WebserviceSMS_MultiMessages_test1.aspx";
                    break;
            }


            System.Net.HttpWebRequest objRequest = null;

            System.Net.HttpWebResponse objResponse = null;

            System.IO.StreamWriter objWriter = null;

            System.IO.StreamReader objReader = null;



            try
            {

                String responseString = null;



                // A null or malformed providerUrl throws here, and the catch block then returns
                // that exception's message instead of a reply.
                objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(providerUrl);

                objRequest.Method = "POST";


                if ((objProxy1 != null))

                {

                    objRequest.Proxy = objProxy1;

                }



                objRequest.ContentType = "application/x-www-form-urlencoded";

                objWriter = new System.IO.StreamWriter(objRequest.GetRequestStream());

                objWriter.Write(postData);

                objWriter.Flush();

                objWriter.Close();

                objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();

                objReader = new System.IO.StreamReader(objResponse.GetResponseStream());

                responseString = objReader.ReadToEnd();

                objReader.Close();



                return responseString;



            }

            catch (System.Exception ex)
            {

                // As in the SendSMS overloads, the error surfaces only as a message string.
                return ex.Message;

            }

            finally

            {

                if ((objWriter != null))
                {

                    objWriter.Close();

                }

                if ((objReader != null))


                {

                    objReader.Close();

                }

                objRequest = null;

                objResponse = null;

                // The proxy is cleared here as well, so a proxy set for one provider call is not
                // reused by the next one.
                objProxy1 = null;
            }

        }



        /// <summary>
        /// Body handling matches SendSMSManyToMany; only the endpoint that the second provider
        /// address maps to differs.
        /// </summary>
        public string SendSMSOneToMany(String providerUrl, String posteddata)
        {


            string postData = posteddata;
            switch (providerUrl)
            {
                case "http://sms.provider.example":
                    postData = posteddata;
                    providerUrl = "http://sms.provider.example/WebserviceSMS_MultiMessages_test1.aspx";
                    break;
                case "https://api.smscountry.com":
                    postData = posteddata;
                    // The API base address maps to the bulk endpoint on its own host, the same
                    // page name that the SendSMS overloads post to.
                    providerUrl = "http://api.smscountry.com//SMSCwebservice_bulk.aspx";
                    break;
            }



            System.Net.HttpWebRequest objRequest = null;

            System.Net.HttpWebResponse objResponse = null;

            System.IO.StreamWriter objWriter = null;

            System.IO.StreamReader objReader = null;



            try
            {

                String responseString = null;



                // Either the mapped endpoint or the caller's unmatched providerUrl is used as
                // given.
                objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(providerUrl);

                objRequest.Method = "POST";


                if ((objProxy1 != null))

                {

                    objRequest.Proxy = objProxy1;

                }



                objRequest.ContentType = "application/x-www-form-urlencoded";

                objWriter = new System.IO.StreamWriter(objRequest.GetRequestStream());

                objWriter.Write(postData);

                objWriter.Flush();

                objWriter.Close();

                objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();

                objReader = new System.IO.StreamReader(objResponse.GetResponseStream());

                responseString = objReader.ReadToEnd();

                objReader.Close();



                return responseString;



            }

            catch (System.Exception ex)
            {



                // Failures from an unmatched or unreachable providerUrl come back here as text,
                // the same way as service errors.
                return ex.Message;

            }

            finally

            {

                if ((objWriter != null))

                {

                    objWriter.Close();

                }

                if ((objReader != null))

                {

                    objReader.Close();

                }

                objRequest = null;

                objResponse = null;

                // Resetting the proxy completes the per-call cleanup shared by every method in the
                // class.
                objProxy1 = null;

            }

        }
    }

}
