// Stand-in for the e-mail relay SOAP service (SrvHttpClient.asmx, namespace http://tempuri.org/) that
// 004's WebService4.SrvHttpClientSoapClient calls: its sendmail operation hands a message to the mail
// API (Mandrill) for the To and CC addresses. Listens on 127.0.0.1 (the client endpoint address in
// the configuration points here), records every message it takes and answers one RecipientReturn per
// recipient: "sent" with a new message id, or "invalid" for an address that is not an e-mail address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace MailRelaySoap
{
    public class RelayedMail
    {
        public string ApiKey, From, To, ToName, Cc, Subject, Body, SubAccount, EmailType;
        public List<string> Attachments = new List<string>();
        public List<string> MessageIds = new List<string>();
    }

    public class MailRelay : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Tempuri = "http://tempuri.org/";
        readonly HttpListener listener = new HttpListener();
        readonly List<RelayedMail> mails = new List<RelayedMail>();
        int nextId;

        public MailRelay(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public List<RelayedMail> Mails
        {
            get { lock (mails) return mails.ToList(); }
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
            string reply;
            int status = 200;
            try
            {
                XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                if (call.Name != Tempuri + "sendmail")
                    throw new InvalidOperationException("No operation " + call.Name.LocalName);
                Func<string, string> field = name => (string)call.Element(Tempuri + name);
                RelayedMail mail = new RelayedMail
                {
                    ApiKey = field("_ApiKey"), From = field("From_EmailID"), To = field("To_EmailID"), ToName = field("To_Name"), Cc = field("CC_EmailID"),
                    Subject = field("Subject"), Body = field("Body"), SubAccount = field("SubAccount"), EmailType = field("emailtype")
                };
                foreach (string list in new[] { "attachment", "image" })
                    if (call.Element(Tempuri + list) != null)
                        mail.Attachments.AddRange(call.Element(Tempuri + list).Elements().Select(e => (string)e.Element(Tempuri + "name")));
                XElement result = new XElement(Tempuri + "sendmailResult");
                foreach (string address in new[] { mail.To, mail.Cc }.Where(a => !string.IsNullOrEmpty(a)))
                {
                    bool valid = address.IndexOf('@') > 0 && address.IndexOf('@') < address.Length - 1;
                    string id = valid ? "msg" + Interlocked.Increment(ref nextId) : "";
                    if (valid) mail.MessageIds.Add(id);
                    result.Add(new XElement(Tempuri + "RecipientReturn", new XElement(Tempuri + "email", address),
                        new XElement(Tempuri + "status", valid ? "sent" : "invalid"), new XElement(Tempuri + "_id", id)));
                }
                lock (mails) mails.Add(mail);
                reply = Envelope(new XElement(Tempuri + "sendmailResponse", result));
            }
            catch (Exception ex)
            {
                status = 500;
                reply = Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message)));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Envelope(XElement content)
        {
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", content))).ToString();
        }

        /// <summary>Runs the stand-in until stopped: MailRelaySoap.exe [port=18025]; prints each message.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 18025;
            using (new MailRelay(port))
            {
                Console.WriteLine("Mail relay SOAP stand-in on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
