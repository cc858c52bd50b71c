/*
 * Asks a public URL-shortening web service for a short form of a link, and falls back to the
 * original link on any failure.
 */
using CylaRio.OTP;
using System;
using System.IO;
using System.Net;
using System.Web;


namespace QuavoLin.OTP
{
    public class SmsUrlShortener
    {
        public static string Short_URL(string url)
        {

            try{
            string Json_Data = string.Empty;
            HttpWebRequest GoogleURLShort_Request = (HttpWebRequest)HttpWebRequest.Create("https://www.googleapis.com/urlshortener/v1/url");
            GoogleURLShort_Request.ContentType = "application/json";
            GoogleURLShort_Request.Method = "POST";
            using (StreamWriter streamWriter = new StreamWriter(GoogleURLShort_Request.GetRequestStream()))
            {
                // The request body is built by string concatenation, with url placed between the
                // quotes as given.
                string json = "{\"longUrl\": \"" + url + "\"}";
                streamWriter.Write(json);
                streamWriter.Flush();
                streamWriter.Close();
                // The response is requested only after the body has been written and the writer
                // closed. A non-success HTTP status makes GetResponse throw, which ends in the
                // catch below.
                HttpWebResponse httpResponse = (HttpWebResponse)GoogleURLShort_Request.GetResponse();
                using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    Json_Data = streamReader.ReadToEnd();
                }
            }
            //returning the short URL - JSON parsing
            urlshortener objUrlshortener = Parse_JSON.ParseJSON(Convert.ToString(Json_Data));
            // The id field of the parsed reply is returned as the short link.
            return objUrlshortener.id;
            }catch(Exception){
                // Any exception, whether from the network, the status or parsing, returns the
                // input url unchanged.
                return url;
            }
        }
    }
}
