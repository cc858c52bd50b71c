// Starts the stand-in search server (see SearchServer.cs) as a program: SearchServer.exe [port], default 19211.
// Prints each request it records.
using System;
using System.Threading;

namespace SearchServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 19211;
            var server = new SearchServer(port);
            server.Received = r => Console.WriteLine(r.Method + " " + r.Path + " " + r.Status);
            server.Start();
            Console.WriteLine("Search server stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
