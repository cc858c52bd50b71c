// Stand-in for the SMTP mail server the access-control service (003) sends its mails through
// (appSettings SmtpHost/SmtpPort). It accepts plain SMTP on 127.0.0.1 and records every message it
// receives (sender, recipients, data) in memory and as a .eml file in its folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpStandIn
{
    public class RecordedMail
    {
        public string From;
        public List<string> To = new List<string>();
        public string Data;
    }

    public class SmtpRecorder
    {
        private readonly TcpListener listener;
        private readonly string folder;
        public readonly List<RecordedMail> Mails = new List<RecordedMail>();

        public SmtpRecorder(int port, string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
            listener = new TcpListener(IPAddress.Loopback, port);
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
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 localhost SMTP stand-in");
                RecordedMail mail = new RecordedMail();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    // This stub answers any command it does not handle, EHLO and AUTH included,
                    // with 250 OK and enforces no order, whereas an SMTP server answers an unknown
                    // command with 500 and RCPT before MAIL with 503.
                    if (command == "MAIL") { mail = new RecordedMail { From = Address(line) }; writer.WriteLine("250 OK"); }
                    else if (command == "RCPT") { mail.To.Add(Address(line)); writer.WriteLine("250 OK"); }
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        StringBuilder data = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                            data.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                        mail.Data = data.ToString();
                        lock (Mails)
                        {
                            Mails.Add(mail);
                            File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Mails.Count + ".eml"), mail.Data);
                        }
                        writer.WriteLine("250 OK");
                    }
                    else if (command == "QUIT") { writer.WriteLine("221 Bye"); break; }
                    else writer.WriteLine("250 OK");
                }
            }
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<'), end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        /// <summary>
        /// Runs the stand-in until stopped: SmtpStandIn.exe [port] [folder].
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 2525;
            string folder = args.Length > 1 ? args[1] : "mails";
            new SmtpRecorder(port, folder);
            Console.WriteLine("SMTP stand-in on 127.0.0.1:" + port + ", mails in " + Path.GetFullPath(folder));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
