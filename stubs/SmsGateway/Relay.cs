// Stands in for the gateways' HTTPS (https:// + the provider row's address) and for a proxy that
// takes a send to any host (system.net/defaultProxy): both listen on 127.0.0.1, take one request per
// connection (over TLS with a certificate made at start, or as a proxy's absolute URL), note the
// host named in X-Forwarded-Host and hand the request to the gateway's HTTP port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SmsGateway
{
    public partial class Gateway
    {
        readonly List<TcpListener> _relays = new List<TcpListener>();

        /// <summary>Port of HTTPS (0: none).</summary>
        public int HttpsPort { get; set; }
        /// <summary>Port taking requests as a proxy (0: none).</summary>
        public int ProxyPort { get; set; }
        /// <summary>The self-signed certificate of the HTTPS port, made at start.</summary>
        public X509Certificate2 Certificate { get; private set; }

        void StartRelays()
        {
            if (HttpsPort > 0)
            {
                Certificate = MakeCertificate();
                Relay(HttpsPort, Certificate);
            }
            if (ProxyPort > 0) Relay(ProxyPort, null);
        }

        void StopRelays()
        {
            foreach (TcpListener relay in _relays) relay.Stop();
        }

        static X509Certificate2 MakeCertificate()
        {
            RSA key = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = new byte[] { 1, (byte)DateTime.UtcNow.Second, (byte)DateTime.UtcNow.Millisecond },
                IssuerName = "CN=127.0.0.1",
                SubjectName = "CN=127.0.0.1",
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddDays(1),
                SubjectPublicKey = key,
                Hash = "SHA256"
            };
            var pfx = new Mono.Security.X509.PKCS12 { Password = "standin" };
            pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(key)));
            pfx.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(pfx.GetBytes(), "standin", X509KeyStorageFlags.Exportable);
        }

        void Relay(int port, X509Certificate2 certificate)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _relays.Add(listener);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    new Thread(() => Pass(client, certificate)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        void Pass(TcpClient client, X509Certificate2 certificate)
        {
            try
            {
                using (client)
                using (var gateway = new TcpClient("127.0.0.1", Port))
                {
                    Stream stream = client.GetStream();
                    if (certificate != null)
                    {
                        var ssl = new SslStream(stream);
                        ssl.AuthenticateAsServer(certificate);
                        stream = ssl;
                    }
                    // The request's head: an absolute URL (proxy) becomes a path, the host named is kept.
                    var head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int b = stream.ReadByte();
                        if (b < 0) return;
                        head.Append((char)b);
                    }
                    string text = head.ToString();
                    Match url = Regex.Match(text, @"^(\S+) https?://([^/\s]+)(\S*)");
                    string host = url.Success ? url.Groups[2].Value : Regex.Match(text, @"\r\nHost: *([^\r]+)", RegexOptions.IgnoreCase).Groups[1].Value;
                    if (url.Success) text = url.Groups[1].Value + " " + (url.Groups[3].Value == "" ? "/" : url.Groups[3].Value) + text.Substring(url.Length);
                    text = Regex.Replace(text, @"\r\n(Host|Connection|Proxy-Connection|Keep-Alive): *[^\r]*", "", RegexOptions.IgnoreCase);
                    text = text.Replace("\r\n\r\n", "\r\nHost: 127.0.0.1:" + Port + "\r\nConnection: close\r\nX-Forwarded-Host: " + host + "\r\n\r\n");
                    NetworkStream toGateway = gateway.GetStream();
                    byte[] bytes = Encoding.ASCII.GetBytes(text);
                    toGateway.Write(bytes, 0, bytes.Length);
                    new Thread(() => { try { stream.CopyTo(toGateway); } catch (Exception) { } }) { IsBackground = true }.Start();
                    toGateway.CopyTo(stream);
                    stream.Flush();
                }
            }
            catch (Exception ex) { Console.Error.WriteLine(ex.Message); }
        }
    }
}
