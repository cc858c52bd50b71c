using System;

namespace AccessControl_V2_Controller.Common
{
    /// <summary>Process-wide settings of the kiosk, shared by 001 and 002.</summary>
    public static class ApplicationVariables
    {
        /// <summary>
        /// These are plain static fields. Until something assigns them, ints read 0, strings and
        /// SupportiveProductType read null, bools read false, and ServerDateTime reads
        /// DateTime.MinValue. Readers must allow for those defaults.
        /// </summary>
        public static int TenantId;
        public static int MachineId;
        public static string MachineKey;
        public static int AuthGroupId;
        public static string TenantName;
        public static string FriendlyName;
        public static string HostUrl;
        public static string TenantImagePath;
        public static string DBVersion;
        public static bool Status;
        public static string SecurityLevel;
        public static string ReaderType;
        public static string VerificationMode;
        public static string CurrentVerificationMode;
        public static string staffVarificationMode;
        public static string staffAttendanceInOutValue;
        public static string ScreenOption;
        public static string Appointment_Attendance;
        public static string[] SupportiveProductType;
        public static int DefaultProductType;
        public static bool MultipleMembershipPopup;
        public static string FFModelName;
        public static int WaitScreen;
        public static string AssemblyVersion;
        public static string ServerConnectedTo;
        public static DateTime ServerDateTime;
        public static bool IsServerTime;
        /// <summary>
        /// This is nullable, so null can stand for "no offline verification time", unlike
        /// ServerDateTime, whose unset value is DateTime.MinValue.
        /// </summary>
        public static DateTime? OfflineVerifiedTime;
        public static int OfflineAdminID;
        public static string VerifiedComments;
        public static int AdminId;
        public static string AdminName;
        public static string PortName;
        public static int BaudRate;
        public static string Parity;
        public static string StopBit;
        public static int DataBit;
        public static string PortAccessThrough;
        public static string RelayDevice;
        public static string BarcodeVerifyFrom;
    }
}
