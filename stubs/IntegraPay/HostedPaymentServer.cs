// Stand-in for the IntegraPay hosted real-time payment service that 006's
// IntegraPay.HostedPaymentDemo.IntegraPayApiHandler calls: the XML API at API/API.ashx
// (PreHostedRealTimePayment gives a web page token, PostHostedRealTimePayment the outcome) and the
// payer's page RTP/Payment.aspx. Listens on 127.0.0.1 and records every request. A payment stays
// unpaid until the payer's page is posted with the token and pay=1 (a test's own call).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace IntegraPayStandIn
{
    public class HostedPayment
    {
        public string Token;
        public string TransactionID;
        public long AmountInCents;
        public string Payer;
        public bool Paid;
    }

    public class HostedPaymentServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _username, _password;
        public readonly List<string> Requests = new List<string>();
        public readonly Dictionary<string, HostedPayment> Payments = new Dictionary<string, HostedPayment>();

        public HostedPaymentServer(int port, string username, string password)
        {
            _username = username;
            _password = password;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = _listener.GetContext(); } catch (Exception) { return; }
                    try { Answer(c); } catch (Exception ex) { Console.Error.WriteLine(ex); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { _listener.Close(); }

        void Answer(HttpListenerContext c)
        {
            string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
            lock (Requests) Requests.Add(c.Request.HttpMethod + " " + c.Request.RawUrl + " " + body);
            string reply;
            if (c.Request.Url.AbsolutePath.EndsWith("/RTP/Payment.aspx", StringComparison.OrdinalIgnoreCase))
            {
                var form = HttpUtility.ParseQueryString(c.Request.Url.Query + "&" + body);
                HostedPayment p;
                lock (Payments) Payments.TryGetValue(form["webPageToken"] ?? "", out p);
                // Any post carrying the token and pay=1 marks the payment paid. No card details
                // are entered or checked, unlike on a real payment page.
                if (p != null && form["pay"] == "1") p.Paid = true;
                reply = p == null ? "Unknown token" : (p.Paid ? "Paid" : "Pay " + p.AmountInCents / 100m + " for " + p.TransactionID);
                Send(c, "text/plain", reply);
                return;
            }
            XElement request = XDocument.Parse(body).Root;
            string command = (string)request.Element("command");
            if ((string)request.Element("username") != _username || (string)request.Element("password") != _password)
                reply = Error("AUTH", "Invalid username or password");
            else if (command == "PreHostedRealTimePayment")
            {
                var p = new HostedPayment
                {
                    Token = Guid.NewGuid().ToString("N"),
                    TransactionID = (string)request.Element("transactionID"),
                    AmountInCents = long.Parse((string)request.Element("transactionAmountInCents")),
                    Payer = (string)request.Element("payerUniqueID")
                };
                lock (Payments) Payments[p.Token] = p;
                reply = new XElement("response", new XElement("result", "OK"), new XElement("webPageToken", p.Token)).ToString();
            }
            else if (command == "PostHostedRealTimePayment")
            {
                HostedPayment p;
                lock (Payments) Payments.TryGetValue((string)request.Element("webPageToken") ?? "", out p);
                if (p == null)
                    reply = Error("TOKEN", "Unknown web page token");
                else
                    reply = new XElement("response", new XElement("result", "OK"),
                        new XElement("resultID", p.Paid ? "S" : "F"),
                        new XElement("resultRejectionTypeID", p.Paid ? "" : "NOTPAID"),
                        new XElement("resultDescription", p.Paid ? "Approved" : "Not paid"),
                        new XElement("resultBankReceiptID", p.Paid ? "R" + p.Token.Substring(0, 8) : ""),
                        new XElement("resultBankSettlementDate", p.Paid ? DateTime.Today.ToString("yyyy-MM-dd") : ""),
                        new XElement("creditCardNumberMasked", ""), new XElement("creditCardName", ""), new XElement("creditCardType", ""),
                        new XElement("formErrorType", ""), new XElement("formErrorMessage", "")).ToString();
            }
            else
                reply = Error("COMMAND", "Unknown command " + command);
            Send(c, "text/xml", reply);
        }

        static string Error(string type, string message)
        {
            return new XElement("response", new XElement("result", "ERROR"), new XElement("errortype", type), new XElement("errormessage", message)).ToString();
        }

        static void Send(HttpListenerContext c, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            c.Response.ContentType = type;
            c.Response.ContentLength64 = bytes.Length;
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }

        /// <summary>IntegraPayStandIn.exe [port=19255] [username=gym] [password=secret]</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 19255;
            var server = new HostedPaymentServer(port, args.Length > 1 ? args[1] : "gym", args.Length > 2 ? args[2] : "secret");
            server.Start();
            Console.WriteLine("IntegraPay stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
