using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using CommunicationManager;
using Suprema;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Base of the pages that identify a person with the machine's sensor, as apptmt_attend does:
    /// the palm vein sensor (PvsApiIf), the ZK fingerprint engine (AuthGroupId 3, 12, 5 with the
    /// "App+" model) or the BioMini scanner (AuthGroupId 18). The page loads the candidates into
    /// oUser / oUserPalmVein (index-aligned, as the back end's lookups fill them) and calls
    /// StartSensor; a match comes back through OnIdentified with the candidate's row. The member
    /// check-in itself (access decision, relay, result pages) is CheckinMember.
    /// </summary>
    public abstract class IdentifyPage : Page
    {
        private const string APPKEY = "YOUR_PVS_APP_KEY";
        private const int MAX_TEMPLATE_SIZE = 384;

        protected AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();
        /// <summary>
        /// oUser[i] is the row for template oUserPalmVein[i]. Every sensor path returns a position
        /// in oUserPalmVein and reads the row at the same position in oUser, so reordering or
        /// filtering only one list breaks the mapping.
        /// </summary>
        public ArrayList oUser = new ArrayList();
        public ArrayList oUserPalmVein = new ArrayList();

        protected WinMaster winActive { get { return Helpers.Common.getActiveWindow(); } }
        protected Window winInActive { get { return Helpers.Common.getInactiveWindow(); } }

        /// <summary>Where the sensor's prompts and results are shown.</summary>
        protected abstract TextBlock MessageText { get; }
        /// <summary>A candidate row of oUser was matched by the sensor.</summary>
        protected abstract void OnIdentified(string[] record);

        private PvsApiIfCtrl.PvsApiIf pvsApiIf;
        private BackgroundWorker worker;
        private int pvmResult = -1;
        private int? recordNo;
        private AxZKFPEngXControl.AxZKFPEngX zkEngine;
        private int fpcHandle;
        private UFScannerManager scannerManager;
        private Thread fingerThread;

        protected void SetMessage(string resourceKey)
        {
            MessageText.SetResourceReference(TextBlock.TextProperty, resourceKey);
        }

        protected void StartSensor()
        {
            // With no candidates, no device is opened.
            if (oUserPalmVein.Count == 0)
            {
                SetMessage("NoRecordFound");
                return;
            }
            int group = ApplicationVariables.AuthGroupId;
            // The ZK engine is used only for groups 3, 12 and 5 with the "App+" model. Group 18
            // uses BioMini, and everything else falls to the palm sensor.
            if ((group == 3 || group == 12 || group == 5) && ApplicationVariables.FFModelName == "App+")
                StartZkFinger();
            else if (group == 18)
                StartBiomini();
            else
                StartPalm();
        }

        /// <summary>
        /// Each device is released and set to null, so a second call does nothing. Pages call it
        /// both before restarting and on unload.
        /// </summary>
        protected void StopSensor()
        {
            if (pvsApiIf != null)
            {
                pvsApiIf.Cancel();
                pvsApiIf.Terminate();
                pvsApiIf = null;
            }
            if (zkEngine != null)
            {
                // The handler is detached so a late capture no longer reaches this page.
                zkEngine.OnCapture -= new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(zkEngine_OnCapture);
                zkEngine.FreeFPCacheDB(fpcHandle);
                zkEngine = null;
            }
            if (fingerThread != null)
            {
                fingerThread.Abort();
                fingerThread = null;
            }
            if (scannerManager != null)
            {
                scannerManager.Uninit();
                scannerManager = null;
            }
        }

        #region Palm vein
        private void StartPalm()
        {
            pvsApiIf = new PvsApiIfCtrl.PvsApiIf();
            // The licence check of the sensor library happens here; a refused key ends the flow
            // with the initialisation message.
            if (pvsApiIf.Initialize(APPKEY, update) != 0)
            {
                pvsApiIf = null;
                SetMessage("errorUnabletoInitialize");
                return;
            }
            SetMessage("placepalmonsensor");
            worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ArrayList result = new ArrayList();
            // Identify blocks, which is why it runs on the worker. The first entry in result is
            // the matched position in oUserPalmVein.
            pvmResult = pvsApiIf.Identify(Convert.ToInt32(ApplicationVariables.SecurityLevel), ref oUserPalmVein, 1, ref result, ref result);
            recordNo = result.Count > 0 ? (int?)Convert.ToInt32(result[0]) : null;
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Completed runs back on the thread that started the worker, so OnIdentified can
            // navigate. The sensor is released first, which gives one identification per
            // StartSensor.
            StopSensor();
            if (pvmResult == 0 && recordNo != null)
                OnIdentified((string[])oUser[recordNo.Value]);
            else
                SetMessage("UnabletoIdentifyPalm");
        }

        private int update(uint state, PvsApiIfCtrl.PvsApiIfGuiMessage message, PvsApiIfCtrl.PvsSilhouetteInfo silhouetteInfo)
        {
            return 0;
        }
        #endregion

        #region Fingerprint
        private void StartZkFinger()
        {
            zkEngine = new AxZKFPEngXControl.AxZKFPEngX();
            ((System.Windows.Forms.Control)zkEngine).CreateControl();
            if (zkEngine.InitEngine() != 0)
            {
                zkEngine = null;
                SetMessage("errorUnabletoInitializefinger");
                return;
            }
            // Group 12 uses engine version "10", and 3 and 5 use "9". The stored templates have to
            // be of that version to match.
            zkEngine.FPEngineVersion = ApplicationVariables.AuthGroupId == 12 ? "10" : "9";
            zkEngine.OnCapture += new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(zkEngine_OnCapture);
            fpcHandle = zkEngine.CreateFPCacheDB();
            // Cache ids start at 1 in the order of oUserPalmVein.
            for (int i = 0; i < oUserPalmVein.Count; i++)
                zkEngine.AddRegTemplateToFPCacheDB(fpcHandle, i + 1, ((MemoryStream)oUserPalmVein[i]).ToArray());
            SetMessage("placefingeronsensor");
            zkEngine.BeginCapture();
        }

        private void zkEngine_OnCapture(object sender, AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEvent e)
        {
            int score = 0, processed = 0;
            // A failed capture gives -1. An id of 0 or less means no match; a positive id maps
            // back to oUser[id - 1].
            int id = e.actionResult ? zkEngine.IdentificationInFPCacheDB(fpcHandle, e.aTemplate, ref score, ref processed) : -1;
            // Released after the first capture: one attempt per StartSensor.
            StopSensor();
            if (id > 0)
                OnIdentified((string[])oUser[id - 1]);
            else
                SetMessage("UnabeletoIdentifyFinger");
        }

        private void StartBiomini()
        {
            scannerManager = new UFScannerManager(null);
            scannerManager.Init();
            // No BioMini attached means no capture thread.
            if (scannerManager.Scanners.Count == 0)
            {
                SetMessage("errorUnabletoInitializefinger");
                return;
            }
            SetMessage("placefingeronsensor");
            UFScanner scanner = scannerManager.Scanners[0];
            GlobleVariables.Scanner = scanner;
            ArrayList templates = oUserPalmVein;
            fingerThread = new Thread(() =>
            {
                int found = -1;
                UFMatcher matcher = new UFMatcher();
                byte[] probe = new byte[MAX_TEMPLATE_SIZE];
                int size, quality;
                scanner.TemplateSize = MAX_TEMPLATE_SIZE;
                scanner.ClearCaptureImageBuffer();
                // Only a clean capture and template extraction is matched. Otherwise found stays
                // -1 and the no-match message is shown.
                if (scanner.CaptureSingleImage() == UFS_STATUS.UFS_OK && scanner.ExtractEx(MAX_TEMPLATE_SIZE, probe, out size, out quality) == UFS_STATUS.UFS_OK)
                {
                    matcher.IdentifyInit(probe, size);
                    // Each stored record holds two 384-byte templates, Base64 text, as the
                    // appointment page reads them.
                    for (int i = 0; i < templates.Count && found < 0; i++)
                    {
                        try
                        {
                            byte[] stored = Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(((MemoryStream)templates[i]).ToArray()));
                            // Templates are read in 384-byte steps. For example, 768 bytes gives
                            // parts at 0 and 384, 500 bytes gives one part, and a remainder under
                            // 384 is ignored.
                            for (int part = 0; part + MAX_TEMPLATE_SIZE <= stored.Length && found < 0; part += MAX_TEMPLATE_SIZE)
                            {
                                byte[] data = new byte[MAX_TEMPLATE_SIZE];
                                bool match;
                                Array.Copy(stored, part, data, 0, MAX_TEMPLATE_SIZE);
                                if (matcher.IdentifyNext(data, MAX_TEMPLATE_SIZE, out match) == UFM_STATUS.UFM_OK && match)
                                    found = i;
                            }
                        }
                        catch (FormatException)
                        {
                        }
                    }
                }
                // The result goes back through the Dispatcher because controls and navigation
                // belong to the UI thread.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (MethodInvoker)delegate
                {
                    if (found >= 0)
                        OnIdentified((string[])oUser[found]);
                    else
                        SetMessage("UnabeletoIdentifyFinger");
                });
            });
            // A background thread does not keep the process alive after the window closes.
            fingerThread.IsBackground = true;
            fingerThread.Start();
        }
        #endregion

        #region Member check-in
        /// <summary>
        /// Checks a member in (record as Verify_DataExist fills it: [8] tenant, [11] member id,
        /// [13] enrolment key): the back end decides access and writes the visit; the relay opens
        /// when access is granted; the staff screen shows Member_CheckIn_Staff and the member
        /// screen the access message of the mode in use.
        /// </summary>
        protected bool CheckinMember(string[] record, string enrollmentKey)
        {
            List<Ac_AccessVerification> verifications = new List<Ac_AccessVerification>();
            List<Ac_MemberTimeStamp> timestamps = new List<Ac_MemberTimeStamp>();
            bool timestampStatus = false;
            int memberTimestampId = 0;
            string productTypeName = string.Empty;
            // record[8] and record[11] must be whole numbers, or Convert.ToInt32 throws before the
            // check-in. The server time is sent as text in the "dd-MMM-yyyy HH:mm" pattern.
            bool granted = ClientWrapper.Ac_MemberProductinfo_Checkin(ApplicationVariables.MachineId, ApplicationVariables.AuthGroupId, Convert.ToInt32(record[8]), ApplicationVariables.TenantId, Convert.ToInt32(record[11]), ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"), ApplicationVariables.SupportiveProductType, ApplicationVariables.DefaultProductType, ref verifications, ref timestamps, ref timestampStatus, ref memberTimestampId, ref productTypeName, enrollmentKey);
            // The reason shown is the last timestamp's reason, or empty when the back end returned
            // none.
            string reason = timestamps.Count > 0 ? timestamps[timestamps.Count - 1].AccessStatusReason : string.Empty;
            if (granted)
                OpenRelay(record[1], record[3]);

            // The screens are found by their Tag. A missing screen is skipped, so a single-screen
            // machine still checks in.
            WinMaster staffWin = Application.Current.Windows.OfType<WinMaster>().FirstOrDefault(w => Convert.ToString(w.Tag) == "staffmenu");
            WinMaster memberWin = Application.Current.Windows.OfType<WinMaster>().FirstOrDefault(w => Convert.ToString(w.Tag) == "membermenu");
            if (staffWin != null)
                staffWin.frmContent.Navigate(new Member_CheckIn_Staff { IsAccess = granted, falsemessage = reason, valMemberId = Convert.ToInt32(record[11]), valmembertimestampid = memberTimestampId, producttypename = productTypeName });
            if (memberWin != null)
            {
                Page message;
                if (ApplicationVariables.CurrentVerificationMode == "1:g")
                {
                    // isloaded tells the message page whether a staff screen is showing alongside
                    // it.
                    Member_checkin_1_G_MSG page = new Member_checkin_1_G_MSG { isgranted = granted, isloaded = staffWin != null };
                    FillMessage(n => page.txtName.Text = n, page.txtDate, page.txtTime, page.txtCenter, page.txtpersonlizedmessage, record);
                    message = page;
                }
                else
                {
                    Member_checkin_1_N_MSG page = new Member_checkin_1_N_MSG { isgranted = granted, isloaded = staffWin != null };
                    FillMessage(n => page.txtName.Content = n, page.txtDate, page.txtTime, page.txtCenter, page.txtpersonlizedmessage, record);
                    message = page;
                }
                memberWin.frmContent.Navigate(message);
            }
            return granted;
        }

        private void FillMessage(Action<string> setName, TextBlock txtDate, TextBlock txtTime, TextBlock txtCenter, TextBlock txtpersonlizedmessage, string[] record)
        {
            // [3] is the member's name and [5] their personalised message.
            setName(record[3]);
            txtDate.Text = ApplicationVariables.ServerDateTime.ToString("ddd dd MMM yyyy");
            // 12-hour clock, for example "02:30 PM".
            txtTime.Text = ApplicationVariables.ServerDateTime.ToString("hh:mm tt");
            txtCenter.Text = ApplicationVariables.TenantName;
            txtpersonlizedmessage.Text = record[5];
        }

        /// <summary>Opens the door: a DTR pulse on the serial relay, or the Palmetrix relay command.</summary>
        protected void OpenRelay(string id, string name)
        {
            // The match is case-sensitive. A RelayDevice other than "serialport" or "Palmetrix"
            // opens nothing.
            switch (ApplicationVariables.RelayDevice)
            {
                case "serialport":
                    // The pulse runs on its own thread so the UI is not held for the 3 s. Any port
                    // error is swallowed, and the door then stays shut with no message.
                    Thread pulse = new Thread(() =>
                    {
                        try
                        {
                            using (SerialPort port = new SerialPort(ApplicationVariables.PortName, ApplicationVariables.BaudRate, (Parity)Enum.Parse(typeof(Parity), ApplicationVariables.Parity), ApplicationVariables.DataBit, (StopBits)Enum.Parse(typeof(StopBits), ApplicationVariables.StopBit)))
                            {
                                port.Open();
                                port.DtrEnable = true;
                                Thread.Sleep(3000);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                    pulse.IsBackground = true;
                    pulse.Start();
                    break;
                case "Palmetrix":
                    SerialCommunicationMgr relay = new SerialCommunicationMgr();
                    relay.PortName = ApplicationVariables.PortName;
                    // Dashes are removed from the id, so "12-34" is sent as "1234".
                    relay.relayOn(id.Replace("-", ""), name, string.Empty, string.Empty);
                    relay.ClosePort();
                    break;
            }
        }
        #endregion
    }
}
