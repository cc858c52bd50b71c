/*
 * Holds process-wide state and machine-control helpers: shared UI references and flag strings, one
 * palm-vein API wrapper and error-info object, LED output through a hardware port, switching of
 * the File-Based Write Filter, and a Windows restart. Both filter switches read the current status
 * through a native call. If the status differs from the expected string, they run FbwfMgr commands
 * and then call Restart, so a status mismatch ends in a reboot.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PalmVein_Lib.My;
using PvsApiIfCtrl;
using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PalmVein_Lib
{
    [StandardModule]
    internal sealed class mdlGlobal
    {
        // 선언 부분
        public const int PVS_DATA_MANAGER_OK = 0;
        /// <summary>
        /// Native status query for the write filter. Its string result is compared with fixed
        /// strings by the switch methods.
        /// </summary>
        [DllImport("FBWFCMDS.dll", CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "FBWFStatus", SetLastError = true)]
        public static extern string FBWFStatus(object @void);
        /// <summary>
        /// Native port write used by OutLED.
        /// </summary>
        [DllImport("inpout32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "Out32", SetLastError = true)]
        private static extern void Out(short PortAddress, short Value);
        public static Label Msg;
        public static PictureBox pic;
        public static string _FlagSet;
        public static string _FlagIPAdd;
        public static string _FlagMask;
        public static string _FlagGate;

        /// <summary>
        /// Created once when the module is first used and shared by every caller in the process.
        /// </summary>
        public static PvsApiIf wrapperLib = new PvsApiIf();
        public static PvsErrorInfo Errinfo = new PvsErrorInfo();

        public static void OutLED(int i, bool clear = false)
        {
            int value;
            if (!clear)
            {
                // Sets bit i plus bit 4. Example: i = 2 gives 4 + 16 = 20, while i = 4 gives 32,
                // because 2^4 + 16 sets bit 5 only. The checked cast to short throws an
                // OverflowException from i = 15 upward.
                value = checked((int)Math.Round(Math.Pow(2.0, i)) + (int)Math.Round(Math.Pow(2.0, 4.0)));
                Out(888, checked((short)value));
            }
            else
            {
                // Clearing writes 16, which leaves only bit 4 set.
                value = checked((int)Math.Round(Math.Pow(2.0, 4.0)));

                Out(888, checked((short)value));
            }
        }
        public static void FBWFStatusUpdateDisable()
        {
            try
            {
                string res = FBWFStatus(null);
                // Any status other than "110", including an empty one, starts the disable and the
                // reboot.
                if (Operators.CompareString(res, "110", false) != 0)
                {
                    ProcessStartInfo ps = new ProcessStartInfo("FbwfMgr", "/disable");
                    ps.RedirectStandardOutput = true;
                    ps.UseShellExecute = false;
                    ps.CreateNoWindow = true;
                    Process pr = new Process();
                    pr.StartInfo = ps;
                    pr.Start();
                    // ReadToEnd blocks until the tool closes its output, so the restart waits for
                    // the command to finish.
                    string result = pr.StandardOutput.ReadToEnd();

                    Restart();
                }
            }
            catch (Exception exc)
            {
                // The error is recorded and then cleared at once, so failures inside the try
                // block, including a failed tool start, never reach the caller.
                ProjectData.SetProjectError(exc);
                ProjectData.ClearProjectError();
            }
        }
        public static void FBWFStatusUpdateEnable()
        {
            try
            {
                string res = FBWFStatus(null);
                // Any status other than "11" runs all three commands below and then reboots.
                if (Operators.CompareString(res, "11", false) != 0)
                {
                    ProcessStartInfo ps = new ProcessStartInfo("FbwfMgr", "/enable");
                    ps.RedirectStandardOutput = true;
                    ps.UseShellExecute = false;
                    ps.CreateNoWindow = true;
                    Process pr = new Process();
                    pr.StartInfo = ps;
                    pr.Start();
                    string result = pr.StandardOutput.ReadToEnd();

                    // Adds volume C: to the filter after enabling it.
                    ProcessStartInfo ps1 = new ProcessStartInfo("FbwfMgr", "/Addvolume C:");
                    ps1.RedirectStandardOutput = true;
                    ps1.UseShellExecute = false;
                    ps1.CreateNoWindow = true;
                    Process pr1 = new Process();
                    pr1.StartInfo = ps1;
                    pr1.Start();
                    result = pr1.StandardOutput.ReadToEnd();

                    // Removes volume D: from the filter.
                    ProcessStartInfo ps2 = new ProcessStartInfo("FbwfMgr", "/removevolume D: 1");
                    ps2.RedirectStandardOutput = true;
                    ps2.UseShellExecute = false;
                    ps2.CreateNoWindow = true;
                    Process pr2 = new Process();
                    pr2.StartInfo = ps2;
                    pr2.Start();
                    result = pr2.StandardOutput.ReadToEnd();

                    Restart();
                }
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                ProjectData.ClearProjectError();
            }
        }

        public static void Restart()
        {
            ManagementClass mgmtClass = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection mgmtObject = mgmtClass.GetInstances();
            ManagementBaseObject res = null;
            mgmtClass.Get();
            // Privileges must be enabled on the scope before Win32Shutdown can be invoked.
            mgmtClass.Scope.Options.EnablePrivileges = true;

            ManagementBaseObject mboShutdown = mgmtClass.GetMethodParameters("Win32Shutdown");
            // Win32Shutdown flags combine reboot (2) and force (4), so running programs are closed
            // without being asked.
            mboShutdown["Flags"] = 6;
            mboShutdown["Reserved"] = 0;
            // The shutdown is invoked on every operating-system instance that WMI returns.
            foreach (ManagementObject mgmt in mgmtObject)
            {
                res = mgmt.InvokeMethod("Win32Shutdown", mboShutdown, null);
            }
        }
    }
}
