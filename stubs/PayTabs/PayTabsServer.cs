// Stand-in for the PayTabs v2 payment gateway API that 004's PaymentGateway.PaytabClient posts to
// (create_pay_page, verify_payment). It listens on 127.0.0.1 and records every request it receives.
// A pay page stays unpaid until a test's own POST to its payment_url pays it; verify_payment then
// reports the payment (response_code 100) with its transaction id, and before that reports it pending.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace PayTabsStandIn
{
    public class PayTabsServer
    {
        public class PayPage
        {
            public string Id, Amount, Currency, ReferenceNo, TransactionId;
            public NameValueCollection Fields;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string prefix;
        public readonly List<string> Requests = new List<string>();
        public readonly Dictionary<string, PayPage> Pages = new Dictionary<string, PayPage>();
        private int counter;

        public PayTabsServer(int port)
        {
            prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    try { Serve(context); }
                    catch (Exception ex) { Reply(context, 500, "{\"result\":\"" + ex.Message.Replace("\"", "'") + "\",\"response_code\":\"500\"}"); }
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            lock (Requests) Requests.Add(context.Request.HttpMethod + " " + path + " " + body);
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            if (string.IsNullOrEmpty(form["merchant_email"]) && !path.StartsWith("/payment/page/"))
            {
                Reply(context, 200, "{\"result\":\"Invalid merchant credentials\",\"response_code\":\"4001\"}");
                return;
            }
            if (path == "/apiv2/create_pay_page")
            {
                PayPage page = new PayPage
                {
                    Id = Interlocked.Increment(ref counter).ToString(), Amount = form["amount"], Currency = form["currency"],
                    ReferenceNo = form["reference_no"], Fields = form
                };
                lock (Pages) Pages[page.Id] = page;
                Reply(context, 200, "{\"result\":\"The Pay Page is created.\",\"response_code\":\"4012\",\"p_id\":\"" + page.Id +
                    "\",\"payment_url\":\"" + prefix + "payment/page/" + page.Id + "\"}");
            }
            else if (path == "/apiv2/verify_payment")
            {
                PayPage page;
                lock (Pages) Pages.TryGetValue(form["payment_reference"] ?? "", out page);
                if (page == null)
                    Reply(context, 200, "{\"result\":\"Payment reference is not valid\",\"response_code\":\"4003\"}");
                else if (page.TransactionId == null)
                    Reply(context, 200, "{\"result\":\"The payment is not completed.\",\"response_code\":\"0\",\"pt_invoice_id\":\"" + page.Id +
                        "\",\"amount\":" + page.Amount + ",\"currency\":\"" + page.Currency + "\",\"reference_no\":\"" + page.ReferenceNo + "\"}");
                else
                    Reply(context, 200, "{\"result\":\"The payment is completed successfully!\",\"response_code\":\"100\",\"pt_invoice_id\":\"" + page.Id +
                        "\",\"amount\":" + page.Amount + ",\"currency\":\"" + page.Currency + "\",\"transaction_id\":\"" + page.TransactionId +
                        "\",\"reference_no\":\"" + page.ReferenceNo + "\"}");
            }
            else if (path.StartsWith("/payment/page/") && context.Request.HttpMethod == "POST")
            {
                // The customer pays on the page: only a test's own call does this.
                PayPage page;
                lock (Pages) Pages.TryGetValue(path.Substring("/payment/page/".Length), out page);
                if (page == null) { Reply(context, 404, "not found"); return; }
                page.TransactionId = "TR" + page.Id + DateTime.UtcNow.ToString("HHmmssfff");
                Reply(context, 200, page.TransactionId);
            }
            else
                Reply(context, 404, "{\"result\":\"Not found\",\"response_code\":\"404\"}");
        }

        private static void Reply(HttpListenerContext context, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Runs the stand-in until stopped: PayTabsStandIn.exe [port=18010].
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 18010;
            new PayTabsServer(port);
            Console.WriteLine("PayTabs stand-in on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
