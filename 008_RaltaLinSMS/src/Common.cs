/*
 * Sends one request to a complete URL and returns the whole response body as a string. Each sender
 * class in this namespace passes the URL it builds to this method and stores the reply.
 */
using System;
using System.Web;
using System.Net;
using System.IO;
namespace RaltaLin.SMS
{
    public class Common
    {
        public static string send_HTMLRequest(string url)
        {
            string _result = string.Empty;
            try
            {
                HttpWebRequest _httpWebRequest = (HttpWebRequest)(WebRequest.Create(url));
                HttpWebResponse _httpWebResponse = (HttpWebResponse)(_httpWebRequest.GetResponse());
                Stream stream = _httpWebResponse.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                _result = reader.ReadToEnd();
                _httpWebResponse.Close();
            }
            catch (Exception ex)
            {
                // Any failure, including a non-success HTTP status that GetResponse raises as
                // WebException, goes to the caller, and nothing is returned.
                throw ex;
            }
            return _result;
        }
    }

}
