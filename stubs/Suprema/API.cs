// Stand-in for Suprema's BioStar 2 device SDK wrapper (Suprema.API over BS_SDK_V2.dll), with only the
// calls 001 makes. A context keeps the devices it is connected to (a TCP connection to the device's
// address); no real-time log is delivered (nothing starts monitoring). A device that cannot be reached gives an error code.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Suprema
{
    public enum BS2ErrorCode
    {
        BS_SDK_SUCCESS = 1,
        BS_SDK_ERROR_NOT_INITIALIZED = -100,
        BS_SDK_ERROR_INVALID_PARAM = -200,
        BS_SDK_ERROR_CANNOT_CONNECT_SOCKET = -301,
        BS_SDK_ERROR_NOT_CONNECTED = -304,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BS2Event
    {
        public UInt32 id;
        public UInt32 dateTime;
        public UInt32 deviceID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] userID;
        public UInt16 code;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BS2Fingerprint
    {
        public byte index;
        public byte flag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 384)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BS2Card
    {
        public byte isSmartCard;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] cardID;
    }

    public static class API
    {
        public delegate void OnLogReceived(UInt32 deviceId, IntPtr log);

        private class Context
        {
            public bool Initialized;
            public readonly Dictionary<UInt32, TcpClient> Devices = new Dictionary<UInt32, TcpClient>();
        }

        private static Context Get(IntPtr context)
        {
            if (context == IntPtr.Zero) return null;
            return GCHandle.FromIntPtr(context).Target as Context;
        }

        public static IntPtr BS2_AllocateContext()
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(new Context()));
        }

        public static int BS2_Initialize(IntPtr context)
        {
            Context ctx = Get(context);
            if (ctx == null) return (int)BS2ErrorCode.BS_SDK_ERROR_INVALID_PARAM;
            ctx.Initialized = true;
            return (int)BS2ErrorCode.BS_SDK_SUCCESS;
        }

        public static void BS2_ReleaseContext(IntPtr context)
        {
            Context ctx = Get(context);
            if (ctx == null) return;
            foreach (TcpClient client in ctx.Devices.Values) client.Close();
            ctx.Devices.Clear();
            GCHandle.FromIntPtr(context).Free();
        }

        /// <summary>The device id is the device's IPv4 address read as a number.</summary>
        public static int BS2_ConnectDeviceViaIP(IntPtr context, string deviceAddress, UInt16 devicePort, out UInt32 deviceId)
        {
            deviceId = 0;
            Context ctx = Get(context);
            if (ctx == null || !ctx.Initialized) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_INITIALIZED;
            System.Net.IPAddress address;
            if (!System.Net.IPAddress.TryParse(deviceAddress, out address)) return (int)BS2ErrorCode.BS_SDK_ERROR_INVALID_PARAM;
            TcpClient client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(address, devicePort).Wait(3000)) { client.Close(); return (int)BS2ErrorCode.BS_SDK_ERROR_CANNOT_CONNECT_SOCKET; }
            }
            catch (Exception)
            {
                client.Close();
                return (int)BS2ErrorCode.BS_SDK_ERROR_CANNOT_CONNECT_SOCKET;
            }
            deviceId = BitConverter.ToUInt32(address.GetAddressBytes(), 0);
            ctx.Devices[deviceId] = client;
            return (int)BS2ErrorCode.BS_SDK_SUCCESS;
        }

        public static int BS2_StopMonitoringLog(IntPtr context, UInt32 deviceId)
        {
            Context ctx = Get(context);
            if (ctx == null || !ctx.Devices.ContainsKey(deviceId)) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_CONNECTED;
            return (int)BS2ErrorCode.BS_SDK_SUCCESS;
        }

        public static int BS2_DisconnectDevice(IntPtr context, UInt32 deviceId)
        {
            Context ctx = Get(context);
            TcpClient client;
            if (ctx == null || !ctx.Devices.TryGetValue(deviceId, out client)) return (int)BS2ErrorCode.BS_SDK_ERROR_NOT_CONNECTED;
            client.Close();
            ctx.Devices.Remove(deviceId);
            return (int)BS2ErrorCode.BS_SDK_SUCCESS;
        }
    }
}
