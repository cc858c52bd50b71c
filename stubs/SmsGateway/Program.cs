// Starts the stand-in SMS gateway (see Gateway.cs) as a program: SmsGateway.exe [port], default 18008.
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
            gateway.Received = r => Console.WriteLine(r.Id + " " + r.Method + " " + r.RawUrl + (r.SoapAction == null ? "" : " " + r.SoapAction + " " + r.Body));
            gateway.Start();
            Console.WriteLine("SMS gateway stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
