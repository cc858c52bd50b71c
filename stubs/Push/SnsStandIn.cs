// Stand-in for Amazon SNS (Simple Notification Service), the push service that 009's AWSDAL publishes a
// member's mobile notification to through the AWS SDK (AmazonSimpleNotificationServiceClient.Publish).
// It speaks SNS's query protocol on 127.0.0.1 (the address comes from the appSetting AWSSNSServiceURL):
// a form-encoded POST with Action=Publish, TargetArn or TopicArn, Subject, Message and MessageStructure.
// It checks the request as SNS does, records each publish and answers with a new message id, or with
// SNS's XML error for a request it refuses.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace Push
{
    public class Publication
    {
        public string MessageId { get; set; }
        public string TargetArn { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string MessageStructure { get; set; }
        /// <summary>The access key id of the request's signature (Authorization header).</summary>
        public string AccessKeyId { get; set; }
    }

    public class SnsStandIn : IDisposable
    {
        static readonly XNamespace Ns = "http://sns.amazonaws.com/doc/2010-03-31/";
        readonly HttpListener _listener = new HttpListener();
        readonly List<Publication> _published = new List<Publication>();

        public SnsStandIn(int port)
        {
            Port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; private set; }
        public Action<Publication> Received { get; set; }

        public List<Publication> Published
        {
            get { lock (_published) return _published.ToList(); }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex) { Console.Error.WriteLine(ex); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string requestId = Guid.NewGuid().ToString();
            string action = form["Action"];
            if (action != "Publish")
            {
                Error(context, 400, "InvalidAction", "The action " + action + " is not valid for this endpoint.", requestId);
                return;
            }
            string authorization = context.Request.Headers["Authorization"] ?? "";
            // Only the presence of a credential is checked here and the SigV4 signature is never
            // verified, unlike SNS, which refuses a request whose signature does not match.
            int credential = authorization.IndexOf("Credential=", StringComparison.Ordinal);
            if (credential < 0)
            {
                Error(context, 403, "MissingAuthenticationToken", "Request is missing Authentication Token", requestId);
                return;
            }
            var publication = new Publication
            {
                TargetArn = form["TargetArn"] ?? form["TopicArn"],
                Subject = form["Subject"],
                Message = form["Message"],
                MessageStructure = form["MessageStructure"],
                AccessKeyId = authorization.Substring(credential + 11).Split('/')[0],
            };
            string invalid = Check(publication);
            if (invalid != null)
            {
                Error(context, 400, "InvalidParameter", invalid, requestId);
                return;
            }
            publication.MessageId = Guid.NewGuid().ToString();
            lock (_published) _published.Add(publication);
            if (Received != null) Received(publication);

            Send(context, 200, new XElement(Ns + "PublishResponse",
                new XElement(Ns + "PublishResult", new XElement(Ns + "MessageId", publication.MessageId)),
                new XElement(Ns + "ResponseMetadata", new XElement(Ns + "RequestId", requestId))));
        }

        /// <summary>SNS's checks of a publish: a target ARN, a message, and with MessageStructure=json a JSON
        /// object of strings that has a "default" message.</summary>
        static string Check(Publication p)
        {
            // Any ARN that starts with "arn:" is taken and no message size limit applies here,
            // whereas SNS also refuses a target that does not exist and a message over 256 KB.
            if (string.IsNullOrEmpty(p.TargetArn) || !p.TargetArn.StartsWith("arn:", StringComparison.Ordinal))
                return "Invalid parameter: TargetArn";
            if (string.IsNullOrEmpty(p.Message))
                return "Invalid parameter: Empty message";
            if (p.Subject != null && (p.Subject.Length > 100 || p.Subject.Trim().Length == 0))
                return "Invalid parameter: Subject";
            if (p.MessageStructure == "json")
            {
                Dictionary<string, object> fields;
                try { fields = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(p.Message); }
                catch (Exception) { fields = null; }
                if (fields == null)
                    return "Invalid parameter: Message Structure - JSON message body failed to parse";
                if (!fields.ContainsKey("default"))
                    return "Invalid parameter: Message Structure - No default entry in JSON message body";
                if (fields.Values.Any(v => !(v is string)))
                    return "Invalid parameter: Message Structure - JSON message body values must be strings";
            }
            return null;
        }

        static void Error(HttpListenerContext context, int status, string code, string message, string requestId)
        {
            Send(context, status, new XElement(Ns + "ErrorResponse",
                new XElement(Ns + "Error", new XElement(Ns + "Type", "Sender"), new XElement(Ns + "Code", code), new XElement(Ns + "Message", message)),
                new XElement(Ns + "RequestId", requestId)));
        }

        static void Send(HttpListenerContext context, int status, XElement xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml";
            context.Response.Headers["x-amzn-RequestId"] = Guid.NewGuid().ToString();
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
