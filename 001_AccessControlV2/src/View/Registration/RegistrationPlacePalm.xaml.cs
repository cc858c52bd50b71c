using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;
using Suprema;

namespace AccessControl_V2.View.Registration
{
    /// <summary>
    /// Biometric enrolment after the registration confirmation: the member's or staff member's
    /// template is captured with the machine's sensor (palm vein, ZK fingerprint for AuthGroupId 3,
    /// 12, 5 with the "App+" model, BioMini for 18) and stored on the member (Ac_MemberEnrollment)
    /// or user (AC_Users) row marked 'Push', so the next sync uploads it. The copy on the other
    /// screen (isLoaded) only shows the page.
    /// </summary>
    public partial class RegistrationPlacePalm : Page
    {
        private const string APPKEY = "YOUR_PVS_APP_KEY";
        private const int MAX_TEMPLATE_SIZE = 384;

        public bool isLoaded = false;
        private string recordType;
        private string clientId;
        private PvsApiIfCtrl.PvsApiIf pvsApiIf;
        private MemoryStream enrollData;
        private int pvmResult = -1;
        private AxZKFPEngXControl.AxZKFPEngX zkEngine;
        private List<string> MessageList = new List<string>();

        public RegistrationPlacePalm(string regId, string recordType, string clientId, string name)
        {
            InitializeComponent();
            this.recordType = recordType;
            this.clientId = clientId;
            txtRegistrationId.Text = regId;
            txtName.Text = name;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the acting screen opens a sensor. The mirrored copy never starts a capture, so
            // two pages never compete for one device.
            if (isLoaded) return;
            int group = ApplicationVariables.AuthGroupId;
            if ((group == 3 || group == 12 || group == 5) && ApplicationVariables.FFModelName == "App+")
            {
                zkEngine = new AxZKFPEngXControl.AxZKFPEngX();
                ((System.Windows.Forms.Control)zkEngine).CreateControl();
                // A non-zero result means the engine did not start. Enrolment stops with a message
                // and no capture begins.
                if (zkEngine.InitEngine() != 0)
                {
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "errorUnabletoInitializefinger");
                    return;
                }
                // The engine version is set before BeginCapture so the capture uses it: 10 for
                // group 12, 9 for groups 3 and 5.
                zkEngine.FPEngineVersion = group == 12 ? "10" : "9";
                // The handler is attached before capture starts so the first capture is not
                // missed.
                zkEngine.OnCapture += new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(zkEngine_OnCapture);
                txtmsg.SetResourceReference(TextBlock.TextProperty, "placefingeronsensor");
                zkEngine.BeginCapture();
            }
            else if (group == 18)
            {
                UFScannerManager manager = new UFScannerManager(null);
                manager.Init();
                byte[] template = new byte[MAX_TEMPLATE_SIZE];
                int size, quality;
                // With no scanner attached only the message is shown. Uninit below still runs on
                // this branch.
                if (manager.Scanners.Count == 0)
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "errorUnabletoInitializefinger");
                else if (manager.Scanners[0].CaptureSingleImage() == UFS_STATUS.UFS_OK && manager.Scanners[0].ExtractEx(MAX_TEMPLATE_SIZE, template, out size, out quality) == UFS_STATUS.UFS_OK)
                {
                    // Stored as the check-in pages read it: Base64 text of two 384-byte templates.
                    byte[] pair = new byte[2 * MAX_TEMPLATE_SIZE];
                    // The one template fills both 384-byte halves: 768 bytes become 1024 Base64
                    // characters, stored as 1024 UTF-8 bytes.
                    Array.Copy(template, 0, pair, 0, MAX_TEMPLATE_SIZE);
                    Array.Copy(template, 0, pair, MAX_TEMPLATE_SIZE, MAX_TEMPLATE_SIZE);
                    SaveTemplate(System.Text.Encoding.UTF8.GetBytes(Convert.ToBase64String(pair)));
                }
                else
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabeletoIdentifyFinger");
                // Runs after every branch above, whether or not a scanner was found or the capture
                // succeeded.
                manager.Uninit();
            }
            else
            {
                pvsApiIf = new PvsApiIfCtrl.PvsApiIf();
                // The sensor library's licence check happens here; a refused key ends enrolment.
                if (pvsApiIf.Initialize(APPKEY, update) != 0)
                {
                    // Cleared so Page_Unloaded does not Cancel or Terminate a library that never
                    // initialised.
                    pvsApiIf = null;
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "errorUnabletoInitialize");
                    return;
                }
                txtmsg.SetResourceReference(TextBlock.TextProperty, "placepalmonsensor");
                BackgroundWorker worker = new BackgroundWorker();
                // Enroll blocks until the palm is read, so it runs off the UI thread.
                // RunWorkerCompleted returns to the UI thread, where SaveTemplate may touch
                // controls.
                worker.DoWork += (s, args) => { enrollData = new MemoryStream(); pvmResult = pvsApiIf.Enroll(ref enrollData); };
                worker.RunWorkerCompleted += (s, args) =>
                {
                    // pvmResult starts at -1, so if Enroll throws before returning, the failure
                    // message is shown and nothing is saved.
                    if (pvmResult == 0)
                        SaveTemplate(enrollData.ToArray());
                    else
                        txtmsg.SetResourceReference(TextBlock.TextProperty, "enrolmentfailed");
                };
                worker.RunWorkerAsync();
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Null on the fingerprint paths and after a refused initialisation.
            if (pvsApiIf != null)
            {
                pvsApiIf.Cancel();
                pvsApiIf.Terminate();
            }
        }

        private void zkEngine_OnCapture(object sender, AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEvent e)
        {
            // Detached on the first capture, so only one template is ever saved per page.
            zkEngine.OnCapture -= new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(zkEngine_OnCapture);
            if (e.actionResult && e.aTemplate is byte[])
                SaveTemplate((byte[])e.aTemplate);
            else
                txtmsg.SetResourceReference(TextBlock.TextProperty, "enrolmentfailed");
        }

        /// <summary>
        /// The sensor's guidance callbacks are ignored; the only prompt the user sees is txtmsg.
        /// </summary>
        private int update(uint state, PvsApiIfCtrl.PvsApiIfGuiMessage message, PvsApiIfCtrl.PvsSilhouetteInfo silhouetteInfo)
        {
            return 0;
        }

        private void SaveTemplate(byte[] template)
        {
            // Any record type other than "User", in any case, updates the member table.
            bool isUser = string.Equals(recordType, "User", StringComparison.OrdinalIgnoreCase);
            using (OleDbConnection conn = Helpers.Common.getOleDbConnection())
            {
                conn.Open();
                // 'Push' marks the row for the next sync to upload.
                OleDbCommand cmd = new OleDbCommand(isUser ? "UPDATE AC_Users SET Template = ?, Sync_Type = 'Push' WHERE Userid = ?" : "UPDATE Ac_MemberEnrollment SET Template = ?, Sync_Type = 'Push' WHERE MemberId = ?", conn);
                // OleDb parameters are positional: the order they are added must match the order
                // of the "?" marks.
                cmd.Parameters.AddWithValue("@Template", template);
                // clientId must be numeric; Convert.ToInt32 throws on any other text.
                cmd.Parameters.AddWithValue("@Id", Convert.ToInt32(clientId));
                cmd.ExecuteNonQuery();
            }
            txtmsg.SetResourceReference(TextBlock.TextProperty, "enrolmentsuccess");
            MessageList.Clear();
            MessageList.Add("enrolmentsuccess");
            ucSuccessErrorPopUp.SetSuccess(MessageList);
        }
    }
}
