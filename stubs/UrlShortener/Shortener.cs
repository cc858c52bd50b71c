// Stand-in for the Bitly URL shortener API (v3) that 004's BitLy.shorten calls at the appSettings
// bitly_api_url: GET /v3/shorten?access_token=..&longUrl=..&format=xml answers the short link in
// Bitly's XML response; GET /<hash> redirects to the long URL. Listens on 127.0.0.1 and records each
// shorten request. The same long URL keeps its hash (new_hash 0); a call without a token is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace UrlShortener
{
    public class Shortener : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, string> links = new Dictionary<string, string>();
        readonly List<string> requests = new List<string>();
        readonly string root;

        public Shortener(int port)
        {
            root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(root);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>The query strings of the shorten calls received.</summary>
        public List<string> Requests
        {
            get { lock (links) return requests.ToList(); }
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Listen()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }
            catch (Exception)
            {
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (path != "v3/shorten")
            {
                string target;
                lock (links) target = links.FirstOrDefault(l => l.Value == path).Key;
                if (target == null) response.StatusCode = 404;
                else response.Redirect(target);
                response.Close();
                return;
            }
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            string longUrl = query["longUrl"], hash = null;
            bool isNew = false;
            XElement reply;
            lock (links)
            {
                requests.Add(context.Request.Url.Query);
                if (!string.IsNullOrEmpty(query["access_token"]) && Uri.IsWellFormedUriString(longUrl, UriKind.Absolute))
                {
                    isNew = !links.TryGetValue(longUrl, out hash);
                    // Hashes count up in hex from h0001 (the tenth new link is h000a), unlike
                    // Bitly's, which do not follow a link count.
                    if (isNew) links[longUrl] = hash = "h" + (links.Count + 1).ToString("x4");
                }
            }
            if (hash == null)
                reply = new XElement("response", new XElement("status_code", 500),
                    new XElement("status_txt", string.IsNullOrEmpty(query["access_token"]) ? "INVALID_ARG_ACCESS_TOKEN" : "INVALID_URI"), new XElement("data"));
            else
                reply = new XElement("response", new XElement("status_code", 200), new XElement("status_txt", "OK"),
                    new XElement("data", new XElement("url", root + hash), new XElement("hash", hash), new XElement("global_hash", hash),
                        new XElement("long_url", longUrl), new XElement("new_hash", isNew ? 1 : 0)));
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString());
            response.ContentType = "text/xml; charset=utf-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>Runs the stand-in until stopped: UrlShortener.exe [port=18026].</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 18026;
            using (new Shortener(port))
            {
                Console.WriteLine("URL shortener stand-in on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
