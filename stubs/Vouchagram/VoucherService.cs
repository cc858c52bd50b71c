// Stand-in for the outside gift-voucher service that 007 PaymentSQL.RedeemVouchaGram calls at the
// club's "Vouchagram" parameter (a URL holding "Consume"): GET .../QueryHistory?..&shopcode=..&voucherNumber=..
// answers the voucher's Status (Valid, Consumed with its VoucherHistory, Invalid when unknown); GET
// .../Consume?.. consumes a valid voucher, answering ResultType, Message, Value and AuthorizationCode.
// Vouchers are those issued on it (Issue); listens on 127.0.0.1 and records every request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace Vouchagram
{
    public class VoucherService : IDisposable
    {
        class Voucher { public decimal Value; public string ConsumedBy; public string Auth; }
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Voucher> vouchers = new Dictionary<string, Voucher>();
        readonly List<string> requests = new List<string>();

        public VoucherService(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>A voucher the service sold, worth the value.</summary>
        public void Issue(string number, decimal value)
        {
            lock (vouchers) vouchers[number] = new Voucher { Value = value };
        }

        /// <summary>The path and query of each request received.</summary>
        public List<string> Requests
        {
            get { lock (vouchers) return requests.ToList(); }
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
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            string shop = query["shopcode"], number = query["voucherNumber"] ?? "", fields;
            lock (vouchers)
            {
                requests.Add(context.Request.Url.PathAndQuery);
                Voucher v;
                vouchers.TryGetValue(number, out v);
                if (context.Request.Url.AbsolutePath.Contains("QueryHistory"))
                    fields = v == null ? "\"Status\":\"Invalid\"" : v.ConsumedBy == null ? "\"Status\":\"Valid\",\"VoucherHistory\":\"[]\""
                        : "\"Status\":\"Consumed\",\"Value\":\"" + v.Value + "\",\"VoucherHistory\":\"" + v.ConsumedBy + ":" + v.Auth + "\"";
                else if (v == null || v.ConsumedBy != null)
                    fields = "\"ResultType\":\"Failed\",\"Message\":\"Not redeemable\",\"Value\":\"0\",\"ErrorMsg\":\"Voucher not redeemable\"";
                else
                {
                    v.ConsumedBy = shop;
                    v.Auth = "AUTH" + requests.Count;
                    fields = "\"ResultType\":\"success\",\"Message\":\"success\",\"Value\":\"" + v.Value + "\",\"ErrorMsg\":\"\",\"AuthorizationCode\":\"" + v.Auth + "\"";
                }
            }
            // The caller drops the first 20 and the last 3 characters and reads the fields between.
            byte[] bytes = Encoding.UTF8.GetBytes("{\"Result\":[{\"Ver\":1," + fields + "}]}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>Runs the stand-in until stopped: Vouchagram.exe [port=23402] [number=value ...].</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 23402;
            using (var service = new VoucherService(port))
            {
                foreach (string a in args.Skip(1))
                    service.Issue(a.Split('=')[0], Convert.ToDecimal(a.Split('=')[1]));
                Console.WriteLine("Voucher service stand-in on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
