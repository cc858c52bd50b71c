// Stand-in for the Suprema BioStar 2 SDK's C# wrapper: the result and event codes and the device
// structures that BSSDK.cs builds and reads, laid out for Marshal (fixed-size arrays by value).
using System;
using System.Runtime.InteropServices;

namespace Access
{
    /// <summary>
    /// Only a handful of the SDK's result codes are defined here. Any other code from the real
    /// library has no name in this stub.
    /// </summary>
    public enum BS2ErrorCode
    {
        BS_SDK_SUCCESS = 1,
        BS_SDK_ERROR_NOT_INITIALIZED = -1,
        BS_SDK_ERROR_CANNOT_CONNECT = -2,
        BS_SDK_ERROR_NOT_CONNECTED = -3,
        BS_SDK_ERROR_NOT_FOUND = -4,
        BS_SDK_ERROR_DUPLICATE = -5,
        BS_SDK_ERROR_INVALID_PARAM = -6
    }

    public enum BS2EventCodeEnum : ushort
    {
        IDENTIFY_SUCCESS = 1,
        IDENTIFY_SUCCESS_FINGER = 2,
        IDENTIFY_SUCCESS_FINGER_PIN = 3,
        IDENTIFY_FAIL = 4,
        ACCESS_DENIED_ACCESS_GROUP = 5,
        ACCESS_DENIED_EXPIRED = 6
    }

    public enum BS2DoorAlarmFlagEnum : byte { NONE = 0 }

    public enum BS2UserFlagEnum : byte { NONE = 0 }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2TimePeriod
    {
        public UInt16 startTime;
        public UInt16 endTime;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2DaySchedule
    {
        public byte numPeriods;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public BS2TimePeriod[] periods;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2WeeklySchedule
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public BS2DaySchedule[] schedule;
    }

    /// <summary>
    /// In the SDK the daily and weekly forms overlap in one union. This stub holds only the weekly
    /// form, whatever isDaily says.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BS2ScheduleUnion
    {
        public BS2WeeklySchedule weekly;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2Schedule
    {
        public UInt32 id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144)]
        public byte[] name;
        public byte isDaily;
        public byte numHolidaySchedules;
        public BS2ScheduleUnion scheduleUnion;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2DoorSchedule
    {
        public UInt32 doorID;
        public UInt32 scheduleID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2AccessLevel
    {
        public UInt32 id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144)]
        public byte[] name;
        public byte numDoorSchedules;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public BS2DoorSchedule[] doorSchedules;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2AccessGroup
    {
        public UInt32 id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144)]
        public byte[] name;
        public byte numAccessLevels;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public UInt32[] accessLevels;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2Action
    {
        public byte type;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2Door
    {
        public UInt32 doorID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144)]
        public byte[] name;
        public UInt32 entryDeviceID;
        public UInt32 exitDeviceID;
        public UInt32 autoLockTimeout;
        public UInt32 heldOpenTimeout;
        public byte instantLock;
        public byte lockFlags;
        public byte unlockFlags;
        public byte alarmFlags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public BS2Action[] forcedOpenAlarm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public BS2Action[] heldOpenAlarm;
        public UInt32 dualAuthDevice;
        public UInt32 dualAuthScheduleID;
        public byte dualAuthTimeout;
        public byte dualAuthApprovalType;
        public byte numDualAuthApprovalGroups;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2User
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] userID;
        public byte formatVersion;
        public byte flag;
        public UInt16 version;
        public byte numCards;
        public byte numFingers;
        public byte numFaces;
        public UInt32 fingerChecksum;
        public UInt32 faceChecksum;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2UserSetting
    {
        public UInt32 startTime;
        public UInt32 endTime;
        public byte fingerAuthMode;
        public byte cardAuthMode;
        public byte idAuthMode;
        public byte securityLevel;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2UserPhoto
    {
        public UInt32 size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16384)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2UserBlob
    {
        public BS2User user;
        public BS2UserSetting setting;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192)]
        public byte[] name;
        public BS2UserPhoto photo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] pin;
        public IntPtr cardObjs;
        public IntPtr fingerObjs;
        public IntPtr faceObjs;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public UInt32[] accessGroupId;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2Fingerprint
    {
        public byte index;
        public byte flag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 768)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2Card
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BS2Event
    {
        public UInt32 id;
        public UInt32 dateTime;
        public UInt32 deviceID;
        public UInt16 code;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] userID;
    }
}
