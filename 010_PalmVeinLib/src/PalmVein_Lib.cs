/*
 * Drives a palm vein sensor through the shared wrapperLib object and shows progress on the shared
 * Msg label and pic picture box. PalmClass sets up the sensor, turns the sensor's GUI callbacks
 * into label text and silhouette images, drives LEDs and sounds, and owns the static cancelFlg
 * that enrollment and identification poll around each blocking wrapper call. PvsEnroll,
 * PvsIdentify and PvsCancel each start their own thread from the constructor. Enrollment captures
 * a template, checks it with up to three verifications and hands the stream to GetMemoryStream
 * subscribers. Identification matches against caller-supplied template and ID lists in 1:N, 1:1 or
 * 1:G mode and raises IsMatch. Both workers report their outcome through the End methods of a
 * private PalmClass.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Runtime.CompilerServices;

using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using static PalmVein_Lib.PvsLangFileAccessor;
using static PalmVein_Lib.mdlGlobal;
using PvsApiIfCtrl;

namespace PalmVein_Lib
{
    /// <summary>
    /// Negative results the wrapper calls can return, together with the unsigned error codes that
    /// EndEnroll receives, or EndIdentify receives as text, when enrollment or identification
    /// fails.
    /// </summary>
    internal static class PvsRetCode
    {
        public const int FILE_IO = -1;
        public const int DATA_MISMATCH = -2;
        public const int FUNCTION_FAILED = -3;
        /// <summary>
        /// Each ERR_ value pairs with one negative code above: DATA_MISMATCH is reported as
        /// ERR_DATA_MISMATCH and FILE_IO as ERR_FILE_IO. FUNCTION_FAILED has no pair because
        /// callers fetch error info from the wrapper instead.
        /// </summary>
        public const uint ERR_DATA_MISMATCH = 16384u;
        public const uint ERR_FILE_IO = 16385u;
    }

    public class PalmClass
    {
        #region Sound
        /// <summary>
        /// winmm PlaySound, with the file name marshalled as a by-ref string; it returns nonzero
        /// when the sound was played, which PlayWav turns into its bool result.
        /// </summary>
        [DllImport("winmm.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int PlaySound([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszSoundName, int hModule, int dwFlags);
        const int SND_FILENAME = 0x20000; // name is a file name
        #endregion
        /// <summary>
        /// Bit flags tested separately against the state passed to BioApiGuiCallback, so one
        /// callback can carry both an image and a message.
        /// </summary>
        private const uint PVS_GUI_STATE_IMG = 1u;
        private const uint PVS_GUI_STATE_MSG = 2u;
        /// <summary>
        /// Profile item and value pairs sent by InitWrapper, first the sensor type and then the
        /// common duplication type.
        /// </summary>
        private const uint PROFILE_ITEM_SENSOR = 11u;
        private const uint SENSOR_TYPE_NORMAL = 0u;
        private const uint PROFILE_ITEM_COMMON = 17u;
        private const uint DEVICE_DUPLICATION_TYPE_SIMPLE = 1u;
        /// <summary>
        /// Backing delegate for ShowGuidance; InitWrapper raises it with a plain English string
        /// naming the wrapper setup step that failed.
        /// </summary>
        private ShowGuidanceEventHandler ShowGuidanceEvent;
        public delegate void ShowGuidanceEventHandler(string langKey);
        private ReturnMemStreamEventHandler ReturnMemStreamEvent;
        public delegate void ReturnMemStreamEventHandler(MemoryStream MemStr);
        private const int PVS_LOGO_FILE_READ_OK = 0;
        private const int PVS_ERROR_LOGO_FILE_OPEN = -11;
        private const int PVS_ERROR_LOGO_FILE_READ = -12;
        private const string PVS_LOGO_FILE_NAME = "Logo.bmp";
        public MemoryStream logoImage;
        private bool gblcamera;
        private string PanelStatus;
        /// <summary>
        /// Milliseconds that AccessEnable holds a granted LED state. It is read from WaitTime.INI
        /// at construction and set to 0 when the read or conversion fails, which makes that wait
        /// return at once.
        /// </summary>
        public int AccessTime;
        private static ArrayList __ENCList = new ArrayList();
        /// <summary>
        /// Static, so it is shared by every PalmClass, PvsEnroll and PvsIdentify instance; the
        /// worker code checks it before and after blocking wrapper calls and stops with
        /// PVS_APIIF_CANCEL once it is true. In this code it is reset to false only when a 1:1
        /// identification starts.
        /// </summary>
        public static bool cancelFlg = false;

        #region Events
        //---<  ShowGuidance  >---
        public event ShowGuidanceEventHandler ShowGuidance
        {
            // Synchronized locks on the instance, so concurrent subscribers cannot lose each
            // other's handlers while the combined delegate is rebuilt.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ShowGuidanceEvent = (ShowGuidanceEventHandler)Delegate.Combine(ShowGuidanceEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ShowGuidanceEvent = (ShowGuidanceEventHandler)Delegate.Remove(ShowGuidanceEvent, value);
            }
        }
        //---< ReturnMemStream  >---
        public event ReturnMemStreamEventHandler ReturnMemStream
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ReturnMemStreamEvent = (ReturnMemStreamEventHandler)Delegate.Combine(ReturnMemStreamEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ReturnMemStreamEvent = (ReturnMemStreamEventHandler)Delegate.Remove(ReturnMemStreamEvent, value);
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Runs OutLED(4, true) before anything that can throw, so that call happens even if the
        /// later steps fail. Every new PvsEnroll and PvsIdentify creates a PalmClass and so repeats
        /// this LED call and the INI read.
        /// </summary>
        public PalmClass()
        {
            __ENCList.Add(new WeakReference(this));
            logoImage = new MemoryStream();
            OutLED(4, true);
            try
            {
                // The inner catch swallows a failure of FBWFStatusUpdateEnable so the WaitTime
                // read below still runs; any failure reading or converting that value falls to the
                // outer catch and sets AccessTime to 0.
                try
                {
                    FBWFStatusUpdateEnable();
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Information.Err().Clear();
                    ProjectData.ClearProjectError();
                }
                // Reads WaitTime from the Values section of WaitTime.INI in the startup folder;
                // the reader takes its arguments by ref, hence the locals.
                string iniPath = Application.StartupPath + @"\WaitTime.INI";
                string section = "Values";
                string key = "WaitTime";
                AccessTime = Conversions.ToInteger(INIread.ReadIniValue(ref iniPath, ref section, ref key));
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AccessTime = 0;
                ProjectData.ClearProjectError();
            }
        }
        #endregion

        /// <summary>
        /// Writes the IsSet flag and the three addresses to separate INI files on drive D, each
        /// under section Values, then calls FBWFStatusUpdateDisable. The result is always 0,
        /// whatever the writes do.
        /// </summary>
        public int ChangeIPAddress(
            string IPAddress,
            string SubnetMask,
            string Gateway,
            string DNS = "0.0.0.0")
        {
            string iniPath = @"D:\SetIP.INI";
            string section = "Values";
            string key = "IsSet";
            string value = "1";
            INIwrite.WriteIniValue(ref iniPath, ref section, ref key, ref value);
            iniPath = @"D:\IPAdd.INI";
            section = "Values";
            key = "IPAdd";
            INIwrite.WriteIniValue(ref iniPath, ref section, ref key, ref IPAddress);
            iniPath = @"D:\SubNetMask.INI";
            section = "Values";
            key = "SubMask";
            INIwrite.WriteIniValue(ref iniPath, ref section, ref key, ref SubnetMask);
            iniPath = @"D:\GateWay.INI";
            section = "Values";
            key = "GateWay";
            INIwrite.WriteIniValue(ref iniPath, ref section, ref key, ref Gateway);
            FBWFStatusUpdateDisable();
            return 0;
        }

        /// <summary>
        /// Returns true only when PlaySound reports success. An exception during the call is
        /// swallowed and leaves ret at 0, so the result is then false.
        /// </summary>
        public bool PlayWav(string fileFullPath)
        {
            int ret = 0;
            try
            {
                ret = PlaySound(ref fileFullPath, 0, SND_FILENAME);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            return ret != 0;
        }

        /// <summary>
        /// Exposes the shared wrapperLib instance that every class here drives.
        /// </summary>
        public PvsApiIfCtrl.PvsApiIf Wrapper
        {
            get
            {
                return wrapperLib;
            }
        }

        /// <summary>
        /// Loads the language file and then runs InitWrapper, returning its result. Unlike
        /// InitStandaloneApp, this does not catch an exception from the language file read.
        /// </summary>
        public bool Init()
        {
            PvsLangFileAccessor.Read();
            bool ret = InitWrapper();
            if (!ret)
                return false;

            return ret;
        }

        public void Uninit()
        {
            wrapperLib.Terminate();
        }

        /// <summary>
        /// Loads the language file with any error swallowed, and always returns false.
        /// </summary>
        private bool InitStandaloneApp()
        {
            try
            {
                PvsLangFileAccessor.Read();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            return false;
        }

        /// <summary>
        /// Initializes the wrapper with BioApiGuiCallback as its GUI callback, then sets the sensor
        /// profile and the common profile in that order. A step stops initialization only when it
        /// returns FUNCTION_FAILED (-3), and ShowGuidance subscribers then get a short message
        /// naming it; any other result lets the next step run.
        /// </summary>
        private bool InitWrapper()
        {
            int result = wrapperLib.Initialize("YOUR_PVS_LICENSE_KEY", BioApiGuiCallback);

            if (PvsRetCode.FUNCTION_FAILED == result)
            {
                // Copying the delegate to a local before the null check keeps a concurrent
                // unsubscribe from leaving null between the check and the call.
                var delegateEvent = ShowGuidanceEvent;
                if (!(delegateEvent == null))
                    delegateEvent.Invoke("Palm Sensor API Error (Initialize)");
                return false;
            }

            result = wrapperLib.SetProfile(PROFILE_ITEM_SENSOR, SENSOR_TYPE_NORMAL, 0u, 0u);
            if (PvsRetCode.FUNCTION_FAILED == result)
            {
                var delegateEvent = ShowGuidanceEvent;
                if (!(delegateEvent == null))
                    delegateEvent.Invoke("Palm Sensor API Error (Set Profile)");
                return false;
            }

            result = wrapperLib.SetProfile(PROFILE_ITEM_COMMON, DEVICE_DUPLICATION_TYPE_SIMPLE, 0u, 0u);
            if (PvsRetCode.FUNCTION_FAILED == result)
            {
                var delegateEvent = ShowGuidanceEvent;
                if (!(delegateEvent == null))
                    delegateEvent.Invoke("Palm Sensor API Error (Set Profile)");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called by the wrapper with GUI state. With the image bit set and a silhouette supplied,
        /// its data is copied into a new MemoryStream and drawn on pic. With the message bit set,
        /// the message becomes a language key, its localized text goes to the label, and wait(100)
        /// pumps the UI queue for 100 ms. Always returns 0.
        /// </summary>
        private int BioApiGuiCallback(uint state, PvsApiIfCtrl.PvsApiIfGuiMessage message, PvsApiIfCtrl.PvsSilhouetteInfo buff)
        {
            MemoryStream imageMemStr;
            if ((state & PVS_GUI_STATE_IMG) == PVS_GUI_STATE_IMG)
            {
                if (buff != null)
                {
                    imageMemStr = new MemoryStream();
                    buff.Data.WriteTo(imageMemStr);

                    ImageShow(imageMemStr);
                }
            }

            if ((state & PVS_GUI_STATE_MSG) == PVS_GUI_STATE_MSG)
            {
                string langKey = "";
                // Subtracting 1 as unsigned maps message values 1 through 7 onto cases 0 through
                // 6; for example 3 becomes case 2, BringClose. A value of 0 wraps to uint.MaxValue
                // and values above 7 match no case, so langKey stays empty.
                switch ((uint)message - 1U)
                {
                    case 0U:
                        langKey = "DontMove";
                        break;
                    case 1U:
                        langKey = "HoldUpCorrect";
                        break;
                    case 2U:
                        langKey = "BringClose";
                        break;
                    case 3U:
                        langKey = "KeepAway";
                        break;
                    case 4U:
                        langKey = "TakePicture";
                        break;
                    case 5U:
                        langKey = "Authenticating";
                        break;
                    case 6U:
                        langKey = "MoveAway";
                        break;
                }

                EventCall(GetMessage(langKey));
                wait(100);
            }

            return 0;
        }

        /// <summary>
        /// Shows the localized Enroll text and then blocks the calling thread for one second, or
        /// shows EnrollCancel. Any other result leaves the label unchanged.
        /// </summary>
        public void EndEnroll(int result)
        {

            if (PvsApiIfTypes.PVS_APIIF_OK == result)
            {
                Msg.Text = GetMessage("Enroll");
                Thread.Sleep(1000);
            }

            if (PvsApiIfTypes.PVS_APIIF_CANCEL == result)
                Msg.Text = GetMessage("EnrollCancel");
        }

        /// <summary>
        /// Shows a fixed English message; the error details passed in are not displayed by this
        /// overload or the error-code one below.
        /// </summary>
        public void EndEnroll(PvsApiIfCtrl.PvsErrorInfo errorInfo)
        {
            Msg.Text = "Enrollment not completed successfully (Errorinfo)";
        }

        public void EndEnroll(uint compType, uint errorCode)
        {
            Msg.Text = "Enrollment not completed successfully (errorcode)";
        }

        /// <summary>
        /// Maps the verification result to a localized message. Any result other than OK, NG or
        /// cancel shows the SelectFunction text.
        /// </summary>
        public void EndVerify(int result)
        {
            if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK == result)
                Msg.Text = GetMessage("VerifyOk");

            else if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG == result)
                Msg.Text = GetMessage("VerifyNg");

            else if (PvsApiIfTypes.PVS_APIIF_CANCEL == result)
                Msg.Text = GetMessage("VerifyCancel");

            else
                Msg.Text = GetMessage("SelectFunction");
        }

        public void EndVerify(PvsApiIfCtrl.PvsErrorInfo errInfo)
        {
            Msg.Text = "Verification not completed successfully (ErrorInfo)";
        }

        public void EndVerify(uint compType, uint errorCode)
        {
            Msg.Text = "Verification not completed successfully (Error Code)";
        }

        /// <summary>
        /// On a match, plays beep.wav, calls OutLED(2, false), pumps the UI for about 500 ms and
        /// restores OutLED(4, true). A failed match does the same with beep_1.wav and OutLED(3,
        /// false). Only cancellation changes the label, and id is not used here.
        /// </summary>
        public void EndIdentify(int result, string id)
        {
            if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK == result)
            {
                PlayWav("beep.wav");
                OutLED(2, false);
                wait(500);
                OutLED(4, true);
            }

            if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG == result)
            {
                PlayWav("beep_1.wav");
                OutLED(3, false);
                wait(500);
                OutLED(4, true);
            }

            if (PvsApiIfTypes.PVS_APIIF_CANCEL == result)
                Msg.Text = GetMessage("IdentifyCancel");
        }

        /// <summary>
        /// Shows a fixed English prefix followed by the numeric ErrorCode from the wrapper's error
        /// info.
        /// </summary>
        public void EndIdentify(PvsApiIfCtrl.PvsErrorInfo errorInfo)
        {
            Msg.Text = "Identification not completed successfully " + Conversions.ToString(errorInfo.ErrorCode);
        }

        /// <summary>
        /// Sets the label text exactly as given. The enroll worker passes key names such as
        /// BeforeTestHand straight through, while the callback passes text already looked up with
        /// GetMessage.
        /// </summary>
        public void EventCall(string MsgStr)
        {
            Msg.Text = MsgStr;
        }

        /// <summary>
        /// Waits interval milliseconds while pumping the Windows message queue, so a UI thread
        /// keeps painting and handling input. A zero or negative interval returns immediately.
        /// </summary>
        public void wait(int interval)
        {
            var sw = new Stopwatch();
            sw.Start();
            while (sw.ElapsedMilliseconds < interval)
            {
                Application.DoEvents();
                Application.DoEvents();
                Application.DoEvents();
                Application.DoEvents();
                Application.DoEvents();
            }
            sw.Stop();
        }

        private delegate bool FocusDelegate();

        /// <summary>
        /// Decodes the stream into an image and stretches it as the picture box background.
        /// Image.FromStream needs its stream to stay open for the life of the image, and this
        /// method does not close it.
        /// </summary>
        private void ImageShow(MemoryStream MemStr)
        {
            pic.BackgroundImage = Image.FromStream(MemStr);
            pic.BackgroundImageLayout = ImageLayout.Stretch;
            pic.Refresh();
        }

        /// <summary>
        /// Access values 2 to 4 call OutLED with that value and wait AccessTime ms; anything else,
        /// such as 0 or 5, calls OutLED(4, false) and waits a fixed 3000 ms. Both paths end with
        /// OutLED(4, true), and the result is always false. Example: Access 3 with AccessTime 1500
        /// gives OutLED(3, false), a pumped 1.5 s wait, then OutLED(4, true).
        /// </summary>
        public bool AccessEnable(int Access = 4)
        {
            if (Access >= 2 & Access <= 4)
            {
                OutLED(Access, false);
                wait(AccessTime);
                OutLED(4, true);
            }
            else
            {
                OutLED(4, false);
                wait(3000);
                OutLED(4, true);
            }

            return false;
        }
    }

    /// <summary>
    /// Calls wrapperLib.Cancel on a new foreground thread, so the constructor returns while the
    /// cancel request runs. It does not set cancelFlg.
    /// </summary>
    public class PvsCancel
    {
        public PvsCancel()
        {
            var th = new Thread(new ThreadStart(CancelStart));
            th.Start();
        }

        private void CancelStart()
        {
            wrapperLib.Cancel();
        }
    }

    /// <summary>
    /// Enrolls one palm on a background STA thread started by the constructor. Progress and results
    /// go through a private PalmClass, and the captured template reaches the caller only through
    /// GetMemoryStream.
    /// </summary>
    public class PvsEnroll
    {
        /// <summary>
        /// Pause in milliseconds after each prompt shown during enrollment and verification.
        /// </summary>
        private const uint THREAD_SLEEP_TIME = 2000u;
        private GetMemoryStreamEventHandler GetMemoryStreamEvent;

        public event GetMemoryStreamEventHandler GetMemoryStream
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                GetMemoryStreamEvent = (GetMemoryStreamEventHandler)Delegate.Combine(GetMemoryStreamEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                GetMemoryStreamEvent = (GetMemoryStreamEventHandler)Delegate.Remove(GetMemoryStreamEvent, value);
            }
        }

        private static ArrayList __ENCList = new ArrayList();
        private PalmClass PalmObj;
        private string Enrl_emp_id;
        private string LeftRight;

        public delegate void GetMemoryStreamEventHandler(MemoryStream MemStream);
        /// <summary>
        /// Assigns the given controls to the shared Msg and pic used by PalmClass's display
        /// methods, so the most recently constructed enroll or identify object decides where all
        /// output goes. The thread is a background thread and does not keep the process alive.
        /// </summary>
        public PvsEnroll(string id, string lr, ref Label MsgCtrl, PictureBox PicCtrl)
        {
            __ENCList.Add(new WeakReference(this));
            PalmObj = new PalmClass();
            Msg = MsgCtrl;
            pic = PicCtrl;
            Enrl_emp_id = id;
            LeftRight = lr;
            var th = new Thread(new ThreadStart(EnrollStart));
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// Checks cancelFlg both before and after the blocking Enroll call, so a cancel raised
        /// during capture overrides whatever Enroll returned.
        /// </summary>
        private int EnrollProc(ref MemoryStream stream)
        {
            if (PalmClass.cancelFlg)
                return PvsApiIfTypes.PVS_APIIF_CANCEL;

            int ret = wrapperLib.Enroll(ref stream);
            if (PalmClass.cancelFlg)
                return PvsApiIfTypes.PVS_APIIF_CANCEL;

            return ret;
        }

        /// <summary>
        /// Each pass enrolls, pauses, verifies the new template and hands it to GetMemoryStream
        /// subscribers. A failed verification closes the stream and starts again with a fresh
        /// enrollment. Cancellation, data mismatch, file error or function failure reports through
        /// the matching EndEnroll overload and ends the thread. The loop exits only when
        /// VeinDataWriteProc returns PVS_APIIF_OK; any other result from it except cancel starts
        /// another pass.
        /// </summary>
        public void EnrollStart()
        {
            while (true)
            {
                int ret;

                var stream = new MemoryStream();
                ret = EnrollProc(ref stream);
                if (PvsApiIfTypes.PVS_APIIF_CANCEL == ret)
                {
                    PalmObj.EndEnroll(ret);
                    stream.Close();
                    return;
                }

                if (PvsRetCode.DATA_MISMATCH == ret)
                {
                    PalmObj.EndEnroll(PvsMessage.PVS_COMP_TYPE_WRAPPER, PvsRetCode.ERR_DATA_MISMATCH);
                    stream.Close();
                    return;
                }

                if (PvsRetCode.FUNCTION_FAILED == ret)
                {
                    PalmObj.EndEnroll(wrapperLib.GetErrorInfo());
                    stream.Close();
                    return;
                }

                // Catches a cancel raised after Enroll returned, before the prompt and the
                // verification begin.
                if (PalmClass.cancelFlg)
                {
                    PalmObj.EndEnroll(PvsApiIfTypes.PVS_APIIF_CANCEL);
                    stream.Close();
                    return;
                }

                PalmObj.EventCall("BeforeTestHand");
                Thread.Sleep((int)THREAD_SLEEP_TIME);
                if (PalmClass.cancelFlg)
                {
                    PalmObj.EndEnroll(PvsApiIfTypes.PVS_APIIF_CANCEL);
                    stream.Close();
                    return;
                }

                // Results not checked below, AUTHENTICATION_OK among them, fall through to the
                // write step.
                ret = VerifyProc(ref stream);
                if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG == ret)
                {
                    stream.Close();
                    continue;
                }

                if (PvsApiIfTypes.PVS_APIIF_CANCEL == ret)
                {
                    PalmObj.EndEnroll(ret);
                    stream.Close();
                    return;
                }

                if (PvsRetCode.DATA_MISMATCH == ret)
                {
                    PalmObj.EndEnroll(PvsMessage.PVS_COMP_TYPE_WRAPPER, PvsRetCode.ERR_DATA_MISMATCH);
                    stream.Close();
                    return;
                }

                if (PvsRetCode.FILE_IO == ret)
                {
                    PalmObj.EndEnroll(PvsMessage.PVS_COMP_TYPE_WRAPPER, PvsRetCode.ERR_FILE_IO);
                    stream.Close();
                    return;
                }

                if (PvsRetCode.FUNCTION_FAILED == ret)
                {
                    PalmObj.EndEnroll(wrapperLib.GetErrorInfo());
                    stream.Close();
                    return;
                }

                if (PalmClass.cancelFlg)
                {
                    PalmObj.EndEnroll(PvsApiIfTypes.PVS_APIIF_CANCEL);
                    stream.Close();
                    return;
                }

                ret = VeinDataWriteProc(ref stream);
                if (PvsApiIfTypes.PVS_APIIF_CANCEL == ret)
                {
                    PalmObj.EndEnroll(ret);
                    stream.Close();
                    return;
                }

                if (PvsApiIfTypes.PVS_APIIF_OK == ret)
                    break;
            }

            PalmObj.EndEnroll(PvsApiIfTypes.PVS_APIIF_OK);
        }

        /// <summary>
        /// Prompts TestHand, waits, then verifies the captured template at the normal matching
        /// level up to three times. Only AUTHENTICATION_NG is retried: attempts 1 and 2 show
        /// RetryTestHand and try again, and attempt 3 shows AgainHand and returns NG. Any other
        /// result returns at once, and a cancel seen before or after a Verify call returns
        /// PVS_APIIF_CANCEL.
        /// </summary>
        private int VerifyProc(ref MemoryStream stream)
        {
            PalmObj.EventCall("TestHand");
            Thread.Sleep((int)THREAD_SLEEP_TIME);
            int ret = default, tmpRet, score = 0;
            int num = 1;
            while (true)
            {
                if (PalmClass.cancelFlg)
                {
                    ret = PvsApiIfTypes.PVS_APIIF_CANCEL;
                    break;
                }

                tmpRet = wrapperLib.Verify(PvsApiIfTypes.PVS_APIIF_MATCHING_LEVEL_NORMAL, ref stream, ref score);
                if (PalmClass.cancelFlg)
                {
                    ret = PvsApiIfTypes.PVS_APIIF_CANCEL;
                    break;
                }

                if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG == tmpRet)
                {
                    if (3 == num)
                    {
                        PalmObj.EventCall("AgainHand");
                        Thread.Sleep((int)THREAD_SLEEP_TIME);
                        ret = PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG;
                        break;
                    }

                    PalmObj.EventCall("RetryTestHand");
                    Thread.Sleep((int)THREAD_SLEEP_TIME);
                }
                else
                {
                    ret = tmpRet;
                    break;
                }

                num = checked(num + 1);
                if (num > 3)
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Raises GetMemoryStream synchronously on the enroll thread with the verified template
        /// stream, then returns its default of 0, which EnrollStart compares with PVS_APIIF_OK.
        /// When cancelFlg is set, it skips the event and returns PVS_APIIF_CANCEL.
        /// </summary>
        private int VeinDataWriteProc(ref MemoryStream stream)
        {
            int ret = default;
            if (PalmClass.cancelFlg)
            {
                ret = PvsApiIfTypes.PVS_APIIF_CANCEL;
            }
            else
            {
                GetMemoryStreamEventHandler delegateEvent = GetMemoryStreamEvent;
                if (!(delegateEvent == null))
                    delegateEvent.Invoke(stream);
            }

            return ret;
        }
    }

    /// <summary>
    /// Matches a presented palm against caller-supplied templates on its own STA thread, and
    /// reports the outcome through IsMatch and a private PalmClass.
    /// </summary>
    public class PvsIdentify
    {
        /// <summary>
        /// Holds the group index for 1:G or the employee ID for 1:1, as a string.
        /// </summary>
        private string GrpIndex_OR_EmpID;
        private ArrayList GrpsList;
        /// <summary>
        /// For 1:N and 1:1, a flat list of templates parallel to IDsList. For 1:G, a list whose
        /// entries are themselves template lists, parallel to the entries of IDsList.
        /// </summary>
        private ArrayList TempletesList;
        private ArrayList IDsList;
        private int GblSecurity;
        private string IdentifyMode;
        private PalmClass PalmObj;
        private IsMatchEventHandler IsMatchEvent;
        public delegate void IsMatchEventHandler(bool MatchSuccess, string id);
        private GetShowGuidanceEventHandler GetShowGuidanceEvent;
        public event IsMatchEventHandler IsMatch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IsMatchEvent = (IsMatchEventHandler)Delegate.Combine(IsMatchEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                IsMatchEvent = (IsMatchEventHandler)Delegate.Remove(IsMatchEvent, value);
            }
        }
        public delegate void GetShowGuidanceEventHandler(string ResultMsg);
        public event GetShowGuidanceEventHandler GetShowGuidance
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                GetShowGuidanceEvent = (GetShowGuidanceEventHandler)Delegate.Combine(GetShowGuidanceEvent, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                GetShowGuidanceEvent = (GetShowGuidanceEventHandler)Delegate.Remove(GetShowGuidanceEvent, value);
            }
        }

        private static ArrayList __ENCList = new ArrayList();

        /// <summary>
        /// Keeps references to the caller's ArrayLists (they are not copied), points the shared Msg
        /// at the given label, and starts a foreground STA thread running IdentifyStart.
        /// </summary>
        public PvsIdentify(
            string IdentifyingMode,
            int GblSec,
            string Grp_Index_ID_OR_Emp_ID,
            ArrayList GroupList,
            ArrayList templeteList,
            ArrayList IDs,
            ref Label MsgCtrl)
        {
            __ENCList.Add(new WeakReference(this));
            PalmObj = new PalmClass();
            Msg = MsgCtrl;
            GblSecurity = GblSec;
            IdentifyMode = IdentifyingMode;
            GrpIndex_OR_EmpID = Grp_Index_ID_OR_Emp_ID;
            GrpsList = GroupList;
            TempletesList = templeteList;
            IDsList = IDs;
            var th = new Thread(new ThreadStart(IdentifyStart));
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }

        private void IdentifyStart()
        {
            string id = "";
            int ret = default;

            // Modes are compared as exact, case-sensitive strings. An unknown mode runs no
            // matching, leaves ret at 0 and id empty, and reaches the final branch.
            if (Operators.CompareString(IdentifyMode, "1:N", false) == 0)
            {
                ret = IdentifyProc1N(ref id);
            }
            else if (Operators.CompareString(IdentifyMode, "1:1", false) == 0)
            {
                // Only this mode clears cancelFlg before matching. It seeds id with the employee
                // ID, which stays there unless a match replaces it.
                PalmClass.cancelFlg = false;
                id = GrpIndex_OR_EmpID;
                ret = IdentifyProc11(ref id);
            }
            else if (Operators.CompareString(IdentifyMode, "1:G", false) == 0)
            {
                ret = IdentifyProc1G(ref id);
            }

            IsMatchEventHandler delegateEvent;
            // Each failure code first raises IsMatch with false and the current id, then gets the
            // failure sound and LED from EndIdentify. FUNCTION_FAILED instead shows the wrapper's
            // error code on the label.
            if (PvsRetCode.DATA_MISMATCH == ret)
            {
                delegateEvent = IsMatchEvent;
                if (!(delegateEvent == null))
                    delegateEvent.Invoke(false, id);
                PalmObj.EndIdentify(PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG, Conversions.ToString(PvsRetCode.ERR_DATA_MISMATCH));
            }
            else if (PvsRetCode.FILE_IO == ret)
            {
                delegateEvent = IsMatchEvent;
                if (!(delegateEvent == null))
                    delegateEvent.Invoke(false, id);
                PalmObj.EndIdentify(PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG, Conversions.ToString(PvsRetCode.ERR_FILE_IO));
            }
            else if (PvsRetCode.FUNCTION_FAILED == ret)
            {
                delegateEvent = IsMatchEvent;
                if (!(delegateEvent == null))
                    delegateEvent.Invoke(false, id);
                PalmObj.EndIdentify(wrapperLib.GetErrorInfo());
            }
            else
            {
                // EndIdentify runs before IsMatch, so the sound and its 500 ms LED wait finish
                // before subscribers hear the result. A no-match notifies with a null id; cancel
                // and other results raise no IsMatch.
                PalmObj.EndIdentify(ret, id);
                if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK == ret)
                {
                    delegateEvent = IsMatchEvent;
                    if (!(delegateEvent == null))
                        delegateEvent.Invoke(true, id);
                }
                else if (PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG == ret)
                {
                    delegateEvent = IsMatchEvent;
                    if (!(delegateEvent == null))
                        delegateEvent.Invoke(false, null);
                }
            }
        }

        /// <summary>
        /// Searches the whole TempletesList with a target count of 1 and maps the first returned
        /// position to an ID; for example, position 2 yields IDsList[2]. An OK result with no
        /// positions becomes AUTHENTICATION_NG, a cancel seen after the call becomes
        /// PVS_APIIF_CANCEL, and other results pass through unchanged.
        /// </summary>
        private int IdentifyProc1N(ref string id)
        {
            ArrayList tgtTemplatePoss, tgtScores = new ArrayList();
            uint tgtCnt = 1u;
            tgtTemplatePoss = new ArrayList();

            int ret = wrapperLib.Identify(GblSecurity, ref TempletesList, tgtCnt, ref tgtTemplatePoss, ref tgtScores);
            if (PalmClass.cancelFlg)
                return PvsApiIfTypes.PVS_APIIF_CANCEL;

            if (PvsApiIfTypes.PVS_APIIF_OK == ret)
            {
                if (0 < tgtTemplatePoss.Count)
                {
                    id = Conversions.ToString(IDsList[Conversions.ToInteger(tgtTemplatePoss[0])]);
                    return PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK;
                }
                else
                {
                    return PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG;
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs the same search over the whole TempletesList as the 1:N path. The employee ID in id
        /// is replaced only when a position comes back.
        /// </summary>
        private int IdentifyProc11(ref string id)
        {
            ArrayList tgtTemplatePoss, tgtScores = new ArrayList();
            uint tgtCnt = 1u;
            tgtTemplatePoss = new ArrayList();
            int ret = wrapperLib.Identify(GblSecurity, ref TempletesList, tgtCnt, ref tgtTemplatePoss, ref tgtScores);
            if (PalmClass.cancelFlg)
                return PvsApiIfTypes.PVS_APIIF_CANCEL;

            if (PvsApiIfTypes.PVS_APIIF_OK == ret)
            {
                if (0 < tgtTemplatePoss.Count)
                {
                    id = Conversions.ToString(IDsList[Conversions.ToInteger(tgtTemplatePoss[0])]);
                    return PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK;
                }
                else
                {
                    return PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG;
                }
            }

            return ret;
        }

        /// <summary>
        /// Limits the search to the template list at the group index parsed from GrpIndex_OR_EmpID,
        /// then reads the ID through a late-bound Item call on the matching entry of IDsList. For
        /// example, group "1" and position 0 search TempletesList[1] and return IDsList[1].Item(0).
        /// </summary>
        private int IdentifyProc1G(ref string id)
        {
            ArrayList tgtTemplatePoss, tgtScores = new ArrayList();
            uint tgtCnt = 1u;
            tgtTemplatePoss = new ArrayList();
            int ret;
            // ArrayList.Clone is shallow, so the inner group lists are the caller's own objects.
            // Clearing the clones below empties only the outer copies and leaves the caller's
            // lists intact.
            var TmpTemplete = (ArrayList)TempletesList.Clone();
            ArrayList TmpIDs = (ArrayList)IDsList.Clone();
            // A non-numeric group string makes Conversions.ToInteger throw, and an index outside
            // the list makes the indexer throw; neither is caught on this thread.
            int groupIndex = Conversions.ToInteger(GrpIndex_OR_EmpID);
            ArrayList GroupTempletes = (ArrayList)TmpTemplete[groupIndex];
            ret = wrapperLib.Identify(GblSecurity, ref GroupTempletes, tgtCnt, ref tgtTemplatePoss, ref tgtScores);
            if (PalmClass.cancelFlg)
                return PvsApiIfTypes.PVS_APIIF_CANCEL;
            if (PvsApiIfTypes.PVS_APIIF_OK == ret)
            {
                if (0 < tgtTemplatePoss.Count)
                {
                    object GroupIDs = TmpIDs[Conversions.ToInteger(GrpIndex_OR_EmpID)];
                    id = Conversions.ToString(NewLateBinding.LateGet(GroupIDs, null, "Item", new object[] { Conversions.ToInteger(tgtTemplatePoss[0]) }, null, null, null));
                    TmpIDs.Clear();
                    TmpTemplete.Clear();
                    return PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_OK;
                }
                else
                {
                    return PvsApiIfTypes.PVS_APIIF_AUTHENTICATION_NG;
                }
            }

            return ret;
        }
    }
}
