/*
 * Runs a check-in page that identifies a person by keyed ID, palm vein or fingerprint, shows their
 * record and then opens the next page. The mode label decides whether a keypad ID first narrows
 * the candidates through ClientWrapper or the sensor starts at once. Lookups fill oUser with
 * record arrays and oUserPalmVein with templates at the same indexes.
 * palmveinMachineInitialization picks the ZKFPEngX control, a BioMini polling thread or the
 * PvsApiIf worker by AuthGroupId, and each path sets RecordNo and renders that record. A twin page
 * in the other window is kept in step through bindings and forwarded events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.Common;
using System.Threading;
using System.ComponentModel;
using System.Security.Cryptography;
using AccessControl_V2.Helpers;
using AccessControl_V2.Controls;
using System.Diagnostics;
using System.Management;
using System.IO.Ports;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using System.IO;
using System.Windows.Input.StylusPlugIns;
using System.Text.RegularExpressions;
using System.Windows.Ink;
using System.Configuration;
using System.Windows.Interop;
using System.Reflection;
using System.Runtime;
using AccessControl_V2.View.AppointmentAttendance.MemberNStaff;
using System.Runtime.Remoting.Contexts;
using AccessControl_V2.View.AppointmentAttendance;
using Suprema;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for apptmt_attend.xaml
    /// </summary>
    public partial class apptmt_attend : Page
    {
        #region "Properties"
        /// <summary>
        /// Resolved anew through Helpers.Common on every read, so it gives whichever window is
        /// active at that moment. Its Tag is compared with winInactive.Tag to tell whether a second
        /// window hosts a twin page.
        /// </summary>
        public WinMaster winActive { get { return Helpers.Common.getActiveWindow(); } }
        /// <summary>
        /// May be null. Every use here checks for null before casting to WinMaster and reading
        /// frmContent.Content to find a twin apptmt_attend.
        /// </summary>
        public Window winInactive { get { return Helpers.Common.getInactiveWindow(); } }
        #endregion
        #region "Fileds"
        /// <summary>
        /// Resource keys for the error popup. txtRegistration_Click clears or replaces it and then
        /// hands this same list object to the twin page, so both pages show the same keys.
        /// </summary>
        List<string> ErrorList = new List<string>();
        /// <summary>
        /// Outcome of the last ID lookup or validation. It is reset to true at the start of each
        /// click. It is set false on a validation error, on empty input or when no record is found.
        /// It travels to the twin page inside RaiseRoutedEventArgs.
        /// </summary>
        public bool IsSuccess = true;
        /// <summary>
        /// Digit string built from numeric-pad keys in 1:g mode. It begins with the seed "0" so
        /// that Convert.ToInt32 always has something to parse; see txtRegistration_KeyUp for the
        /// letter it maps to.
        /// </summary>
        string ival = "0";
        /// <summary>
        /// Serial link used when RelayDevice selects the serial relay. CallPinFromPalmetrix opens
        /// it; it is closed before each reopen and on unload.
        /// </summary>
        CommunicationManager.SerialCommunicationMgr turnComm = new CommunicationManager.SerialCommunicationMgr();
        /// <summary>
        /// Set true after a member match with the right tenant, so the next BioMini prompt asks for
        /// the user finger. Set false again when a User record is matched.
        /// </summary>
        public bool UserFinger = false;
        /// <summary>
        /// Maps 0..9 to the key names NumPad0..NumPad9. KeyUp searches the values for the pressed
        /// key's name to recover its digit.
        /// </summary>
        Dictionary<int, string> numval = new Dictionary<int, string>();
        /// <summary>
        /// Windows Forms text box hosted in grdrelay and given to turnComm as its display target.
        /// Its TextChanged handler turns received text into a letter in txtRegistration.
        /// </summary>
        private System.Windows.Forms.RichTextBox rtbDisplayData;
        #endregion

        /// <summary>
        /// videofilepath sets this to true on the twin page before asking the twin to play the same
        /// video. The twin therefore does not call back into this page, which would bounce the call
        /// between windows.
        /// </summary>
        public bool isSourceAttach = false;
        /// <summary>
        /// When true, Verify_bkWorker_DoWork waits 3 seconds before identifying. It is set on the
        /// 1:n second-step restart in memberuser attendance and cleared otherwise.
        /// </summary>
        public bool threadSleep = false;
        /// <summary>
        /// True after a mode label click and false after an ID submit. It only selects which branch
        /// writes the failure text when identification returns a nonzero code.
        /// </summary>
        public bool isfromlabel = false;
        /// <summary>
        /// Page_Loaded skips twin binding and the sensor start while this is true.
        /// </summary>
        public bool isloading = false;

        #region "Palm vein"
        /// <summary>
        /// Dispatcher Timer for insufficient photo message
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Page wise variable declare for PVM
        /// </summary>
        PvsApiIfCtrl.PvsApiIf pvsApiIf;
        /// <summary>
        /// Counts successful PvsApiIf initializations. Once it is nonzero, the prompts switch to
        /// their user variants (placeuserpalmonsensor, placememberfingersensor).
        /// </summary>
        int PvmInitilizeCount = 0;
        /// <summary>
        /// Return code of the last pvsApiIf.Initialize, where 0 means success. DisposePvm and
        /// Page_Unloaded tear down only when it is 0. That is also its default before any attempt,
        /// which is why both also check pvsApiIf for null.
        /// </summary>
        int PvmInitialized;
        /// <summary>
        /// Status from Identify, or forced to 0 by a fingerprint match. The result handlers treat 0
        /// as a completed search and then inspect RecordNo.
        /// </summary>
        int PvmSuccess;
        /// <summary>
        /// Index into oUser of the matched record, or null when the search found nobody. Every
        /// matching path writes it before the result handler runs.
        /// </summary>
        int? RecordNo = null;
        /// <summary>
        /// Runs pvsApiIf.Identify off the UI thread. Its two handlers are attached on each
        /// successful initialization and removed in DisposePvm.
        /// </summary>
        private BackgroundWorker Verify_bkWorker;

        /// <summary>
        /// List for Pvm user data
        /// </summary>
        public System.Collections.ArrayList oUser = new System.Collections.ArrayList();
        /// <summary>
        /// Templates as MemoryStream objects, filled by ClientWrapper lookups at the same indexes
        /// as oUser. A match at index i therefore selects oUser[i].
        /// </summary>
        public System.Collections.ArrayList oUserPalmVein = new System.Collections.ArrayList();
        /// <summary>
        /// Passed as the first argument to pvsApiIf.Initialize, together with the update guidance
        /// callback.
        /// </summary>
        private const string APPKEY = "YOUR_PVS_APP_KEY";

        /// <summary>
        /// Guidance codes reported by the palm vein sensor
        /// </summary>
        private enum PalmGuiMessage
        {
            None = 0,
            KeepStill = 1,
            PlaceProperly = 2,
            MoveCloser = 3,
            TooClose = 4,
            Processing = 5,
            /// <summary>
            /// There is no member with value 6; update sends that code to its default prompt.
            /// </summary>
            FirstRegistrationSuccessful = 7,
            MoveLeft = 8,
            MoveRight = 9,
            MoveForward = 10,
            MoveBack = 11,
            PlaceVertically = 12,
            PlaceVerticallyTilted = 13,
            OpenFingers = 14,
            HoldStill = 15,
            HoldSteady = 16
        }
        #endregion

        #region "Finger print-Biomini"

        // User-defined variables
        private UFScannerManager m_ScannerManager = null;
        /// <summary>
        /// Identifies a freshly extracted template against stored ones. IdentifyInit takes the
        /// probe, and each IdentifyNext then compares one stored template.
        /// </summary>
        private UFMatcher m_Matcher = null;
        /// <summary>
        /// Background thread running the BiominiFinger capture loop. DisposeBiomini and
        /// Page_Unloaded abort it.
        /// </summary>
        private Thread FingerSearchThread;

        /// <summary>
        /// Performs the member and staff lookups that fill oUser and oUserPalmVein through ref
        /// parameters.
        /// </summary>
        AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();
        /// <summary>
        /// Parses hex color strings for the focused ID box border and background.
        /// </summary>
        System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();

        // Functions related to Biomini Sensor
        // User-defined variables
        string m_strError;

        /// <summary>
        /// Two parallel sets of MAX_TEMPLATE_NUM buffers, each MAX_TEMPLATE_SIZE bytes. Page_Loaded
        /// allocates them along with their size arrays and m_UserID.
        /// </summary>
        byte[][] m_template1;
        int[] m_template_size1;
        byte[][] m_template2;
        int[] m_template_size2;
        int m_template_num;
        string[] m_UserID;
        /// <summary>
        /// Page_Loaded loads this from Helpers.Common.GetFingerSensitivityLevel.
        /// </summary>
        int m_quality;	// fingerprint image quality (0~100)
        int m_nType;

        /// <summary>
        /// BiominiFinger also uses this as the split point. A stored template is read as two
        /// consecutive 384-byte halves, so it must be at least 768 bytes long.
        /// </summary>
        const int MAX_TEMPLATE_SIZE = 384;	// Max. template size is 384 bytes
        /// <summary>
        /// Page_Loaded allocates 50 slots of 384 bytes in each template set, which is 19,200 bytes
        /// per set.
        /// </summary>
        const int MAX_TEMPLATE_NUM = 50; // Max. number of template
        /// <summary>
        /// Also bounds the constructor loop that fills numval, giving the ten keys NumPad0 to
        /// NumPad9.
        /// </summary>
        const int MAX_USERID_SIZE = 10;
        const int MAX_TEMPLATE_INPUT_NUM = 4; // Max. number of template for input
        const int MAX_TEMPLATE_OUTPUT_NUM = 2; // Max. number of template for output

        // column index of data grid view
        const int FINGERDATA_COL_SERIAL = 0;
        const int FINGERDATA_COL_USERID = 1;
        const int FINGERDATA_COL_TEMPLATE1 = 2;
        const int FINGERDATA_COL_TEMPLATE2 = 3;

        // button index
        const int KIND_INIT = 0;
        const int KIND_ENROLL = 1;
        const int KIND_VERIFY = 2;
        const int KIND_TERMINATE = 3;

        /// <summary>
        /// Handle in temporal.
        /// </summary>
        private Suprema.API.OnLogReceived cbOnLogReceived = null;
        List<UInt32> deviceIdList = new List<UInt32>();

        /// <summary>
        /// Holds the last stored template added to the ZKFPEngX cache. With exactly one template
        /// loaded, it is the single reference VerFinger compares against.
        /// </summary>
        private object RegTemplate = null;
        /// <summary>
        /// Probe template from the latest successful OnCapture event.
        /// </summary>
        private object VerTemplate = null;
        /// <summary>
        /// Handle of the ZKFPEngX template cache. It is freed and recreated on each initialization
        /// so the cache holds only the current templates.
        /// </summary>
        int fpcHandle = 0;
        /// <summary>
        /// 1-based cache id returned by identification. It is turned into a 0-based oUser index
        /// before use.
        /// </summary>
        int IndexID = 0;

        /// <summary>
        /// 1 selects one-to-one verification when a single template is loaded. 2 selects a cache
        /// search for any other count, zero included.
        /// </summary>
        int FMatchType = 0;

        /// <summary>
        /// ActiveX fingerprint engine wrapper. palmveinMachineInitialization creates its control
        /// before initializing the engine.
        /// </summary>
        AxZKFPEngXControl.AxZKFPEngX AxZKFPEngX1 = new AxZKFPEngXControl.AxZKFPEngX();

        #endregion

        /// <summary>
        /// 
        /// </summary>
        public apptmt_attend()
        {
            try
            {
                InitializeComponent();
                Verify_bkWorker = new BackgroundWorker();
                // Focus handlers attach the on-screen keypad to the ID box and detach it when
                // focus leaves, so keypad presses reach only a focused box.
                this.txtRegistration.GotFocus += new RoutedEventHandler(txtRegistration_GotFocus);
             this.txtRegistration.LostFocus += new RoutedEventHandler(txtRegistration_LostFocus);
                this.txtRegistration.Focus();
                numval.Clear();
                // Keys 0..9 become NumPad0..NumPad9; txtRegistration_KeyUp reverses this mapping
                // to read a digit.
                for (int i = 0; i < MAX_USERID_SIZE; i++)
                    numval.Add(i, "NumPad" + i);
                //Default mode will be applied
                if (ApplicationVariables.VerificationMode == null)
                {
                    // A null setting falls back to 1:g. The mode is stored lowercased in
                    // CurrentVerificationMode, which the rest of the page compares against.
                    ApplicationVariables.VerificationMode = "1:g";
                }
                ApplicationVariables.CurrentVerificationMode = ApplicationVariables.VerificationMode.ToLower();
            }
            catch (Exception ex)
            {
                // When ScreenOption contains "No", the message box is suppressed and the exception
                // is dropped. The same test guards the other catch blocks in Page_Loaded and
                // videofilepath.
                if(!ApplicationVariables.ScreenOption.Contains("No"))
                MessageBox.Show(ex.ToString());
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {          
                
            try
            {
                cbOnLogReceived = new Suprema.API.OnLogReceived(Apptmt_attend_RealtimeLogReceived);
                // A 100x100 Windows Forms RichTextBox is hosted inside grdrelay through
                // WindowsFormsHost. The serial relay writes received text into it, and its
                // TextChanged handler converts that text into an ID letter.
                rtbDisplayData = new System.Windows.Forms.RichTextBox();
                this.rtbDisplayData.Width = 100;
                this.rtbDisplayData.Height = 100;
                this.rtbDisplayData.Name = "rtbDisplayData";
                WindowsFormsHost host = new WindowsFormsHost();
                host.Child = this.rtbDisplayData;
                grdrelay.Children.Add(host);
                rtbDisplayData.TextChanged += new EventHandler(rtbDisplayData_TextChanged);
                // Gives the keypad its first target; the focus handlers swap it later.
                ucKeypad.txtKey = txtRegistration;

                // Whenever keyboard focus enters or leaves the page, the caret moves to the end of
                // the ID text so keypad input appends.
                this.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler((object objSender, DependencyPropertyChangedEventArgs args) =>
                {
                    txtRegistration.CaretIndex = txtRegistration.Text.Length;
                });
                // Tells the active window which header to show for this page.
                this.winActive.HeaderVisible("appointmentattendance");

                // Screen Elemenets are changed as per verification mode

                lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
                lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
                lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");

                // All three mode labels start grey, and the matching branch turns only the active
                // one orange. The branches also choose the keypad group, or hide the keypad
                // altogether.
                switch (ApplicationVariables.CurrentVerificationMode.ToLower())
                {
                    // 1:g shows the alphabetic keypad. With the serial relay device, it closes and
                    // reopens the port and sends the request command.
                    case "1:g":
                        txtmsg.SetResourceReference(TextBlock.TextProperty, "Info_1tog");
                        lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Orange");
                        ucKeypad.grpAlpha.Visibility = Visibility.Visible;
                        ucKeypad.grpNumeric.Visibility = Visibility.Hidden;
                        switch (ApplicationVariables.RelayDevice)
                        {
                            case "Palmetrix":
                                turnComm.ClosePort();
                                CallPinFromPalmetrix();
                                break;
                        }
                        break;
                    // 1:1 shows the numeric keypad group for a numeric ID.
                    case "1:1":
                        txtmsg.SetResourceReference(TextBlock.TextProperty, "Info_1to1");
                        lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Orange");
                        ucKeypad.grpNumeric.Visibility = Visibility.Visible;
                        ucKeypad.grpAlpha.Visibility = Visibility.Hidden;
                        break;
                    // Any other mode, 1:n included, hides the ID box and keypad and enlarges the
                    // video. It then loads every member record with templates so the sensor can
                    // search all of them.
                    default:
                        txtRegistration.Visibility = Visibility.Hidden;
                        lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Orange");
                        mdeSensorVideo.Height = 170;
                        mdeSensorVideo.Width = 227;
                        txtmsg.Width = 400;
                        ucKeypad.Visibility = Visibility.Hidden;
                        txtmsg.SetResourceReference(TextBlock.TextProperty, PvmInitilizeCount != 0 ?
                         "placememberfingersensor" : "placefingeronsensor");
                        ClientWrapper.Verify_MemberDataExist(string.Empty, AccessControl_V2_Controller.Common.Common.VerificatinoMode.VERIFICATION, ref oUser, ref oUserPalmVein);
                        break;
                }

                // The BioMini buffers are allocated here: 50 slots of 384 bytes in each of two
                // sets, plus size and user-id arrays of 50 entries.
                int i = 0;

                // Template variable memory allocation for Biomini
                m_template1 = new byte[MAX_TEMPLATE_NUM][];
                m_template2 = new byte[MAX_TEMPLATE_NUM][];
                for (i = 0; i < MAX_TEMPLATE_NUM; i++)
                {
                    m_template1[i] = new byte[MAX_TEMPLATE_SIZE];
                    m_template2[i] = new byte[MAX_TEMPLATE_SIZE];
                }

                m_template_size1 = new int[MAX_TEMPLATE_NUM];
                m_template_size2 = new int[MAX_TEMPLATE_NUM];
                m_template_num = 0;
                m_UserID = new string[MAX_TEMPLATE_NUM];
                m_quality = Helpers.Common.GetFingerSensitivityLevel();
                // The scanner manager gets this page as its synchronizing object. Init is only
                // called later, inside BiominiFinger.
                m_ScannerManager = new UFScannerManager(this as ISynchronizeInvoke);
                m_Matcher = new UFMatcher();
                
                    // Twin binding and sensor start run only while isloading is false.
                    if (!isloading)
                    {
                        if (winInactive != null)
                        {
                            // The Tags differ when the inactive window is a separate screen. Its
                            // content must be another apptmt_attend before any binding is made.
                            if (winInactive.Tag != winActive.Tag)
                            {
                                apptmt_attend appmt_wall = ((WinMaster)winInactive).frmContent.Content as apptmt_attend;
                                if (appmt_wall != null)
                                {
                                    // Each TwoWay binding links a control here with its twin, so
                                    // typed text, messages, visibility and sizes track across both
                                    // windows. Some properties are bound on this page and others
                                    // on the twin; either way a change on one side reaches the
                                    // other.
                                    appmt_wall.txtRegistration.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding() { Source = this.txtRegistration, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtRegistration.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtRegistration, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtRegistration.SetBinding(TextBox.VisibilityProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtRegistration, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtRegistration.SetBinding(TextBox.IsEnabledProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtRegistration, Path = new PropertyPath("IsEnabled"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtmsg.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtmsg, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.txtmsg.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = this.txtmsg, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.txtmsg.SetBinding(TextBlock.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.txtmsg, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.txtmsg.SetBinding(TextBlock.MarginProperty, new System.Windows.Data.Binding() { Source = this.txtmsg, Path = new PropertyPath("Margin"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.txtmsg.SetBinding(TextBlock.WidthProperty, new System.Windows.Data.Binding() { Source = this.txtmsg, Path = new PropertyPath("Width"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    appmt_wall.mdeSensorVideo.SetBinding(MediaElement.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.mdeSensorVideo, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.mdeSensorVideo.SetBinding(MediaElement.HeightProperty, new System.Windows.Data.Binding() { Source = this.mdeSensorVideo, Path = new PropertyPath("Height"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.mdeSensorVideo.SetBinding(MediaElement.WidthProperty, new System.Windows.Data.Binding() { Source = this.mdeSensorVideo, Path = new PropertyPath("Width"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    appmt_wall.lblstep.SetBinding(Label.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.lblstep, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.lblstep.SetBinding(Label.ContentProperty, new System.Windows.Data.Binding() { Source = this.lblstep, Path = new PropertyPath("Content"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.lblstep.SetBinding(Label.MarginProperty, new System.Windows.Data.Binding() { Source = this.lblstep, Path = new PropertyPath("Margin"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    appmt_wall.brdappt_att_2.SetBinding(Border.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.brdappt_att_2, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    // Member and staff detail fields are bound here to the twin's
                                    // fields, so a result rendered on either page appears on both.
                                    this.lblmembername.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.lblmembername, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtmemberid.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtmemberid, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtprofile.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtprofile, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtregid.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtregid, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtclientrep.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtclientrep, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.brdappt_att_2.SetBinding(Border.WidthProperty, new System.Windows.Data.Binding() { Source = this.brdappt_att_2, Path = new PropertyPath("Width"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    appmt_wall.brdappt_att_3.SetBinding(Border.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.brdappt_att_3, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.lblUserName.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.lblUserName, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    this.txtUserregid.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtUserregid, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtUserprofile.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtUserprofile, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.txtUserdepartment.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.txtUserdepartment, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.lblUserId.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding() { Source = appmt_wall.lblUserId, Path = new PropertyPath("Text"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    this.btnnext.SetBinding(Button.VisibilityProperty, new System.Windows.Data.Binding() { Source = appmt_wall.btnnext, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    this.imgMember.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding() { Source = appmt_wall.imgMember, Path = new PropertyPath("Source"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    this.imgUser.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding() { Source = appmt_wall.imgUser, Path = new PropertyPath("Source"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                    this.ucKeypad.SetBinding(Keypad.VisibilityProperty, new System.Windows.Data.Binding() { Source = appmt_wall.ucKeypad, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.lbl1to1.SetBinding(Label.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.lbl1to1, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.lbl1toG.SetBinding(Label.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.lbl1toG, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });
                                    appmt_wall.lbl1toN.SetBinding(Label.VisibilityProperty, new System.Windows.Data.Binding() { Source = this.lbl1toN, Path = new PropertyPath("Visibility"), Mode = System.Windows.Data.BindingMode.TwoWay });

                                }
                            }
                        }
                        // The sensor starts here only when the ID box is hidden. Keypad modes
                        // start it after an ID lookup.
                        if (
                            this.txtRegistration.Visibility == Visibility.Hidden)
                        {
                            // The idle video plays unless AuthGroupId is 3, 12 or 18; the sensor
                            // starts in every case.
                            if (ApplicationVariables.AuthGroupId != 3
                                && ApplicationVariables.AuthGroupId != 12
                                && ApplicationVariables.AuthGroupId != 18)
                            {
                                videofilepath("idle.wmv");
                            }
                            palmveinMachineInitialization();
                        }
                    }
            }
            catch (Exception ex)
            {
                if(!ApplicationVariables.ScreenOption.Contains("No"))
                MessageBox.Show(ex.ToString());
            }
        }

        private void rtbDisplayData_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The ID is cleared first, so text that does not yield a number from 1 to 26
                // leaves the box empty.
                txtRegistration.Text = String.Empty;
                int i;
                string datahtKey = rtbDisplayData.Text;
                // Keeps the part after the last '/' and drops its final character. Example:
                // "abc/5#" becomes "5#", then "5"; 5 lies in 1..26, so 64+5 gives 'E'. Text
                // without '/' keeps its whole body, because LastIndexOf returns -1.
                datahtKey = datahtKey.Substring(datahtKey.LastIndexOf('/') + 1);
                datahtKey = datahtKey.Remove(datahtKey.Length - 1);
                bool isnum = Int32.TryParse(datahtKey, out i);
                if (isnum)
                {
                    // The range 1..26 maps onto 'A'..'Z'; 0 or 27 and above leave the box empty.
                    if (Convert.ToInt32(datahtKey) > 0 && Convert.ToInt32(datahtKey) < 27)
                    {
                        txtRegistration.Text = Convert.ToChar(64 + Convert.ToInt32(datahtKey)).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors show in a message box whatever ScreenOption says.
                MessageBox.Show("Error from Palmetrix: " + ex.ToString());
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Palm vein is released only if its last initialization returned 0; the null check
            // covers a page that never initialized.
            if (PvmInitialized == 0)
            {
                if (pvsApiIf != null)
                {
                    pvsApiIf.Cancel();
                    pvsApiIf.Terminate();
                }
            }
            // Stops and detaches the retry timer so it cannot restart a sensor after the page has
            // left.
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= new EventHandler(timer_Tick);
            }
            // Aborts the BioMini capture thread, then uninitializes the scanner manager and closes
            // the serial port. m_ScannerManager is created in Page_Loaded, so this relies on
            // Page_Loaded having run.
            if (FingerSearchThread != null)
            {
                FingerSearchThread.Abort();
            }
            m_ScannerManager.Uninit();
            m_ScannerManager.ScannerEvent -= ScannerEvent;
            turnComm.ClosePort();
        }

        /// <summary>
        /// Detaches and disables the keypad so its presses cannot reach the box once focus has
        /// left.
        /// </summary>
        private void txtRegistration_LostFocus(object sender, RoutedEventArgs e)
        {
            ucKeypad.txtKey = null;
            ucKeypad.grdKeyPad.IsEnabled = false;
        }

        /// <summary>
        /// Reattaches the keypad to the box that received focus and applies the focused colors.
        /// </summary>
        private void txtRegistration_GotFocus(object sender, RoutedEventArgs e)
        {
            var current = sender as TextBox;
            ucKeypad.grdKeyPad.IsEnabled = true;
            ucKeypad.txtKey = current;

            //Added for focused border change
            current.BorderBrush = (Brush)converter.ConvertFromString("#D4D4D4");
            current.Background = (Brush)converter.ConvertFromString("#F6F6F6");

        }

        /// <summary>
        /// Switches the verification mode when a label is clicked. Nothing happens if the label
        /// already matches the current mode. Otherwise both sensors are released and the ID box and
        /// keypad are reset. The branch for the new mode then sets styles and may start a sensor. A
        /// real click is replayed on the twin's matching label using RaiseMouseButtonEventArgs,
        /// which stops the twin from replaying it back.
        /// </summary>
        public void lblVerificationMode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the next identification failure as following a label click.
            isfromlabel = true;
            // Label text is lowercased before comparison, so "1:N" and "1:n" count as the same
            // mode.
            if (ApplicationVariables.CurrentVerificationMode != ((Label)sender).Content.ToString().ToLower())
            {
                // Both sensors are stopped before the new mode can start one.
                DisposePvm();
                DisposeBiomini();
                txtRegistration.IsEnabled = true;
                ucKeypad.IsEnabled = true;
                txtRegistration.Text = String.Empty;
                txtRegistration.ButtonVisibility = Visibility.Visible;
                if (ApplicationVariables.AuthGroupId != 3
                    || ApplicationVariables.AuthGroupId != 12)
                {
                    mdeSensorVideo.Width = 150;
                    mdeSensorVideo.Height = 113;
                }
                txtmsg.Width = 506;
                txtRegistration.Visibility = Visibility.Visible;
                ucKeypad.Visibility = Visibility.Visible;

                ((Label)sender).SetResourceReference(Label.StyleProperty, "CheckinType_Orange");

                if (((Label)sender).Content.ToString().ToLower() == "1:n")
                {
                    ApplicationVariables.CurrentVerificationMode = "1:n";
                    lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
                    lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");

                    txtRegistration.Visibility = Visibility.Hidden;
                    // lblstep reads Step 1 during the member pass. On a later step, the video
                    // keeps its smaller size.
                    if (lblstep.Content.ToString() == "Step 1")
                    {
                        if (ApplicationVariables.AuthGroupId != 3
                            || ApplicationVariables.AuthGroupId != 12)
                        {
                            mdeSensorVideo.Width = 227;
                            mdeSensorVideo.Height = 170;
                            txtmsg.Width = 400; 
                        }
                    }
                    ucKeypad.Visibility = Visibility.Hidden;
                    mdeSensorVideo.Visibility = txtmsg.Visibility = Visibility.Visible;

                    // On step 1 all member records are reloaded; on later steps all staff records
                    // are reloaded. Both loads are queued at Background priority, so they run
                    // after this handler returns. That is after palmveinMachineInitialization
                    // below has already been called.
                    if (Convert.ToString(lblstep.Content) == "Step 1")
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                        {
                            ClientWrapper.Verify_MemberDataExist("", AccessControl_V2_Controller.Common.Common.VerificatinoMode.VERIFICATION, ref oUser, ref oUserPalmVein);
                        });
                    else
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                        {
                            ClientWrapper.Verify_StaffDataExist("", AccessControl_V2_Controller.Common.Common.VerificatinoMode.VERIFICATION, ref oUser, ref oUserPalmVein);
                        });

                    if (ApplicationVariables.AuthGroupId != 3
                        && ApplicationVariables.AuthGroupId != 18)
                    {
                        videofilepath("idle.wmv");
                    }
                    // Blocks the UI thread for 2 seconds before starting the sensor.
                    System.Threading.Thread.Sleep(2000);
                    palmveinMachineInitialization();
                    txtmsg.Height = 100;
                }
                else if (((Label)sender).Content.ToString().ToLower() == "1:g")
                {
                    ApplicationVariables.CurrentVerificationMode = "1:g";
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "Info_1tog");
                    lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
                    lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
                    txtRegistration.Focus();
                    ucKeypad.grpAlpha.Visibility = Visibility.Visible;
                    ucKeypad.grpNumeric.Visibility = Visibility.Hidden;

                    //added for palmetrix
                    switch (ApplicationVariables.RelayDevice)
                    {
                        // With the serial relay device, the port is closed and reopened and the
                        // request command is resent.
                        case "Palmetrix":
                            turnComm.ClosePort();
                            CallPinFromPalmetrix();
                            break;
                    }
                }
                else if (((Label)sender).Content.ToString().ToLower() == "1:1")
                {
                    ApplicationVariables.CurrentVerificationMode = "1:1";
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "Info_1to1");
                    lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
                    lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
                    ucKeypad.grpNumeric.Visibility = Visibility.Visible;
                    ucKeypad.grpAlpha.Visibility = Visibility.Hidden;
                    txtRegistration.Focus();
                }
                if (!(e is RaiseMouseButtonEventArgs))
                {
                    Window inWin = Helpers.Common.getInactiveWindow();
                    if (inWin != null)
                    {
                        apptmt_attend appmt_wall = ((WinMaster)inWin).frmContent.Content as apptmt_attend;
                        if (appmt_wall != null)
                        {
                            string proVerificationMode = Convert.ToString(((Label)sender).Content);
                            // Maps the label text "1:N", "1:G" or "1:1" to the twin's own label;
                            // any other text passes this page's label as sender.
                            appmt_wall.lblVerificationMode_MouseUp(proVerificationMode == "1:N" ? appmt_wall.lbl1toN : proVerificationMode == "1:G" ? appmt_wall.lbl1toG :proVerificationMode == "1:1" ? appmt_wall.lbl1to1 :  sender, new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, IsSuccess));

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trims the ID on every change. In 1:g the submit button appears only from three
        /// characters on: "AB" keeps it collapsed, "ABC" shows it.
        /// </summary>
        private void txtRegistration_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtRegistration.Text = txtRegistration.Text.Trim();
            if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:g")
            {
                if (txtRegistration.Text.Length < 3)
                    txtRegistration.ButtonVisibility = System.Windows.Visibility.Collapsed;
                else
                    txtRegistration.ButtonVisibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Looks up the typed ID and, when records are found, starts the sensor against them. Input
        /// and keypad stay disabled until the outcome is known and are re-enabled on any failure. A
        /// click replayed from the twin (RaiseRoutedEventArgs) does no lookup. The twin has already
        /// copied oUser, oUserPalmVein, the text and ErrorList here, so only a failure needs
        /// showing.
        /// </summary>
        private void txtRegistration_Click(object sender, RoutedEventArgs e)
        {
            txtRegistration.IsEnabled = false;
            ucKeypad.IsEnabled = false;
            isfromlabel = false;
            IsSuccess = true;
            if (e is RaiseRoutedEventArgs)
            {
                RaiseRoutedEventArgs r = (RaiseRoutedEventArgs)e;
                if (!r.IsSuccess)
                {
                    txtRegistration.IsEnabled = true;
                    ucKeypad.IsEnabled = true;
                    ucSuccessErrorPopUp.SetError(ErrorList);
                }
            }
            else
            {
                // Blank or whitespace input skips the lookup and reports RequiredField in 1:g and
                // 1:1.
                if (!String.IsNullOrWhiteSpace(txtRegistration.Text.Trim()))
                {
                    DisposePvm();
                    DisposeBiomini();
                    AccessControl_V2_Controller.Common.Common.VerificatinoMode vm;
                    // The mode picks the lookup type: 1:g uses identification, 1:1 uses one-to-one
                    // with digits only, and anything else uses verification.
                    switch (ApplicationVariables.CurrentVerificationMode.ToLower())
                    {
                        case "1:g":
                            vm = AccessControl_V2_Controller.Common.Common.VerificatinoMode.IDENTIFICATION;
                            txtmsg.Height = 85;
                            break;
                        case "1:1":
                            txtRegistration.ButtonVisibility = System.Windows.Visibility.Visible;
                            vm = AccessControl_V2_Controller.Common.Common.VerificatinoMode.ONETOONE;

                            #region validation
                            string txtRegNo = txtRegistration.Text.Trim();
                            // Accepts digits with at most one dot, optionally followed by more
                            // digits. "123", "12.5" and "12." pass, while "1a" and ".5" fail. On
                            // failure IsSuccess becomes false, so the lookup below is skipped.
                            string onlynumber = @"^[0-9]+[.]?[0-9]*$";
                            Regex roregno = new Regex(onlynumber, RegexOptions.IgnoreCase);

                            if (!roregno.IsMatch(txtRegNo))
                            {
                                ErrorList.Clear();
                                ErrorList.Add("onlynumberallow");
                                ucSuccessErrorPopUp.SetError(ErrorList);
                                IsSuccess = false;
                                txtRegistration.IsEnabled = true;
                                ucKeypad.IsEnabled = true;
                            }
                            #endregion

                            break;
                        default:
                            vm = AccessControl_V2_Controller.Common.Common.VerificatinoMode.VERIFICATION;
                            break;
                    }
                    // oUser is emptied before the lookup, so a skipped lookup leaves zero records.
                    oUser.Clear();
                    // Collapsed member details mean the first step, so members are searched; once
                    // member details show, staff are searched. The return value is ignored, and
                    // success is judged by oUser.Count.
                    if (IsSuccess)
                        if (brdappt_att_2.Visibility == Visibility.Collapsed ?
                              ClientWrapper.Verify_MemberDataExist(txtRegistration.Text, vm, ref oUser, ref oUserPalmVein) :
                              ClientWrapper.Verify_StaffDataExist(txtRegistration.Text, vm, ref oUser, ref oUserPalmVein))
                        {

                        }
                    // Any record found starts the sensor. The idle video is skipped for the
                    // SUPREMA machine type.
                    if (oUser.Count > 0)
                    {
                        IsSuccess = true;
                        if (ApplicationVariables.AuthGroupId != 3
                            || ApplicationVariables.AuthGroupId != 12)
                        {
                            if (ApplicationVariables.AuthGroupId != (int)AC_MachineType.SUPREMA)
                                videofilepath("idle.wmv");
                            mdeSensorVideo.Visibility = Visibility.Visible;
                        }
                        palmveinMachineInitialization();
                        txtmsg.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // NoRecordFound is raised only when no failure has been reported yet, so a
                        // digits-only error is not overwritten.
                        if (IsSuccess)
                        {
                            ErrorList = new List<string>();
                            List<string> failedMessage = new List<string>();
                            if (Convert.ToString(lblstep.Content) == "Step 2")
                                txtmsg.Height = 25;
                            ErrorList.Add("NoRecordFound");
                            IsSuccess = false;
                            ucSuccessErrorPopUp.SetError(ErrorList);
                            txtRegistration.IsEnabled = true;
                            ucKeypad.IsEnabled = true;
                        }
                    }
                }
                else
                {
                    // Default mode adds no key, but still marks failure and shows the list it
                    // built.
                    ErrorList = new List<string>();
                    List<string> failedMessage = new List<string>();
                    string INPUT = string.Empty;
                    switch (ApplicationVariables.CurrentVerificationMode.ToLower())
                    {
                        case "1:g":
                            ErrorList.Add("RequiredField");
                            break;
                        case "1:1":
                            ErrorList.Add("RequiredField");
                            break;
                    }
                    IsSuccess = false;
                    ucSuccessErrorPopUp.SetError(ErrorList);
                }
                // After a real click, the twin receives this page's result lists, text and errors,
                // followed by a replayed click carrying IsSuccess. The lists are passed by
                // reference, so both pages share them from then on.
                if (winInactive != null)
                {
                    if (winInactive.Tag != winActive.Tag)
                    {
                        apptmt_attend appmt_wall = ((WinMaster)winInactive).frmContent.Content as apptmt_attend;
                        if (appmt_wall != null)
                        {
                            appmt_wall.oUser = oUser;
                            appmt_wall.oUserPalmVein = oUserPalmVein;
                            appmt_wall.txtRegistration.Text = txtRegistration.Text;
                            appmt_wall.ErrorList = ErrorList;
                            appmt_wall.txtRegistration.RaiseEvent(new RaiseRoutedEventArgs(ClickTextBox.ClickEvent, IsSuccess));
                        }
                    }
                }
            }
        }
        #region "Palm vein"
        /// <summary>
        /// Runs on the worker thread. After an optional 3-second wait, it asks the palm vein API to
        /// search the templates in oUserPalmVein at the configured security level. One list
        /// receives both result outputs, and its first entry, if any, becomes RecordNo. PvmSuccess
        /// keeps the return code for the completion handler.
        /// </summary>
        void Verify_bkWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (threadSleep)//Wait until the current pvsApiIf operation gets complete
                System.Threading.Thread.Sleep(3000);
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            PvmSuccess = pvsApiIf.Identify(Convert.ToInt32(ApplicationVariables.SecurityLevel), ref oUserPalmVein, 1, ref result, ref result);
            if (result.Count > 0)
            {
                RecordNo = Convert.ToInt32(result[0]);
            }
            else
            {
                RecordNo = null;
            }
        }

        /// <summary>
        /// Renders the palm vein result on the UI thread. A record whose field 0 is "User" fills
        /// the staff panel, provided field 2 is not "false". Any other record fills the member
        /// panel. In "member" attendance that ends the flow; otherwise step 2 begins for a staff
        /// scan. No match shows an error and arms a timer that restarts the sensor.
        /// </summary>
        void Verify_bkWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool isfailed = false;
            if (PvmSuccess == 0)
            {
                if (RecordNo != null)
                {
                    // oUser records are string arrays read by position: 0 profile, 1 registration
                    // id, 2 a flag compared with "false", 3 name, 6 department, 8 value compared
                    // with TenantId, 10 client rep, 11 id, 12 picture path.
                    if (((string[])oUser[RecordNo.Value])[0] == "User")
                    {
                        if (Convert.ToString(((string[])oUser[RecordNo.Value])[2]).ToLower() != "false")
                        {
                            brdappt_att_3.Visibility = btnnext.Visibility = Visibility.Visible;
                            txtRegistration.Visibility = mdeSensorVideo.Visibility = txtmsg.Visibility = lblstep.Visibility = lbl1to1.Visibility = lbl1toG.Visibility = lbl1toN.Visibility = ucKeypad.Visibility = Visibility.Hidden;
                            lblUserName.Text = ((string[])oUser[RecordNo.Value])[3];
                            txtUserprofile.Text = ((string[])oUser[RecordNo.Value])[0];
                            txtUserregid.Text = ((string[])oUser[RecordNo.Value])[1];
                            txtUserdepartment.Text = ((string[])oUser[RecordNo.Value])[6];
                            brdappt_att_2.Width = 728;
                            lblUserId.Text = ((string[])oUser[RecordNo.Value])[11];
                            //preparing imagw view
                            string picturePath = ((string[])oUser[RecordNo.Value])[12];
                            string userProfile = ((string[])oUser[RecordNo.Value])[8];
                            Assembly dll = Assembly.GetEntryAssembly();
                            string basePath = System.IO.Path.GetDirectoryName(dll.Location);
                            string imgPath = string.Empty;

                            // The picture path is appended to the entry assembly's folder. A
                            // missing file or a read error leaves the previous image in place.
                            if (!string.IsNullOrEmpty(picturePath))
                            {
                                imgPath = basePath + picturePath;//checks in the local first
                                if (System.IO.File.Exists(imgPath))
                                {
                                    try
                                    {
                                        //Image read with filestream to avoid locking the file
                                        System.IO.BinaryReader br = new System.IO.BinaryReader(new FileStream(imgPath, System.IO.FileMode.Open, System.IO.FileAccess.Read));
                                        br.BaseStream.Position = 0;
                                        // The whole file is read into memory and the reader closed
                                        // before decoding, so the bitmap decodes from a
                                        // MemoryStream rather than from the file.
                                        byte[] result = br.ReadBytes(Convert.ToInt32(br.BaseStream.Length));
                                        br.Close();
                                        BitmapImage bitmapimage = new BitmapImage();
                                        bitmapimage.BeginInit();
                                        bitmapimage.StreamSource = new System.IO.MemoryStream(result);
                                        bitmapimage.EndInit();
                                        imgUser.Source = bitmapimage;
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                else
                                { }
                            }
                            else
                            { }
                        }
                    }
                    else
                    {
                        mdeSensorVideo.Width = 150;
                        mdeSensorVideo.Height = 113;
                        txtmsg.Width = 506;
                        brdappt_att_2.Visibility = Visibility.Visible;
                        lblmembername.Text = ((string[])oUser[RecordNo.Value])[3];
                        txtmemberid.Text = ((string[])oUser[RecordNo.Value])[11];
                        txtprofile.Text = ((string[])oUser[RecordNo.Value])[0];
                        txtregid.Text = ((string[])oUser[RecordNo.Value])[1];
                        txtclientrep.Text = ((string[])oUser[RecordNo.Value])[10];
                        txtmsg.SetResourceReference(TextBlock.TextProperty, ApplicationVariables.CurrentVerificationMode.ToLower() == "1:g" ? "Info_1tog" : "Info_1to1");
                        txtRegistration.IsEnabled = true;//focus on the textbox
                        ucKeypad.IsEnabled = true;//enable keypad
                        string picturePath = ((string[])oUser[RecordNo.Value])[12];
                        string userProfile = ((string[])oUser[RecordNo.Value])[8];
                        if (!string.IsNullOrEmpty(picturePath))
                        {
                            //==============Pics Path Changed to Root Directory================
                            try
                            {
                                // The member picture path is appended to the lowercased base
                                // directory and loaded directly by URI; load errors are ignored.
                                Uri MemImgSource = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower()) + Convert.ToString(picturePath));
                                imgMember.Source = new BitmapImage(MemImgSource);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        // In "member" attendance the flow ends here: only the next button and the
                        // widened member panel stay visible.
                        if (ApplicationVariables.Appointment_Attendance.ToLower() == "member")
                        {
                            btnnext.Visibility = Visibility.Visible;
                            lbl1to1.Visibility = lbl1toG.Visibility = lbl1toN.Visibility = Visibility.Hidden;
                            txtRegistration.Visibility = mdeSensorVideo.Visibility = txtmsg.Visibility = lblstep.Visibility = Visibility.Hidden;
                            brdappt_att_2.Width = 728;
                            ucKeypad.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            // Otherwise the page moves to step 2: the ID box is cleared and the
                            // step label shows step2. In 1:n, staff records are queued to load in
                            // place of the members.
                            txtmsg.Margin = new Thickness { Left = 18, Top = 110, Right = 0, Bottom = 0 };//to center the idle text
                            lblstep.SetResourceReference(ContentControl.ContentProperty, "step2");
                            lblstep.Margin = new Thickness { Left = 21, Top = 80, Right = 0, Bottom = 0 };
                            txtRegistration.Text = string.Empty;
                            txtmsg.Height = 30;
                            if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:n")
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                                    {
                                        ClientWrapper.Verify_StaffDataExist(txtRegistration.Text, AccessControl_V2_Controller.Common.Common.VerificatinoMode.VERIFICATION, ref oUser, ref oUserPalmVein);
                                    });
                                txtmsg.Height = 100; //to center the idle text
                            }
                        }
                        // isfailed is set on this success to mean that a second step follows. It
                        // drives the 1:n restart below and skips the 1:g layout change.
                        isfailed = true;
                        txtRegistration.Focus();
                    }
                }
                else
                {
                    // No match: after RefreshPalmTimer seconds (read from app settings),
                    // timer_Tick restarts the sensor once.
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabletoIdentifyPalm");
                    isfailed = false;
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromSeconds(Convert.ToDouble(ConfigurationManager.AppSettings["RefreshPalmTimer"]));
                    timer.Tick += new EventHandler(timer_Tick);
                    timer.Start();
                }
            }
            else
            {
                // A nonzero Identify code shows the same failure text whether the page got here
                // from a label click or an ID submit.
                if (!isfromlabel)
                {
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabletoIdentifyPalm");
                    isfailed = false;
                }

                else
                { txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabletoIdentifyPalm"); }

            }
            // Sensors are released before any restart, so worker handlers and the device are not
            // left attached from this round.
            DisposePvm();
            DisposeBiomini();
            #region "1toN- Start the background worker if the mode is retry"
            //To avoid visibility/disability problem of the Registration screen
            if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:n" & isfailed)
            {
                // Only step 2 of 1:n memberuser attendance restarts at once, and threadSleep makes
                // the worker wait 3 seconds first.
                txtRegistration.Visibility = Visibility.Hidden;
                if (ApplicationVariables.Appointment_Attendance.ToLower() == "memberuser")
                {
                    threadSleep = true;
                    palmveinMachineInitialization();
                }
                else { threadSleep = false; }
            }
            #endregion
            // In 1:g, when no second step follows, the message area is set to 85 high with
            // wrapping off.
            if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:g" & !isfailed)
            {
                txtmsg.Height = 85;
                txtmsg.TextWrapping = TextWrapping.NoWrap;//avoid word wrap to support Enquiry
            }
        }

        /// <summary>
        /// One-shot restart: both sensors are released and started again, then the timer is stopped
        /// and detached so it does not fire again.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            DisposePvm();
            DisposeBiomini();
            palmveinMachineInitialization();
            timer.Stop();
            timer.Tick -= new EventHandler(timer_Tick);
        }
        #endregion

        /// <summary>
        /// Attached to the scanner manager's events but does nothing; BiominiFinger polls for
        /// captures itself.
        /// </summary>
        public void ScannerEvent(object sender, UFScannerManagerScannerEventArgs e)
        {
        }


        /// <summary>
        /// Plays Images/Video/&lt;fileName&gt; from the base directory in an endless loop. A clock
        /// that is still active is stopped and cleared first. A new MediaTimeline with
        /// RepeatBehavior.Forever then drives the element through a fresh clock. Afterwards the
        /// twin page, if any, plays the same file; isSourceAttach is set on the twin first so it
        /// does not mirror the call back here.
        /// </summary>
        private void videofilepath(string fileName)
        {
            try
            {
                if (mdeSensorVideo.Clock != null)
                {
                    if (mdeSensorVideo.Clock.CurrentState == ClockState.Active)
                    {
                        mdeSensorVideo.Clock.Controller.Stop();
                        mdeSensorVideo.Clock = null;
                    }
                }
                string dirpath = AppDomain.CurrentDomain.BaseDirectory;
                mdeSensorVideo.Source = new Uri(dirpath + @"Images/Video/" + fileName);

                MediaTimeline mTimeline = new MediaTimeline();
                mTimeline.RepeatBehavior = RepeatBehavior.Forever;
                mTimeline.Source = mdeSensorVideo.Source;

                MediaClock mClock = mTimeline.CreateClock();
                mdeSensorVideo.Clock = mClock;
                if (mdeSensorVideo.Clock.CurrentState == ClockState.Stopped)
                {
                    mdeSensorVideo.Clock.Controller.Begin();
                }
                if (!isSourceAttach)
                {
                    if (winInactive != null)
                    {
                        if (winInactive.Tag != winActive.Tag)
                        {
                            apptmt_attend appmt_wall = ((WinMaster)winInactive).frmContent.Content as apptmt_attend;
                            if (appmt_wall != null)
                            {
                                appmt_wall.isSourceAttach = true;
                                appmt_wall.videofilepath(fileName);
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                if(!ApplicationVariables.ScreenOption.Contains("No"))
                MessageBox.Show(ex.ToString());
            }
        }

        #region "Biomini"

        /// <summary>
        /// Starts the sensor that matches AuthGroupId. Groups 3, 12 and 5 with FFModelName "App+"
        /// load the templates into a ZKFPEngX cache and begin capture. The SUPREMA type starts the
        /// BioMini thread. Any other AuthGroupId goes on to create a PvsApiIf instance and run the
        /// palm vein worker once initialization succeeds, even after the ZKFPEngX branch has run.
        /// </summary>
        private void palmveinMachineInitialization()
        {
            try
            {
                if (ApplicationVariables.AuthGroupId == 3
                    || ApplicationVariables.AuthGroupId == 12
                    || ApplicationVariables.AuthGroupId == 5)
                {
                    if (ApplicationVariables.FFModelName == "App+")
                    {
                        ((System.Windows.Forms.Control)AxZKFPEngX1).CreateControl();

                        // The control is created first so the engine has a window to work with
                        // before InitEngine. Group 12 then selects engine version 10, and groups 3
                        // and 5 select version 9.
                        AxZKFPEngX1.InitEngine();
                        if (ApplicationVariables.AuthGroupId == 12)
                        {
                            AxZKFPEngX1.FPEngineVersion = "10";
                        }
                        else
                        {
                            AxZKFPEngX1.FPEngineVersion = "9";
                        }

                        // Handlers are removed before being added again, which keeps a single
                        // subscription when this method runs repeatedly.
                        AxZKFPEngX1.OnCapture -= new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(AxZKFPEngX1_OnCapture);
                        AxZKFPEngX1.OnFingerLeaving -= new EventHandler(AxZKFPEngX1_OnFingerLeaving);
                        AxZKFPEngX1.OnCapture += new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(AxZKFPEngX1_OnCapture);
                        AxZKFPEngX1.OnFingerLeaving += new EventHandler(AxZKFPEngX1_OnFingerLeaving);

                        // The previous cache is freed and a new one created, so each start holds
                        // only the current templates.
                        AxZKFPEngX1.FreeFPCacheDB(fpcHandle);
                        fpcHandle = AxZKFPEngX1.CreateFPCacheDB();

                        // Cache ids start at 1 and follow list order, so cache id n stands for
                        // oUser index n-1.
                        int count = 1;
                        System.Text.UTF8Encoding UTF8 = new System.Text.UTF8Encoding();
                        foreach (MemoryStream data in oUserPalmVein)
                        {
                            String RegTemplateStr;

                            byte[] UserPalVeinByte = data.ToArray();

                            // A template stored as Base64 text decodes to printable ASCII and is
                            // used as is. Any character outside 0x20..0x7E marks raw binary, which
                            // is Base64-encoded first. Both forms then go through
                            // FromBase64String, so the cache always receives raw bytes. Example:
                            // the text "QUJD" stays as it is and becomes the bytes 0x41 0x42 0x43.
                            RegTemplateStr = UTF8.GetString(UserPalVeinByte);
                            var isUTF8String = RegTemplateStr.Any(c => c < 0x20 || c > 0x7e);
                            if (isUTF8String)
                            {
                                RegTemplateStr = "";
                                RegTemplateStr = Convert.ToBase64String(UserPalVeinByte);
                            }

                            // RegTemplate keeps the last template converted, which is the only one
                            // when exactly one is loaded.
                            RegTemplate = Convert.FromBase64String(RegTemplateStr);
                            AxZKFPEngX1.AddRegTemplateToFPCacheDB(fpcHandle, count, RegTemplate);
                            count++;
                        }
                        AxZKFPEngX1.BeginCapture();

                        // FMatchType 1 verifies against that single template; 2 searches the cache
                        // for any other count.
                        if (oUserPalmVein.Count == 1)
                        {
                            FMatchType = 1;
                        }
                        else
                        {
                            FMatchType = 2;
                        }
                    }
                }

                if (ApplicationVariables.AuthGroupId == (int)AC_MachineType.SUPREMA) //Biomini User Integration
                {
                    try
                    {
                        initializeBiomnini();
                    }
                    catch (Exception ex)
                    {
                        // A failure starting the BioMini thread shows the resource message, queued
                        // on the dispatcher.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                        {
                            string errormsg = this.TryFindResource("errorUnabletoInitializefinger").ToString();
                            txtmsg.Text = errormsg;
                        });
                    }

                }
                else
                {
                    pvsApiIf = new PvsApiIfCtrl.PvsApiIf();
                    // Up to three initialization attempts are made. The first that returns 0 sets
                    // the prompt, counts the success, attaches the worker handlers and starts the
                    // worker if it is idle. Each failure shows errorUnabletoInitialize, and three
                    // failures leave that text on screen.
                    for (byte trycount = 0; trycount < 3; trycount++)
                    {
                        PvmInitialized = pvsApiIf.Initialize(APPKEY, update);

                        if (PvmInitialized == 0)
                        {
                            txtmsg.SetResourceReference(TextBlock.TextProperty, PvmInitilizeCount != 0 ?
                                                  "placeuserpalmonsensor" : "placepalmonsensor");

                            PvmInitilizeCount++;
                            Verify_bkWorker.DoWork += new DoWorkEventHandler(Verify_bkWorker_DoWork);
                            Verify_bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Verify_bkWorker_RunWorkerCompleted);
                            if (!Verify_bkWorker.IsBusy)
                                Verify_bkWorker.RunWorkerAsync();
                            break;
                        }
                        else
                        {
                            txtmsg.SetResourceReference(TextBlock.TextProperty, "errorUnabletoInitialize");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region "fingerprint"
        /// <summary>
        /// Handle the event triggered when the finger print template is captured
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AxZKFPEngX1_OnCapture(object sender, AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEvent e)
        {
            // Only successful captures are matched; failed ones are ignored.
            if (e.actionResult)
            {
                VerTemplate = e.aTemplate;
                int Score = 0;
                int FPCResultScore = 0;
                // Thresholds are set on every capture: 10 for one-to-one verification and 360 for
                // cache identification.
                AxZKFPEngX1.OneToOneThreshold = 10;
                AxZKFPEngX1.Threshold = 360;//Higher is secured


                if (FMatchType == 1)
                {
                    bool VDT = false;
                    // Single-template verification compares the probe with RegTemplate. A match
                    // reports index 0, handles the result, and then removes both capture handlers.
                    if (AxZKFPEngX1.VerFinger(ref RegTemplate, e.aTemplate, false, ref VDT))
                    {
                        PvmSuccess = 0;
                        RecordNo = 0;
                        processdataafterscan();
                        AxZKFPEngX1.OnCapture -= new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(AxZKFPEngX1_OnCapture);
                        AxZKFPEngX1.OnFingerLeaving -= new EventHandler(AxZKFPEngX1_OnFingerLeaving);

                    }
                }
                if (FMatchType == 2)
                {
                    // The search returns a 1-based cache id, or -1 for no match. Both branches
                    // below turn an id into id-1: id 1 becomes 0 and id 4 becomes 3, matching the
                    // oUser index.
                    IndexID = AxZKFPEngX1.IdentificationInFPCacheDB(fpcHandle, VerTemplate, ref Score, ref FPCResultScore);

                    if (IndexID != -1)
                    {
                        PvmSuccess = 0;
                        if (IndexID == 1)
                            IndexID = 0;
                        else
                            IndexID--;
                        RecordNo = IndexID;

                        processdataafterscan();
                        AxZKFPEngX1.OnCapture -= new AxZKFPEngXControl.IZKFPEngXEvents_OnCaptureEventHandler(AxZKFPEngX1_OnCapture);
                        AxZKFPEngX1.OnFingerLeaving -= new EventHandler(AxZKFPEngX1_OnFingerLeaving);

                    }
                    else
                    {
                        // On no match the handlers stay attached and the failure text is shown.
                        string message = this.TryFindResource("UnabeletoIdentifyFinger").ToString();
                        txtmsg.Text = message;
                    }
                }
            }
        }

        /// <summary>
        /// Waits one second on the thread raising the event when the finger leaves the sensor.
        /// </summary>
        void AxZKFPEngX1_OnFingerLeaving(object sender, EventArgs e)
        {
            System.Threading.Thread.Sleep(1000);
        }

        #endregion
        #region "xprocess"
        /// <summary>
        /// Process the Data after scan the finger
        /// </summary>
        private void processdataafterscan()
        {
            // Renders a fingerprint or realtime-log match like the palm vein completion handler,
            // but adds a tenant check. A non-User record must have field 8 equal to TenantId, or
            // UnabeletoAppointment is shown. A matched member sets UserFinger so the next prompt
            // asks for the user. The sensor is then restarted unless the result is a 1:n second
            // step outside memberuser attendance.
            bool isfailed = false;
            if (PvmSuccess == 0)
            {
                if (RecordNo != null)
                {
                    if (((string[])oUser[RecordNo.Value])[0] == "User")
                    {
                        // A User match clears UserFinger, so a later pass prompts for a member
                        // again.
                        UserFinger = false;
                        if (Convert.ToString(((string[])oUser[RecordNo.Value])[2]).ToLower() != "false")
                        {
                            brdappt_att_3.Visibility = btnnext.Visibility = Visibility.Visible;
                            txtRegistration.Visibility = mdeSensorVideo.Visibility =
                                txtmsg.Visibility = lblstep.Visibility = lbl1to1.Visibility = lbl1toG.Visibility = lbl1toN.Visibility = ucKeypad.Visibility = Visibility.Hidden;

                            lblUserName.Text = ((string[])oUser[RecordNo.Value])[3];
                            txtUserprofile.Text = ((string[])oUser[RecordNo.Value])[0];
                            txtUserregid.Text = ((string[])oUser[RecordNo.Value])[1];
                            txtUserdepartment.Text = ((string[])oUser[RecordNo.Value])[6];
                            brdappt_att_2.Width = 728;
                            lblUserId.Text = ((string[])oUser[RecordNo.Value])[11];
                            //preparing imagw view
                            string picturePath = ((string[])oUser[RecordNo.Value])[12];
                            string userProfile = ((string[])oUser[RecordNo.Value])[8];
                            Assembly dll = Assembly.GetEntryAssembly();
                            string basePath = System.IO.Path.GetDirectoryName(dll.Location);
                            string imgPath = string.Empty;
                            if (!string.IsNullOrEmpty(picturePath))
                            {
                                imgPath = basePath + picturePath;//checks in the local first
                                if (System.IO.File.Exists(imgPath))
                                {
                                    try
                                    {
                                        //Image read with filestream to avoid locking the file
                                        System.IO.BinaryReader br = new System.IO.BinaryReader(new FileStream(imgPath, System.IO.FileMode.Open, System.IO.FileAccess.Read));
                                        br.BaseStream.Position = 0;
                                        byte[] result = br.ReadBytes(Convert.ToInt32(br.BaseStream.Length));
                                        br.Close();
                                        BitmapImage bitmapimage = new BitmapImage();
                                        bitmapimage.BeginInit();
                                        bitmapimage.StreamSource = new System.IO.MemoryStream(result);
                                        bitmapimage.EndInit();
                                        imgUser.Source = bitmapimage;
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                else
                                { }
                            }
                            else
                            { }
                        }
                    }
                    else
                    {
                        string proPic = ((string[])oUser[RecordNo.Value])[12];
                        string userType = ((string[])oUser[RecordNo.Value])[8];
                        // Member records belonging to another tenant are refused.
                        if (userType == ApplicationVariables.TenantId.ToString())
                        {
                            UserFinger = true;
                            mdeSensorVideo.Width = 150;
                            mdeSensorVideo.Height = 113;
                            txtmsg.Width = 506;
                            brdappt_att_2.Visibility = Visibility.Visible;
                            lblmembername.Text = ((string[])oUser[RecordNo.Value])[3];
                            txtmemberid.Text = ((string[])oUser[RecordNo.Value])[11];
                            txtprofile.Text = ((string[])oUser[RecordNo.Value])[0];
                            txtregid.Text = ((string[])oUser[RecordNo.Value])[1];
                            txtclientrep.Text = ((string[])oUser[RecordNo.Value])[10];
                            txtmsg.SetResourceReference(TextBlock.TextProperty, ApplicationVariables.CurrentVerificationMode.ToLower() == "1:g" ? "Info_1tog" : "Info_1to1");
                            txtRegistration.IsEnabled = true;
                            ucKeypad.IsEnabled = true;
                            if (!string.IsNullOrEmpty(proPic))
                            {
                                //==============Pics Path Changed to Root Directory================
                                try
                                {
                                    Uri memImgSource = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower()) + Convert.ToString(proPic));
                                    imgMember.Source = new BitmapImage(memImgSource);
                                }
                                catch (Exception ex)
                                { }
                            }
                            if (ApplicationVariables.Appointment_Attendance.ToLower() == "member")
                            {
                                btnnext.Visibility = Visibility.Visible;
                                lbl1to1.Visibility = lbl1toG.Visibility = lbl1toN.Visibility = Visibility.Hidden;
                                txtRegistration.Visibility = mdeSensorVideo.Visibility = txtmsg.Visibility = lblstep.Visibility = Visibility.Hidden;
                                brdappt_att_2.Width = 728;
                                ucKeypad.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                txtmsg.Margin = new Thickness { Left = 18, Top = 110, Right = 0, Bottom = 0 };//to center the idle text
                                lblstep.SetResourceReference(ContentControl.ContentProperty, "step2");
                                lblstep.Margin = new Thickness { Left = 21, Top = 80, Right = 0, Bottom = 0 };
                                txtRegistration.Text = string.Empty;
                                txtmsg.Height = 30;
                                if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:n")
                                {
                                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                                    {
                                        ClientWrapper.Verify_StaffDataExist(txtRegistration.Text, AccessControl_V2_Controller.Common.Common.VerificatinoMode.VERIFICATION, ref oUser, ref oUserPalmVein);
                                    });
                                    txtmsg.Height = 100; //to center the idle text
                                }
                            }
                            isfailed = true;
                            txtRegistration.Focus();
                        }
                        else
                        {
                            txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabeletoAppointment");
                            // Blocks the UI thread for 2 seconds so the refusal stays visible
                            // before the sensor restarts below.
                            System.Threading.Thread.Sleep(2000);
                        }
                    }
                }
                else
                {
                    // No match: the failure text is shown and the refresh timer restarts the
                    // sensor once after RefreshPalmTimer seconds.
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabeletoIdentifyFinger");
                    isfailed = false;
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromSeconds(Convert.ToDouble(ConfigurationManager.AppSettings["RefreshPalmTimer"]));
                    timer.Tick += new EventHandler(timer_Tick);
                    timer.Start();
                }
            }
            else
            {
                if (!isfromlabel)
                {
                    txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabeletoIdentifyFinger");
                    isfailed = false;
                }
                else
                { txtmsg.SetResourceReference(TextBlock.TextProperty, "UnabeletoIdentifyFinger"); }
            }
            // Sensors are released, then restarted. Step 2 of 1:n memberuser attendance waits 3
            // seconds first through threadSleep. A 1:n step 2 in other attendance types stays
            // stopped. Every other outcome restarts at once.
            DisposePvm();
            DisposeBiomini();
            #region "1toN- Start the background worker if the mode is retry"
            //To avoid visibility/disability problem of the Registration screen
            if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:n" & isfailed)
            {
                txtRegistration.Visibility = Visibility.Hidden;
                if (ApplicationVariables.Appointment_Attendance.ToLower() == "memberuser")
                {
                    threadSleep = true;
                    palmveinMachineInitialization();
                }
                else { threadSleep = false; }
            }
            else palmveinMachineInitialization();
            #endregion
            if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:g" & !isfailed)
            {
                txtmsg.Height = 85;
                txtmsg.TextWrapping = TextWrapping.NoWrap;//avoid word wrap to support Enquiry
            }
        }
        /// <summary>
        /// Shows the failure text, waits 2 seconds on the calling thread, then shows the
        /// place-finger prompt. Both updates are queued on txtmsg's dispatcher, so it can be called
        /// off the UI thread. If it is called on the UI thread, the sleep runs before either update
        /// is applied.
        /// </summary>
        private void SetMessageLabel()
        {
            txtmsg.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
            {
                string message = this.TryFindResource("UnabeletoIdentifyFinger").ToString();
                txtmsg.Text = message;
            });
            Thread.Sleep(2000);
            txtmsg.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
            {
                string message = this.TryFindResource("placefingeronsensor").ToString();
                txtmsg.Text = message;
            });
        }
        /// <summary>
        /// Handles a device event log pointer. It reads a BS2Event from unmanaged memory and takes
        /// its userID bytes as UTF-8 with trailing nulls removed. It then looks for an oUser record
        /// whose field 11 equals that id without its first character. A hit sets RecordNo and
        /// queues processdataafterscan; no hit, an empty id or a null pointer shows the failure
        /// text.
        /// </summary>
        private void Apptmt_attend_RealtimeLogReceived(uint deviceID, IntPtr log)
        {

            if (!(log == System.IntPtr.Zero))
            {
                int RecordIndex = 0;
                bool IsRecordFound = false;
                BS2Event evt = (BS2Event)Marshal.PtrToStructure(log, typeof(BS2Event));
                String bs2Id = System.Text.Encoding.UTF8.GetString(evt.userID).TrimEnd('\0');

                if (!string.IsNullOrEmpty(bs2Id))
                {
                    foreach (string[] rec in oUser)
                    {
                        // Example: the device id "X1234" is compared as "1234", and a
                        // one-character id is compared as an empty string.
                        if (rec[11] == bs2Id.Substring(1, bs2Id.Length - 1))
                        {
                            RecordNo = RecordIndex;
                            IsRecordFound = true;
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                            {
                                processdataafterscan();
                            });
                            break;
                        }
                        else
                        {
                            IsRecordFound = false;
                        }
                        // RecordIndex counts the records visited, so RecordNo equals the position
                        // in oUser.
                        RecordIndex++;
                    }
                    if (!IsRecordFound)
                        SetMessageLabel();
                }
                else
                {
                    SetMessageLabel();
                }

            }
            else
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                {
                    txtmsg.SetResourceReference(TextBox.TextProperty, "UnabeletoIdentifyFinger");
                });
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Starts BiominiFinger on a new background thread, so an open capture loop does not keep
        /// the process alive. The thread is kept in a field so DisposeBiomini can abort it.
        /// </summary>
        private void initializeBiomnini()
        {
            try
            {
                FingerSearchThread = new Thread(() =>
                {
                    BiominiFinger();
                });
                FingerSearchThread.IsBackground = true;
                FingerSearchThread.Start();
            }
            catch (Exception ex)
            {
                string errormsg = this.TryFindResource("errorUnabletoInitializefinger").ToString();
                txtmsg.Text = errormsg;
            }
        }

        /// <summary>
        /// Capture loop on the background thread. After a prompt, it initializes the scanner
        /// manager and captures from the first scanner until an outcome ends the loop. Each stored
        /// template is split into two 384-byte halves, and both are tried against the extracted
        /// probe. A refused member, no match or a failed capture repeats the loop. A match queues
        /// processdataafterscan and leaves, and so does a failed extraction.
        /// </summary>
        private void BiominiFinger()
        {
            try
            {
                if (UserFinger)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                    {
                        string userMessage = this.TryFindResource("placeuserfingersensor").ToString();
                        txtmsg.Text = userMessage;
                    });
                }
                else
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                    {
                        string memberMessage = this.TryFindResource("placememberfingersensor").ToString();
                        txtmsg.Text = memberMessage;
                    });
                }

                m_ScannerManager.Init();
                m_ScannerManager.ScannerEvent += new UFS_SCANNER_PROC(ScannerEvent);
                // With no scanner attached, the error text is shown and the manager is released.
                if (m_ScannerManager.Scanners.Count > 0)
                {
                    while (true)
                    {
                        UFScanner Scanner = new UFScanner();
                        Scanner = m_ScannerManager.Scanners[0];
                        // The first scanner is also stored in GlobleVariables.Scanner.
                        GlobleVariables.Scanner = Scanner;
                        Scanner.TemplateSize = MAX_TEMPLATE_SIZE;
                        bool Vdt = false;
                        bool isTenantMismatch = false;
                        // The capture buffer is cleared before each single-image capture.
                        Scanner.ClearCaptureImageBuffer();
                        UFS_STATUS x = Scanner.CaptureSingleImage();
                        if (x == UFS_STATUS.UFS_OK)
                        {
                            byte[] aTemplate = new byte[MAX_TEMPLATE_SIZE];
                            int nTemplateSize;
                            int nEnrollQuality;
                            // Extracts up to 384 bytes; the actual size and the quality come back
                            // through out parameters.
                            UFS_STATUS ufsStatus = Scanner.ExtractEx(MAX_TEMPLATE_SIZE, aTemplate, out nTemplateSize, out nEnrollQuality);
                            if (ufsStatus == UFS_STATUS.UFS_OK)
                            {
                                // The probe goes into IdentifyInit once. Each IdentifyNext then
                                // compares one stored template and sets Vdt when it matches.
                                m_Matcher.IdentifyInit(aTemplate, nTemplateSize);
                                for (int i = 0; i < oUserPalmVein.Count; i++)
                                {
                                    try
                                    {
                                        // The stored stream holds Base64 text that must decode to
                                        // at least 768 bytes, since the halves at offsets 0 and
                                        // 384 are copied. Shorter data throws in Array.Copy; the
                                        // empty catch skips that record and the loop moves on.
                                        string UserPalVein = System.Text.Encoding.UTF8.GetString(((System.IO.MemoryStream)oUserPalmVein[i]).ToArray());
                                        byte[] usertemlate = System.Convert.FromBase64String(UserPalVein);
                                        byte[] data1 = new byte[MAX_TEMPLATE_SIZE];
                                        byte[] data2 = new byte[MAX_TEMPLATE_SIZE];
                                        System.Array.Copy(usertemlate, 0, data1, 0, MAX_TEMPLATE_SIZE);
                                        System.Array.Copy(usertemlate, MAX_TEMPLATE_SIZE, data2, 0, MAX_TEMPLATE_SIZE);
                                        UFM_STATUS x1 = m_Matcher.IdentifyNext(data1, MAX_TEMPLATE_SIZE, out Vdt);
                                        if (x1 == UFM_STATUS.UFM_OK && Vdt)
                                        {
                                            RecordNo = i;
                                            string prof = ((string[])oUser[RecordNo.Value])[0];
                                            string userType = ((string[])oUser[RecordNo.Value])[8];

                                            // Only the profiles "Member" and "member" face the
                                            // tenant check, where field 8 must equal TenantId.
                                            if (prof == "Member" || prof == "member")
                                            {
                                                if (userType != ApplicationVariables.TenantId.ToString())
                                                {
                                                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                                                    {
                                                        string error = this.TryFindResource("UnabeletoAppointment").ToString();
                                                        txtmsg.Text = error;
                                                    });
                                                    // A refused member aborts capture, and the outer
                                                    // loop starts again with a fresh capture.
                                                    Scanner.AbortCapturing();
                                                    isTenantMismatch = true;
                                                    break;
                                                }
                                            }
                                            // Normal priority queues processdataafterscan ahead of
                                            // the Background-priority message updates.
                                            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)delegate
                                            {
                                                processdataafterscan();
                                            });
                                            break;
                                        }
                                        else
                                        {
                                            x1 = m_Matcher.IdentifyNext(data2, MAX_TEMPLATE_SIZE, out Vdt);
                                            if (x1 == UFM_STATUS.UFM_OK && Vdt)
                                            {
                                                RecordNo = i;
                                                string prof = ((string[])oUser[RecordNo.Value])[0];
                                                string userType = ((string[])oUser[RecordNo.Value])[8];

                                                if (prof == "Member" || prof == "member")
                                                {
                                                    if (userType != ApplicationVariables.TenantId.ToString())
                                                    {
                                                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                                                        {
                                                            string error = this.TryFindResource("UnabeletoAppointment").ToString();
                                                            txtmsg.Text = error;
                                                        });
                                                        Scanner.AbortCapturing();
                                                        isTenantMismatch = true;
                                                        break;
                                                    }
                                                }
                                                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)delegate
                                                {
                                                    processdataafterscan();
                                                });
                                                break;
                                            }

                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                if (isTenantMismatch)
                                    continue;
                                // Vdt holds the result of the last comparison, so false means no
                                // template matched.
                                if (Vdt != true)
                                {
                                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                                    {
                                        string message = this.TryFindResource("UnabeletoIdentifyFinger").ToString();
                                        txtmsg.Text = message;
                                    });
                                    continue;
                                }
                            }
                            // Reached after a match or a failed extraction; either one ends the
                            // thread.
                            break;
                        }
                        else
                        {
                            // On a failed capture, the current prompt is shown again and capturing
                            // is aborted before the next try.
                            if (UserFinger)
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                                {
                                    string userMessage = this.TryFindResource("placeuserfingersensor").ToString();
                                    txtmsg.Text = userMessage;
                                });
                            }
                            else
                            {
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                                {
                                    string memberMessage = this.TryFindResource("placememberfingersensor").ToString();
                                    txtmsg.Text = memberMessage;
                                });
                            }
                            Scanner.AbortCapturing();
                        }
                    }
                }
                else
                {
                    // Without a scanner, the error text is shown and the manager is uninitialized.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
                    {
                        string message = this.TryFindResource("errorUnabletoInitializefinger").ToString();
                        txtmsg.Text = message;
                    });
                    m_ScannerManager.Uninit();
                    m_ScannerManager.ScannerEvent -= ScannerEvent;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// True when field 8 of record RecordNo, parsed as an integer, equals TenantId. RecordNo
        /// must be non-null and field 8 numeric, or this throws.
        /// </summary>
        private bool TenantVerify()
        {
            return Convert.ToInt32(((string[])oUser[RecordNo.Value])[8]) == ApplicationVariables.TenantId ? true : false;
        }

        /// <summary>
        /// Shows the guidance of the palm vein sensor and plays the matching video
        /// </summary>
        private int update(uint state, PvsApiIfCtrl.PvsApiIfGuiMessage message, PvsApiIfCtrl.PvsSilhouetteInfo silhouetteInfo)
        {
            // Guidance callback given to pvsApiIf.Initialize. When state is not 1, the message
            // code becomes an English prompt; when state is 1 the prompt stays empty and the text
            // clears. The text is set through txtmsg's dispatcher, so the callback may come from
            // any thread. The four direction prompts also start their guidance video. The callback
            // always returns 0.
            string msg = "";
            if (state != 1)
            {
                // Example: code 6 has no PalmGuiMessage member and falls to the default prompt.
                // Codes 15 and 16 share the keep-still text.
                switch ((PalmGuiMessage)message)
                {
                    case PalmGuiMessage.None:
                        msg = "-";
                        break;
                    case PalmGuiMessage.KeepStill:
                        msg = "Please don't move your palm.";
                        break;
                    case PalmGuiMessage.PlaceProperly:
                        msg = "Please place your palm properly.";
                        break;
                    case PalmGuiMessage.MoveCloser:
                        msg = "Please bring your palm closer to sensor.";
                        break;
                    case PalmGuiMessage.TooClose:
                        msg = "Palm is too close to the sensor.";
                        break;
                    case PalmGuiMessage.Processing:
                        msg = "Processing your palm template.";
                        break;
                    case PalmGuiMessage.FirstRegistrationSuccessful:
                        msg = "1st registration successful";
                        break;
                    case PalmGuiMessage.MoveLeft:
                        msg = "Please move your palm to the left";
                        break;
                    case PalmGuiMessage.MoveRight:
                        msg = "Please move your palm to the right";
                        break;
                    case PalmGuiMessage.MoveForward:
                        msg = "Please move your palm forward.";
                        break;
                    case PalmGuiMessage.MoveBack:
                        msg = "Please move your palm back.";
                        break;
                    case PalmGuiMessage.PlaceVertically:
                        msg = "Please place your palm vertically.";
                        break;
                    case PalmGuiMessage.PlaceVerticallyTilted:
                        msg = "Please place your palm vertically.";
                        break;
                    case PalmGuiMessage.OpenFingers:
                        msg = "Please open your fingers.";
                        break;
                    case PalmGuiMessage.HoldStill:
                    case PalmGuiMessage.HoldSteady:
                        msg = "Please don't move your palm.";
                        break;
                    default:
                        msg = "Place your palm on the sensor";
                        break;
                }
            }
            StringBuilder sbMsgBuf = new StringBuilder();
            sbMsgBuf.Append(msg);
            txtmsg.Dispatcher.BeginInvoke(DispatcherPriority.Background, (MethodInvoker)delegate
            {
                txtmsg.Text = sbMsgBuf.ToString();
                // Videos are chosen by comparing the final text, so a change to a prompt string
                // above needs the matching check here changed too.
                if (msg == "Please move your palm forward.")
                    videofilepath("fb.wmv");
                else if (msg == "Please move your palm back.")
                    videofilepath("bf.wmv");
                else if (msg == "Please move your palm to the right")
                    videofilepath("lr.wmv");
                else if (msg == "Please move your palm to the left")
                    videofilepath("rl.wmv");
            });
            return 0;
        }

        /// <summary>
        /// Opens appmt_attend_crt_ext with the member and user details copied from this page, then
        /// navigates to it. isLoaded on the new page is true only when the click was replayed from
        /// the twin. A real click is replayed on the twin's next button so both windows navigate.
        /// </summary>
        private void btnnext_Click(object sender, RoutedEventArgs e)
        {
            appmt_attend_crt_ext newappmt = new appmt_attend_crt_ext();
            newappmt.lblmembername.Text = lblmembername.Text;
            newappmt.txtmtype.Text = txtprofile.Text;
            newappmt.txtregid.Text = txtregid.Text;
            newappmt.txtclientrep.Text = txtclientrep.Text;
            newappmt.lblmemberid.Text = txtmemberid.Text;
            newappmt.imgMember.Source = imgMember.Source;
            newappmt.isLoaded = e is RaiseRoutedEventArgs;
            //show user info
            newappmt.lblUserName.Text = lblUserName.Text;
            newappmt.txturegid.Text = txtUserregid.Text;
            newappmt.txtdepartment.Text = txtUserdepartment.Text;
            newappmt.lblUserId.Text = lblUserId.Text;
            newappmt.imgUser.Source = imgUser.Source;

            NavigationService.Navigate(newappmt);
            //handle memberuser & memberuser in tenant
            if (!(e is RaiseRoutedEventArgs))
            {
                if (winInactive != null)
                {
                    if (this.winInactive.Tag != this.winActive.Tag)
                    {
                        apptmt_attend appmt_wall = ((WinMaster)winInactive).frmContent.Content as apptmt_attend;
                        if (appmt_wall != null)
                        {
                            appmt_wall.btnnext.RaiseEvent(new RaiseRoutedEventArgs(Button.ClickEvent,true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In 1:g, numeric-pad digits build ival and show the letter at that 1-based position.
        /// "0"+"1" gives 1, which is 'A'; then "2" makes 12, which is 'L'; then "3" makes 123,
        /// which exceeds 26, so the box and ival reset. Backspace also resets. Return submits only
        /// while the submit button is visible.
        /// </summary>
        private void txtRegistration_KeyUp(object sender, KeyEventArgs e)
        {
            if (ApplicationVariables.CurrentVerificationMode.ToLower() == "1:g")
            {
                if (e.Key == Key.NumPad0 || e.Key == Key.NumPad1 || e.Key == Key.NumPad2 || e.Key == Key.NumPad3 || e.Key == Key.NumPad4 ||
                    e.Key == Key.NumPad5 || e.Key == Key.NumPad6 || e.Key == Key.NumPad7 || e.Key == Key.NumPad8 || e.Key == Key.NumPad9)
                {
                    ival += numval.Where(o => o.Value == e.Key.ToString()).FirstOrDefault().Key.ToString();
                    if (Convert.ToInt32(ival) > 26 || txtRegistration.Text == "0")
                    {
                        this.txtRegistration.Text = string.Empty;
                        ival = "0";
                        return;
                    }
                    else
                    {
                        this.txtRegistration.Text = Convert.ToChar(64 + Convert.ToInt32(ival)).ToString();
                        this.txtRegistration.CaretIndex = 1;
                    }
                }
                else if (e.Key == Key.Back)
                {
                    this.txtRegistration.Text = string.Empty;
                    ival = "0";
                }
            }

            if (e.Key == Key.Return && this.txtRegistration.ButtonVisibility == Visibility.Visible)
                txtRegistration_Click(txtRegistration, new RoutedEventArgs());
        }

        /// <summary>
        /// Detaches the worker handlers and cancels and terminates pvsApiIf, but only when the last
        /// initialization returned 0. Each call removes one pair of handlers, matching the pair
        /// that each successful initialization adds.
        /// </summary>
        private void DisposePvm()
        {
            if (PvmInitialized == 0)
            {
                Verify_bkWorker.DoWork -= new DoWorkEventHandler(Verify_bkWorker_DoWork);
                Verify_bkWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(Verify_bkWorker_RunWorkerCompleted);
                if (pvsApiIf != null)
                {
                    pvsApiIf.Cancel();
                    pvsApiIf.Terminate();
                }
            }
        }

        /// <summary>
        /// Aborts the capture thread if one was started, then uninitializes the scanner manager and
        /// removes ScannerEvent. The null check lets it run before any thread exists.
        /// </summary>
        private void DisposeBiomini()
        {
            if (FingerSearchThread != null)
            {
                FingerSearchThread.Abort();
            }
            m_ScannerManager.Uninit();
            m_ScannerManager.ScannerEvent -= ScannerEvent;
        }

        #region "Pin Code Fetch from Palmetrix"
        /// <summary>
        /// Function to fetch login details from palmetrix
        /// </summary>
        private void CallPinFromPalmetrix()
        {
            try
            {
                // Opens the configured serial port at 9600 baud, 8 data bits, no parity and one
                // stop bit, with rtbDisplayData as the display target. It then sends the fixed
                // request command. Replies appear in rtbDisplayData, whose TextChanged handler
                // turns them into an ID letter. Any failure shows a message box whatever
                // ScreenOption says.
                turnComm.BaudRate = "9600";
                turnComm.DataBits = "8";
                turnComm.Parity = "None";
                turnComm.PortName = ApplicationVariables.PortName;
                turnComm.StopBits = "One";
                turnComm.DisplayName = rtbDisplayData;
                turnComm.OpenPort();
                turnComm.WriteData("$N");
                rtbDisplayData.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error from palmetrix command : " + ex.ToString());
            }
        }
        #endregion
    }

}
