// Stand-in for a Suprema BioStar 2 terminal (TCP port 51211). It keeps what the SDK writes (schedules,
// access levels, access groups, doors, users with their fingerprints, device time) and logs an event
// when a finger is scanned on it: identified and allowed, expired, or outside its access groups.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Access
{
    public class BS2UserRecord
    {
        public BS2User user;
        public BS2UserSetting setting;
        public byte[] name;
        public byte[] pin;
        public UInt32[] accessGroupId;
        public List<BS2Fingerprint> fingers = new List<BS2Fingerprint>();
    }

    public class BioStarTerminal
    {
        public readonly UInt32 DeviceId;
        public readonly SortedDictionary<UInt32, BS2Schedule> Schedules = new SortedDictionary<UInt32, BS2Schedule>();
        public readonly SortedDictionary<UInt32, BS2AccessLevel> AccessLevels = new SortedDictionary<UInt32, BS2AccessLevel>();
        public readonly SortedDictionary<UInt32, BS2AccessGroup> AccessGroups = new SortedDictionary<UInt32, BS2AccessGroup>();
        public readonly SortedDictionary<UInt32, BS2Door> Doors = new SortedDictionary<UInt32, BS2Door>();
        public readonly SortedDictionary<string, BS2UserRecord> Users = new SortedDictionary<string, BS2UserRecord>(StringComparer.Ordinal);
        public readonly List<BS2Event> Events = new List<BS2Event>();
        public TimeSpan ClockOffset = TimeSpan.Zero;

        private TcpListener listener;
        private readonly object sync = new object();

        public BioStarTerminal(UInt32 deviceId) { DeviceId = deviceId; }

        public void Start(string address, int port = 51211)
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop() { if (listener != null) listener.Stop(); }

        public static string Text(byte[] bytes) { return Encoding.UTF8.GetString(bytes).TrimEnd('\0'); }

        /// <summary>
        /// A finger is scanned at local time 'at': the enrolled user whose stored template begins with the
        /// scanned one is looked up and the outcome logged. Returns the logged code, or null when nobody matches.
        /// </summary>
        public BS2EventCodeEnum? Scan(byte[] template, DateTime at)
        {
            lock (sync)
            {
                // A real terminal runs biometric matching. This stub only compares the stored
                // template's leading bytes with the scanned ones.
                BS2UserRecord match = Users.Values.FirstOrDefault(u => u.fingers.Any(f => f.data.Take(template.Length).SequenceEqual(template)));
                if (match == null) return null;
                uint stamp = (uint)Utilization.ConvertToUnixTimestamp(at);
                BS2EventCodeEnum code;
                // A real terminal stamps events with its own clock. Here the caller's 'at' is
                // used, and the ClockOffset set by settime is ignored.
                if (stamp < match.setting.startTime || stamp > match.setting.endTime)
                    code = BS2EventCodeEnum.ACCESS_DENIED_EXPIRED;
                else if (!Allowed(match, at))
                    code = BS2EventCodeEnum.ACCESS_DENIED_ACCESS_GROUP;
                else
                    code = BS2EventCodeEnum.IDENTIFY_SUCCESS_FINGER;
                BS2Event ev = Utilization.AllocateStructure<BS2Event>();
                ev.id = (uint)Events.Count + 1;
                ev.dateTime = stamp;
                ev.deviceID = DeviceId;
                ev.code = (ushort)code;
                Array.Copy(match.user.userID, ev.userID, 32);
                Events.Add(ev);
                return code;
            }
        }

        /// <summary>Allowed when one of the user's groups holds a level whose schedule has a period covering 'at'.</summary>
        private bool Allowed(BS2UserRecord user, DateTime at)
        {
            int minute = at.Hour * 60 + at.Minute;
            foreach (uint groupId in user.accessGroupId.Where(g => g != 0))
            {
                BS2AccessGroup group;
                if (!AccessGroups.TryGetValue(groupId, out group)) continue;
                foreach (uint levelId in group.accessLevels.Take(group.numAccessLevels))
                {
                    BS2AccessLevel level;
                    if (!AccessLevels.TryGetValue(levelId, out level)) continue;
                    foreach (BS2DoorSchedule ds in level.doorSchedules.Take(level.numDoorSchedules))
                    {
                        BS2Schedule schedule;
                        if (!Schedules.TryGetValue(ds.scheduleID, out schedule)) continue;
                        // Any door schedule in the level grants access. A real terminal checks the
                        // schedule for its own door.
                        BS2DaySchedule day = schedule.scheduleUnion.weekly.schedule[(int)at.DayOfWeek];
                        if (day.periods.Take(day.numPeriods).Any(p => minute >= p.startTime && minute <= p.endTime))
                            return true;
                    }
                }
            }
            return false;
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
                    // Each request is one JSON line and gets one JSON line back. A real terminal
                    // speaks the SDK's binary device protocol instead.
                    lock (sync) { result = Handle((string)req["op"], (JArray)req["args"]); }
                    writer.WriteLine(new JObject { ["result"] = result }.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
        }

        private static void Upsert<T>(SortedDictionary<UInt32, T> store, JArray items, Func<T, UInt32> id)
        {
            foreach (JToken item in items)
            {
                T value = item.ToObject<T>();
                store[id(value)] = value;
            }
        }

        private JToken Handle(string op, JArray a)
        {
            switch (op)
            {
                case "hello": return DeviceId;
                case "settime": ClockOffset = Utilization.ConvertFromUnixTimestamp((uint)a[0]) - DateTime.Now; return (int)BS2ErrorCode.BS_SDK_SUCCESS;
                case "schedules": return JArray.FromObject(Schedules.Values);
                case "levels": return JArray.FromObject(AccessLevels.Values);
                case "groups": return JArray.FromObject(AccessGroups.Values);
                case "setschedules": Upsert(Schedules, (JArray)a[0], s => s.id); return (int)BS2ErrorCode.BS_SDK_SUCCESS;
                case "setlevels": Upsert(AccessLevels, (JArray)a[0], l => l.id); return (int)BS2ErrorCode.BS_SDK_SUCCESS;
                case "setgroups": Upsert(AccessGroups, (JArray)a[0], g => g.id); return (int)BS2ErrorCode.BS_SDK_SUCCESS;
                case "setdoors": Upsert(Doors, (JArray)a[0], d => d.doorID); return (int)BS2ErrorCode.BS_SDK_SUCCESS;
                case "enrol":
                    bool overwrite = (bool)a[1];
                    foreach (JToken item in (JArray)a[0])
                    {
                        BS2UserRecord rec = item.ToObject<BS2UserRecord>();
                        string uid = Text(rec.user.userID);
                        if (uid == "") return (int)BS2ErrorCode.BS_SDK_ERROR_INVALID_PARAM;
                        if (Users.ContainsKey(uid) && !overwrite) return (int)BS2ErrorCode.BS_SDK_ERROR_DUPLICATE;
                        Users[uid] = rec;
                    }
                    return (int)BS2ErrorCode.BS_SDK_SUCCESS;
                case "userids": return JArray.FromObject(Users.Keys);
                case "users":
                    JArray found = new JArray();
                    foreach (JToken uid in (JArray)a[0])
                    {
                        BS2UserRecord rec;
                        if (!Users.TryGetValue((string)uid, out rec)) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_FOUND;
                        found.Add(JToken.FromObject(rec));
                    }
                    return found;
                case "remove":
                    foreach (JToken uid in (JArray)a[0])
                        if (!Users.Remove((string)uid)) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_FOUND;
                    return (int)BS2ErrorCode.BS_SDK_SUCCESS;
                case "log":
                    uint after = (uint)a[0], amount = (uint)a[1];
                    IEnumerable<BS2Event> events = Events.Where(e => e.id > after);
                    if (amount > 0) events = events.Take((int)amount);
                    return JArray.FromObject(events);
                default: return (int)BS2ErrorCode.BS_SDK_ERROR_INVALID_PARAM;
            }
        }
    }
}
