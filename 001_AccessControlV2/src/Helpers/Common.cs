using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.Helpers
{
    /// <summary>
    /// Helpers shared by the kiosk's pages: the two WinMaster windows (staff and member screen),
    /// mirroring a menu choice onto the other screen, and the settings read from the local database.
    /// </summary>
    public static class Common
    {
        /// <summary>The WinMaster that has the focus, or the main (staff) window when none has.</summary>
        public static WinMaster getActiveWindow()
        {
            if (Application.Current == null) return null;
            WinMaster active = Application.Current.Windows.OfType<WinMaster>().FirstOrDefault(w => w.IsActive);
            return active ?? Application.Current.MainWindow as WinMaster;
        }

        /// <summary>The other WinMaster (the mirrored screen), or null when only one is open.</summary>
        public static Window getInactiveWindow()
        {
            WinMaster active = getActiveWindow();
            if (active == null) return null;
            return Application.Current.Windows.OfType<WinMaster>().FirstOrDefault(w => w != active);
        }

        /// <summary>
        /// Repeats a menu choice on the other screen: the element named controlName on the page the
        /// inactive window shows gets a MouseUp raised with RaiseMouseButtonEventArgs (so it does not
        /// repeat it back), and that window's header switches to headerName.
        /// </summary>
        public static void RaiseEvent(string controlName, string headerName)
        {
            WinMaster inactive = getInactiveWindow() as WinMaster;
            if (inactive == null) return;
            Page page = inactive.frmContent.Content as Page;
            if (page == null) return;
            UIElement element = page.FindName(controlName) as UIElement;
            if (element == null) return;
            inactive.HeaderVisible(headerName);
            element.RaiseEvent(new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true) { RoutedEvent = Mouse.MouseUpEvent, Source = element });
        }

        public static OleDbConnection getOleDbConnection()
        {
            return AccessControl_V2_Controller.Common.Common.getOleDbConnection();
        }

        /// <summary>Folder where the fingerprint readers keep captured finger images.</summary>
        public static void CreateFFImages_Directory()
        {
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "FFImages");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Loads the active machine/tenant configuration of the local database into
        /// ApplicationVariables (the wrapper sets the serial port, relay and barcode settings itself).
        /// </summary>
        public static void BindGlobalVariables()
        {
            AccessControl_V2_Wrapper wrapper = new AccessControl_V2_Wrapper();
            var config = wrapper.Ac_AuthMachineTenantConfig_ReadFromClient(0, 0);
            if (config == null) return;
            ApplicationVariables.TenantId = config.TenantId;
            ApplicationVariables.MachineId = config.MachineId;
            ApplicationVariables.MachineKey = config.MachineKey;
            ApplicationVariables.AuthGroupId = config.AuthGroupId;
            AccessControl_V2_Controller.Common.Common.AuthGroupId = config.AuthGroupId;
            ApplicationVariables.TenantName = config.TenantName;
            ApplicationVariables.FriendlyName = config.FriendlyName;
            ApplicationVariables.HostUrl = config.HostUrl;
            ApplicationVariables.TenantImagePath = config.TenantImagePath;
            ApplicationVariables.DBVersion = config.DBVersion;
            ApplicationVariables.Status = config.Status;
            ApplicationVariables.SecurityLevel = config.SecurityLevel;
            ApplicationVariables.ReaderType = config.ReaderType ?? string.Empty;
            ApplicationVariables.VerificationMode = config.VerificationMode;
            ApplicationVariables.CurrentVerificationMode = string.IsNullOrEmpty(config.VerificationMode) ? null : config.VerificationMode.ToLower();
            ApplicationVariables.ScreenOption = config.ScreenOptions ?? string.Empty;
            ApplicationVariables.Appointment_Attendance = config.Appointment_Attendance ?? string.Empty;
            ApplicationVariables.SupportiveProductType = string.IsNullOrEmpty(config.SupportiveProductType) ? new string[0] : config.SupportiveProductType.Split(',');
            ApplicationVariables.DefaultProductType = config.DefaultProductType;
            ApplicationVariables.MultipleMembershipPopup = config.MultipleMembershipPopup;
            ApplicationVariables.FFModelName = config.ModelName;
            ApplicationVariables.AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            // Seconds a check-in result stays on screen.
            ApplicationVariables.WaitScreen = Convert.ToInt32(ConfigurationManager.AppSettings["WaitScreen"]);
        }

        /// <summary>End time of the last completed sync, as the sync status row holds it.</summary>
        public static string GetLastSyncedTime()
        {
            Tuple<bool, string, string, string> info = new AccessControl_V2_Wrapper().Get_SyncProgressData();
            return info == null ? string.Empty : info.Item3;
        }

        /// <summary>Copies the last sync time into both windows' Last_Sync_Date.</summary>
        public static void SetLastSyncedTime()
        {
            string lastSync = GetLastSyncedTime();
            foreach (WinMaster win in Application.Current.Windows.OfType<WinMaster>())
                win.Last_Sync_Date = lastSync;
        }

        /// <summary>
        /// Image quality (0-100) a finger capture must reach: the machine's SecurityLevel, or 50
        /// when it is not a number in that range.
        /// </summary>
        public static int GetFingerSensitivityLevel()
        {
            int level;
            if (int.TryParse(ApplicationVariables.SecurityLevel, out level) && level >= 0 && level <= 100)
                return level;
            return 50;
        }
    }
}
