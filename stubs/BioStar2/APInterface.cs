// Stand-in for Access.APInterface, the BioStar 2 SDK entry points BSSDK.cs and AC_ProxyContainer.cs
// call. A context keeps the connected terminals (see BioStarTerminal); each call goes to the terminal
// as one JSON line. Lists a call hands back are native arrays the caller frees with BS2_ReleaseObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Access
{
    public static class APInterface
    {
        public delegate void OnReadyToScan(UInt32 deviceId, UInt32 sequence);
        public delegate int IsAcceptableUserID(string uid);

        private class Connection
        {
            public TcpClient Client;
            public StreamReader Reader;
            public StreamWriter Writer;
        }

        private static readonly Dictionary<IntPtr, Dictionary<UInt32, Connection>> contexts = new Dictionary<IntPtr, Dictionary<UInt32, Connection>>();
        private const int Success = (int)BS2ErrorCode.BS_SDK_SUCCESS;

        public static IntPtr BS2_AllocateContext()
        {
            IntPtr context = Marshal.AllocHGlobal(1);
            lock (contexts) contexts[context] = null;
            return context;
        }

        public static int BS2_Initialize(IntPtr context)
        {
            lock (contexts)
            {
                if (!contexts.ContainsKey(context)) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_INITIALIZED;
                if (contexts[context] == null) contexts[context] = new Dictionary<UInt32, Connection>();
                return Success;
            }
        }

        public static void BS2_ReleaseContext(IntPtr context)
        {
            if (context == IntPtr.Zero) return;
            BS2_ReleaseObject(context);
        }

        public static void BS2_ReleaseObject(IntPtr obj)
        {
            if (obj == IntPtr.Zero) return;
            lock (contexts)
            {
                Dictionary<UInt32, Connection> devices;
                if (contexts.TryGetValue(obj, out devices))
                {
                    if (devices != null) foreach (Connection c in devices.Values) c.Client.Close();
                    contexts.Remove(obj);
                }
            }
            Marshal.FreeHGlobal(obj);
        }

        public static int BS2_ConnectDeviceViaIP(IntPtr context, string deviceAddress, UInt16 devicePort, out UInt32 deviceId)
        {
            deviceId = 0;
            Dictionary<UInt32, Connection> devices;
            lock (contexts)
                if (!contexts.TryGetValue(context, out devices) || devices == null) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_INITIALIZED;
            Connection c = new Connection { Client = new TcpClient() };
            try { c.Client.Connect(deviceAddress, devicePort); }
            catch (SocketException) { return (int)BS2ErrorCode.BS_SDK_ERROR_CANNOT_CONNECT; }
            c.Reader = new StreamReader(c.Client.GetStream());
            c.Writer = new StreamWriter(c.Client.GetStream()) { AutoFlush = true };
            deviceId = (UInt32)Send(c, "hello");
            lock (contexts) devices[deviceId] = c;
            return Success;
        }

        public static int BS2_DisconnectDevice(IntPtr context, UInt32 deviceId)
        {
            Connection c = Find(context, deviceId);
            if (c == null) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_CONNECTED;
            c.Client.Close();
            lock (contexts) contexts[context].Remove(deviceId);
            return Success;
        }

        private static Connection Find(IntPtr context, UInt32 deviceId)
        {
            lock (contexts)
            {
                Dictionary<UInt32, Connection> devices;
                Connection c;
                return contexts.TryGetValue(context, out devices) && devices != null && devices.TryGetValue(deviceId, out c) ? c : null;
            }
        }

        private static JToken Send(Connection c, string op, params object[] args)
        {
            c.Writer.WriteLine(new JObject { ["op"] = op, ["args"] = JArray.FromObject(args) }.ToString(Newtonsoft.Json.Formatting.None));
            return JObject.Parse(c.Reader.ReadLine())["result"];
        }

        private static JToken Call(IntPtr context, UInt32 deviceId, string op, params object[] args)
        {
            Connection c = Find(context, deviceId);
            return c == null ? new JValue((int)BS2ErrorCode.BS_SDK_ERROR_NOT_CONNECTED) : Send(c, op, args);
        }

        private static List<T> ReadArray<T>(IntPtr ptr, UInt32 count)
        {
            List<T> items = new List<T>();
            int size = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < count; i++)
                items.Add((T)Marshal.PtrToStructure(IntPtr.Add(ptr, i * size), typeof(T)));
            return items;
        }

        /// <summary>A list the terminal sent (or its error code) into a native array.</summary>
        private static int WriteArray<T>(JToken result, out IntPtr ptr, out UInt32 count)
        {
            ptr = IntPtr.Zero;
            count = 0;
            if (result.Type != JTokenType.Array) return (int)result;
            List<T> items = result.ToObject<List<T>>();
            int size = Marshal.SizeOf(typeof(T));
            ptr = Marshal.AllocHGlobal(Math.Max(1, size * items.Count));
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(items[i], IntPtr.Add(ptr, i * size), false);
            count = (UInt32)items.Count;
            return Success;
        }

        private static List<string> ReadUserIds(IntPtr uids, UInt32 count)
        {
            List<string> ids = new List<string>();
            byte[] buffer = new byte[32];
            for (int i = 0; i < count; i++)
            {
                Marshal.Copy(IntPtr.Add(uids, i * 32), buffer, 0, 32);
                ids.Add(Encoding.UTF8.GetString(buffer).TrimEnd('\0'));
            }
            return ids;
        }

        public static int BS2_SetDeviceTime(IntPtr context, UInt32 deviceId, UInt32 gmtTime)
        {
            return (int)Call(context, deviceId, "settime", gmtTime);
        }

        public static int BS2_GetAllAccessSchedule(IntPtr context, UInt32 deviceId, out IntPtr scheduleObjs, out UInt32 numSchedule)
        {
            return WriteArray<BS2Schedule>(Call(context, deviceId, "schedules"), out scheduleObjs, out numSchedule);
        }

        public static int BS2_GetAllAccessLevel(IntPtr context, UInt32 deviceId, out IntPtr accessLevelObjs, out UInt32 numAccessLevel)
        {
            return WriteArray<BS2AccessLevel>(Call(context, deviceId, "levels"), out accessLevelObjs, out numAccessLevel);
        }

        public static int BS2_GetAllAccessGroup(IntPtr context, UInt32 deviceId, out IntPtr accessGroupObjs, out UInt32 numAccessGroup)
        {
            return WriteArray<BS2AccessGroup>(Call(context, deviceId, "groups"), out accessGroupObjs, out numAccessGroup);
        }

        public static int BS2_SetAccessSchedule(IntPtr context, UInt32 deviceId, IntPtr scheduleObjs, UInt32 numSchedule)
        {
            return (int)Call(context, deviceId, "setschedules", ReadArray<BS2Schedule>(scheduleObjs, numSchedule));
        }

        public static int BS2_SetAccessLevel(IntPtr context, UInt32 deviceId, IntPtr accessLevelObjs, UInt32 numAccessLevel)
        {
            return (int)Call(context, deviceId, "setlevels", ReadArray<BS2AccessLevel>(accessLevelObjs, numAccessLevel));
        }

        public static int BS2_SetAccessGroup(IntPtr context, UInt32 deviceId, IntPtr accessGroupObjs, UInt32 numAccessGroup)
        {
            return (int)Call(context, deviceId, "setgroups", ReadArray<BS2AccessGroup>(accessGroupObjs, numAccessGroup));
        }

        public static int BS2_SetDoor(IntPtr context, UInt32 deviceId, IntPtr doorObjs, UInt32 numDoor)
        {
            return (int)Call(context, deviceId, "setdoors", ReadArray<BS2Door>(doorObjs, numDoor));
        }

        public static int BS2_EnrolUser(IntPtr context, UInt32 deviceId, BS2UserBlob[] userBlobs, UInt32 userCount, byte overwrite)
        {
            List<BS2UserRecord> records = new List<BS2UserRecord>();
            for (int i = 0; i < userCount; i++)
            {
                BS2UserBlob blob = userBlobs[i];
                BS2UserRecord rec = new BS2UserRecord { user = blob.user, setting = blob.setting, name = blob.name, pin = blob.pin, accessGroupId = blob.accessGroupId };
                if (blob.fingerObjs != IntPtr.Zero)
                    rec.fingers = ReadArray<BS2Fingerprint>(blob.fingerObjs, blob.user.numFingers);
                records.Add(rec);
            }
            return (int)Call(context, deviceId, "enrol", records, overwrite != 0);
        }

        public static int BS2_GetUserList(IntPtr context, UInt32 deviceId, out IntPtr outUidObjs, out UInt32 outNumUids, IsAcceptableUserID cbIsAcceptableUserID)
        {
            outUidObjs = IntPtr.Zero;
            outNumUids = 0;
            JToken result = Call(context, deviceId, "userids");
            if (result.Type != JTokenType.Array) return (int)result;
            List<string> ids = result.ToObject<List<string>>().Where(id => cbIsAcceptableUserID == null || cbIsAcceptableUserID(id) != 0).ToList();
            outUidObjs = Marshal.AllocHGlobal(Math.Max(1, 32 * ids.Count));
            for (int i = 0; i < ids.Count; i++)
            {
                byte[] buffer = new byte[32];
                byte[] id = Encoding.UTF8.GetBytes(ids[i]);
                Array.Copy(id, buffer, Math.Min(32, id.Length));
                Marshal.Copy(buffer, 0, IntPtr.Add(outUidObjs, i * 32), 32);
            }
            outNumUids = (UInt32)ids.Count;
            return Success;
        }

        /// <summary>Fills the blobs with the users' data; finger, face and card objects are not read back.</summary>
        public static int BS2_GetUserDatas(IntPtr context, UInt32 deviceId, IntPtr uids, UInt32 uidCount, BS2UserBlob[] userBlobs, UInt32 userMask)
        {
            JToken result = Call(context, deviceId, "users", ReadUserIds(uids, uidCount));
            if (result.Type != JTokenType.Array) return (int)result;
            List<BS2UserRecord> records = result.ToObject<List<BS2UserRecord>>();
            for (int i = 0; i < records.Count; i++)
            {
                BS2UserBlob blob = Utilization.AllocateStructure<BS2UserBlob>();
                blob.user = records[i].user;
                blob.setting = records[i].setting;
                blob.name = records[i].name;
                blob.pin = records[i].pin;
                blob.accessGroupId = records[i].accessGroupId;
                userBlobs[i] = blob;
            }
            return Success;
        }

        public static int BS2_RemoveUser(IntPtr context, UInt32 deviceId, IntPtr uids, UInt32 uidCount)
        {
            return (int)Call(context, deviceId, "remove", ReadUserIds(uids, uidCount));
        }

        public static int BS2_GetLog(IntPtr context, UInt32 deviceId, UInt32 eventId, UInt32 amount, out IntPtr logObjs, out UInt32 numLog)
        {
            return WriteArray<BS2Event>(Call(context, deviceId, "log", eventId, amount), out logObjs, out numLog);
        }
    }
}
