// Stand-in for the outside SMS gateways that 008_RaltaLinSMS (GripSMS) sends to: the HTTP GET
// send URLs of the provider classes and the "omantel" IBulkSMS SOAP service (PushMessage); with
// SmsApi.cs the JSON SMS API and with Telephony.cs the click-to-call API; with Relay.cs HTTPS on a
// second port and requests sent to it as a proxy for any host.
// Listens on 127.0.0.1, records every request it gets and answers as a gateway does.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace SmsGateway
{
    public class GatewayRequest
    {
        public int Id { get; set; }
        public string Method { get; set; }
        public string Path { get; set; }
        public string RawUrl { get; set; }
        /// <summary>The host the caller named (through the proxy or HTTPS port), else 127.0.0.1.</summary>
        public string Host { get; set; }
        public NameValueCollection Query { get; set; }
        public string SoapAction { get; set; }
        public string Body { get; set; }
        /// <summary>Fields of a SOAP call (element name to text), with array items under the array's name.</summary>
        public Dictionary<string, List<string>> SoapFields { get; set; }
    }

    public partial class Gateway : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly List<GatewayRequest> _requests = new List<GatewayRequest>();
        Thread _thread;

        public Gateway(int port)
        {
            Port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; private set; }
        public Action<GatewayRequest> Received { get; set; }

        public List<GatewayRequest> Requests
        {
            get { lock (_requests) return _requests.ToList(); }
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
            StartRelays();
        }

        public void Dispose()
        {
            _listener.Close();
            StopRelays();
        }

        void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex)
                {
                    // A request it cannot read is answered with an error, not left waiting.
                    Console.Error.WriteLine(ex);
                    try { Reply(context, Json.Serialize(Error(ex.Message)), "application/json; charset=utf-8"); }
                    catch (Exception) { }
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = new GatewayRequest
            {
                Method = context.Request.HttpMethod,
                Path = context.Request.Url.AbsolutePath,
                RawUrl = context.Request.RawUrl,
                Query = HttpUtility.ParseQueryString(context.Request.Url.Query),
                SoapAction = context.Request.Headers["SOAPAction"],
                Host = context.Request.Headers["X-Forwarded-Host"] ?? context.Request.Url.Host,
            };
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                request.Body = reader.ReadToEnd();
            lock (_requests)
            {
                request.Id = _requests.Count + 1;
                _requests.Add(request);
            }

            string answer;
            string contentType = "text/plain; charset=utf-8";
            if (request.Path.StartsWith("/Developer/api/"))
            {
                answer = SmsApi(request);
                contentType = "application/json; charset=utf-8";
            }
            else if (request.Path.StartsWith("/v1/Accounts/"))
            {
                answer = Telephony(request, context);
                contentType = "application/xml; charset=utf-8";
            }
            else if (request.SoapAction != null)
            {
                // SOAP call: the first element of the Body is the operation with its fields.
                XElement operation = XDocument.Parse(request.Body).Descendants()
                    .First(e => e.Name.LocalName == "Body").Elements().First();
                request.SoapFields = new Dictionary<string, List<string>>();
                int accepted = 0;
                foreach (XElement field in operation.Elements())
                {
                    request.SoapFields[field.Name.LocalName] = field.HasElements
                        ? field.Elements().Select(e => e.Value).ToList()
                        : new List<string> { field.Value };
                    // Result: the number of recipients (the array's non-empty items) taken for delivery.
                    if (field.HasElements)
                        accepted += field.Elements().Count(e => e.Value.Trim().Length > 0);
                }
                XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
                XNamespace ns = operation.Name.Namespace;
                answer = new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                    new XElement(soap + "Body", new XElement(ns + (operation.Name.LocalName + "Response"),
                        new XElement(ns + (operation.Name.LocalName + "Result"), accepted))))).ToString();
                contentType = "text/xml; charset=utf-8";
            }
            else
            {
                // HTTP send URL: a message id for the request taken.
                answer = "OK " + request.Id;
            }

            Action<GatewayRequest> received = Received;
            if (received != null) received(request);

            Reply(context, answer, contentType);
        }

        static void Reply(HttpListenerContext context, string answer, string contentType)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
