/*
 * Shortens a long URL through the bit.ly v3 REST API: it sends one GET request and reads the XML
 * reply into a bitly_api_response. The base URL and access token are read from appSettings once,
 * when the class is first used. The small static classes supply the fixed endpoint and format
 * segments used to build the request.
 */
using System;
using System.Web;
using System.Xml;
using System.Web.Configuration;
using System.Configuration;
using System.Net;
namespace AldeRix.QuavoLin
{
    /// <summary>
    /// BitLy Link Shorter Helper Class API Version 3
    /// </summary>
    public class BitLy
    {
        /// <summary>
        /// Read in the static initializer. A missing key gives null, which string.Format writes as
        /// an empty string.
        /// </summary>
        private static string api_url = ConfigurationManager.AppSettings["bitly_api_url"];
        private static string access_token = ConfigurationManager.AppSettings["bitly_access_token"];

        /// <summary>
        /// Example: long_url "a b" is encoded to "a+b", giving
        /// {api_url}/v3/shorten?access_token={token}&amp;longUrl=a+b&amp;format=xml. Network and
        /// XML parsing errors are rethrown to the caller.
        /// </summary>
        public static bitly_api_response shorten(string long_url)
        {
            XmlDocument xml_doc = new XmlDocument();
            // A null resolver keeps the parser from fetching external resources named in the
            // response.
            xml_doc.XmlResolver = null;

            bitly_api_response bitly_response = new bitly_api_response();

            try
            {

                using (WebClient client = new WebClient())
                {
                    string url = string.Format("{0}/v3/{1}?access_token={2}&longUrl={3}&format={4}",
                        api_url,
                        bitly_api_endpoints.shorten,
                        access_token,
                        HttpUtility.UrlEncode(long_url),
                        bitly_api_response_format.xml);

                    // Each field below is copied only if its tag exists. GetElementsByTagName
                    // searches the whole document, so the first element with that name wins.
                    xml_doc.LoadXml(client.DownloadString(url)); //get bitly response


                    //create response.
                    if (xml_doc.GetElementsByTagName("status_code").Count > 0)
                        bitly_response.status_code = xml_doc.GetElementsByTagName("status_code")[0].InnerText;
                    if (xml_doc.GetElementsByTagName("status_txt").Count > 0)
                        bitly_response.status_txt = xml_doc.GetElementsByTagName("status_txt")[0].InnerText;
                    // data stays null unless the reply contains a url element, so callers must
                    // check data before reading the short link.
                    if (xml_doc.GetElementsByTagName("url").Count > 0)
                    {
                        bitly_response.data = new bitly_api_response.bitly_api_response_data();
                        bitly_response.data.url = xml_doc.GetElementsByTagName("url")[0].InnerText;
                        if (xml_doc.GetElementsByTagName("long_url").Count > 0)
                            bitly_response.data.long_url = xml_doc.GetElementsByTagName("long_url")[0].InnerText;
                        if (xml_doc.GetElementsByTagName("hash").Count > 0)
                            bitly_response.data.hash = xml_doc.GetElementsByTagName("hash")[0].InnerText;
                        if (xml_doc.GetElementsByTagName("global_hash").Count > 0)
                            bitly_response.data.global_hash = xml_doc.GetElementsByTagName("global_hash")[0].InnerText;
                        if (xml_doc.GetElementsByTagName("new_hash").Count > 0)
                            bitly_response.data.new_hash = xml_doc.GetElementsByTagName("new_hash")[0].InnerText;

                    }
                    //end create response.
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bitly_response;
        }
    }

    /// <summary>
    /// Path segments placed after "/v3/"; shorten uses only the shorten entry.
    /// </summary>
    public static class bitly_api_endpoints
    {
        public static string shorten { get { return "shorten"; } }
        public static string expand { get { return "expand"; } }
        public static string info { get { return "info"; } }
        public static class link
        {
            public static string lookup { get { return "link/0"; } }
        }
    }

    /// <summary>
    /// Only xml fits the parser in shorten; requesting json or txt would make LoadXml fail.
    /// </summary>
    public static class bitly_api_response_format
    {
        public static string json { get { return "json"; } }
        public static string xml { get { return "xml"; } }
        public static string txt { get { return "txt"; } }
    }

    /// <summary>
    /// Mirrors the reply fields; any tag absent from the reply leaves its property null.
    /// </summary>
    public class bitly_api_response
    {
        public class bitly_api_response_data
        {
            public string url { get; set; }

            public string hash { get; set; }
            public string global_hash { get; set; }
            public string long_url { get; set; }
            public string new_hash { get; set; }

        }
        public string status_code { get; set; }
        public string status_txt { get; set; }
        public bitly_api_response_data data { get; set; }

    }
}
