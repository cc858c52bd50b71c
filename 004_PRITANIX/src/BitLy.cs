/*
 * Shortens a URL through the Bitly v3 REST API and maps the XML reply into a bitly_api_response
 * object. The endpoint base and access token come from app settings. Endpoint names and reply
 * formats are supplied as string properties of two small static classes. shorten always asks for
 * the xml format, which its parser expects.
 */
using System;
using System.Configuration;
using System.Net;
using System.Xml;
using System.Web;

namespace PRITANIX
{
    public class BitLy
    {
        /// <summary>
        /// Both settings are read once, when the class is first used; a changed config value is not
        /// picked up until the app restarts.
        /// </summary>
        private static string api_url = ConfigurationManager.AppSettings["bitly_api_url"];
        private static string access_token = ConfigurationManager.AppSettings["bitly_access_token"];
         
        public static bitly_api_response shorten(string long_url)
        {
            XmlDocument xml = new XmlDocument();
            bitly_api_response kvp = new bitly_api_response();           
            try
            {
                using (WebClient api_request = new WebClient())
                {
                    // The request targets "{api_url}/v3/shorten" with the token, the URL-encoded
                    // long URL and format=xml. Encoding keeps characters such as & and ? in the
                    // long URL from being read as separate query parameters.
                    string api_call = string.Format("{0}/v3/{1}?access_token={2}&longUrl={3}&format={4}", api_url, PRITANIX.bitly_api_endpoints.shorten,
                            access_token, HttpUtility.UrlEncode(long_url), PRITANIX.bitly_api_response_format.xml);

                    // DownloadString performs a GET; network or HTTP errors and malformed XML
                    // propagate as exceptions.
                    xml.LoadXml(api_request.DownloadString(api_call));


                    // Each field takes the text of the first element with that tag name anywhere
                    // in the reply; a missing tag leaves the property null.
                    if (xml.GetElementsByTagName("status_code").Count > 0)
                        kvp.status_code = xml.GetElementsByTagName("status_code")[0].InnerText;

                    if (xml.GetElementsByTagName("status_txt").Count > 0)
                        kvp.status_txt = xml.GetElementsByTagName("status_txt")[0].InnerText;

                    // data is created only when a url element exists, so callers must check data
                    // for null before reading the short link.
                    if (xml.GetElementsByTagName("url").Count > 0)
                    {
                        kvp.data = new bitly_api_response.bitly_api_response_data();
                        kvp.data.url = xml.GetElementsByTagName("url")[0].InnerText;

                        if (xml.GetElementsByTagName("long_url").Count > 0)
                            kvp.data.long_url = xml.GetElementsByTagName("long_url")[0].InnerText;

                        if (xml.GetElementsByTagName("hash").Count > 0)
                            kvp.data.hash = xml.GetElementsByTagName("hash")[0].InnerText;

                        if (xml.GetElementsByTagName("global_hash").Count > 0)
                            kvp.data.global_hash = xml.GetElementsByTagName("global_hash")[0].InnerText;

                        if (xml.GetElementsByTagName("new_hash").Count > 0)
                            kvp.data.new_hash = xml.GetElementsByTagName("new_hash")[0].InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return kvp;
        }          
    }

    public static class bitly_api_endpoints
    {
        public static string expand { get { return "expand"; } }
        public static string info { get { return "info"; } }
        public static string shorten { get { return "shorten"; } }

        /// <summary>
        /// Nested so the lookup endpoint is referenced as bitly_api_endpoints.link.lookup.
        /// </summary>
        public static class link
        {
            public static string lookup { get { return "link/0"; } }
        }
    }

    public static class bitly_api_response_format
    {
        public static string json { get { return "json"; } }
        public static string xml { get { return "xml"; } }
        public static string txt { get { return "txt"; } }
    }

    /// <summary>
    /// Holds the parsed reply; every value is kept as the raw element text, including status_code.
    /// </summary>
    public class bitly_api_response
    {
        public string status_code { get; set; }
        public string status_txt { get; set; }
        public bitly_api_response_data data { get; set; }
        public class bitly_api_response_data
        {
            public string url { get; set; }
            public string hash { get; set; }
            public string global_hash { get; set; }
            public string long_url { get; set; }
            public string new_hash { get; set; }
        }
    }
}
