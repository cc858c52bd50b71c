// Starts the Amazon SNS stand-in (see SnsStandIn.cs) as a program: Push.exe [port], default 19240.
// Prints each notification it takes.
using System;
using System.Threading;

namespace Push
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 19240;
            var sns = new SnsStandIn(port);
            sns.Received = p => Console.WriteLine(p.MessageId + " " + p.TargetArn + " " + p.Subject + " " + p.Message);
            sns.Start();
            Console.WriteLine("SNS stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
