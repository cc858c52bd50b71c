// Stand-in for a ZKTeco/eSSL attendance terminal (the device behind zkemkeeper.CZKEM, TCP port 4370).
// It keeps what the SDK writes (users, card numbers, templates, time zones, device time) and records
// a punch when a user verifies on it; CZKEM reads all of it back over one JSON line per call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace zkemkeeper
{
    public class ZkUser
    {
        public string EnrollNumber;
        public string Name;
        public string Password;
        public int Privilege;
        public bool Enabled;
        public string CardNumber;
        public string TimeZones;
        public Dictionary<int, string> Templates = new Dictionary<int, string>();
    }

    public class ZkLog
    {
        public string EnrollNumber;
        public int VerifyMode;
        public int InOutMode;
        public DateTime Time;
        public int WorkCode;
    }

    public class ZkTerminal
    {
        public string SerialNumber;
        public string FPVersion = "10";
        public readonly Dictionary<string, ZkUser> Users = new Dictionary<string, ZkUser>();
        public readonly Dictionary<int, string> TimeZones = new Dictionary<int, string>();
        public readonly List<ZkLog> Logs = new List<ZkLog>();
        public TimeSpan ClockOffset = TimeSpan.Zero;
        public DateTime DeviceTime { get { return DateTime.Now + ClockOffset; } }

        private TcpListener listener;
        private readonly object sync = new object();

        public ZkTerminal(string serialNumber) { SerialNumber = serialNumber; }

        public void Start(string address, int port = 4370)
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop() { if (listener != null) listener.Stop(); }

        /// <summary>A user verifies at the terminal: the punch is logged when the user is enrolled and enabled.</summary>
        public bool Verify(string enrollNumber, int verifyMode, int inOutMode, DateTime time)
        {
            lock (sync)
            {
                ZkUser u;
                if (!Users.TryGetValue(enrollNumber, out u) || !u.Enabled) return false;
                // The punch keeps the time passed in, not DeviceTime, so a clock set through
                // settime does not move it; a real terminal stamps punches with its own clock.
                Logs.Add(new ZkLog { EnrollNumber = enrollNumber, VerifyMode = verifyMode, InOutMode = inOutMode, Time = time });
                return true;
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream()))
            using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true })
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject req = JObject.Parse(line);
                    JToken result;
                    lock (sync) { result = Handle((string)req["op"], (JArray)req["args"]); }
                    writer.WriteLine(new JObject { ["result"] = result }.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
        }

        private ZkUser User(string enrollNumber, bool create)
        {
            ZkUser u;
            if (!Users.TryGetValue(enrollNumber, out u) && create)
                Users[enrollNumber] = u = new ZkUser { EnrollNumber = enrollNumber, Enabled = true };
            return u;
        }

        private JToken Handle(string op, JArray a)
        {
            ZkUser u;
            switch (op)
            {
                case "serial": return SerialNumber;
                // Only ~ZKFPVersion has a value; any other option gives null, which CZKEM reports
                // as failure with error 0, where a real terminal answers many more.
                case "option": return (string)a[0] == "~ZKFPVersion" ? FPVersion : null;
                case "setuser":
                    u = User((string)a[0], true);
                    u.Name = (string)a[1]; u.Password = (string)a[2]; u.Privilege = (int)a[3]; u.Enabled = (bool)a[4];
                    if ((string)a[5] != null) u.CardNumber = (string)a[5];
                    return true;
                case "users":
                    return JArray.FromObject(Users.Values.OrderBy(x => x.EnrollNumber).Select(x => new object[] { x.EnrollNumber, x.Name, x.Password, x.Privilege, x.Enabled }));
                case "settmp":
                    u = User((string)a[0], false);
                    if (u == null) return false;
                    u.Templates[(int)a[1]] = (string)a[2];
                    return true;
                case "setusertz":
                    u = User((string)a[0], false);
                    if (u == null) return false;
                    u.TimeZones = (string)a[1];
                    return true;
                case "delete":
                    u = User((string)a[0], false);
                    if (u == null) return false;
                    int backup = (int)a[1];
                    if (backup == 12) Users.Remove(u.EnrollNumber);
                    else if (backup == 11) u.Templates.Clear();
                    else if (backup == 10) u.Password = "";
                    else return u.Templates.Remove(backup);
                    return true;
                case "settz": TimeZones[(int)a[0]] = (string)a[1]; return true;
                case "gettz":
                    string tz;
                    return TimeZones.TryGetValue((int)a[0], out tz) ? tz : null;
                case "logs":
                    return JArray.FromObject(Logs.Select(l => new object[] { l.EnrollNumber, l.VerifyMode, l.InOutMode, l.Time.Year, l.Time.Month, l.Time.Day, l.Time.Hour, l.Time.Minute, l.Time.Second, l.WorkCode }));
                case "clearlogs": Logs.Clear(); return true;
                case "settime": ClockOffset = ((DateTime)a[0]) - DateTime.Now; return true;
                case "refresh": return true;
                default: return null;
            }
        }
    }
}
