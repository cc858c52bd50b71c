// Starts the stand-in SMS gateway (see Gateway.cs) as a program:
// SmsGateway.exe [port=18008] [HTTPS port=0] [proxy port=0] [DND numbers, comma-separated].
// Prints each request it records.
using System;
using System.Threading;

namespace SmsGateway
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18008;
            var gateway = new Gateway(port);
            if (args.Length > 1) gateway.HttpsPort = int.Parse(args[1]);
            if (args.Length > 2) gateway.ProxyPort = int.Parse(args[2]);
            if (args.Length > 3) gateway.Dnd.UnionWith(args[3].Split(','));
            gateway.Received = r => Console.WriteLine(r.Id + " " + r.Method + " " + r.RawUrl + (r.SoapAction == null ? "" : " " + r.SoapAction + " " + r.Body));
            gateway.Start();
            Console.WriteLine("SMS gateway stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
