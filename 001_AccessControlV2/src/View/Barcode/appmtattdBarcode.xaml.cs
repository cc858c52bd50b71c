/*
 * Runs a two-step card check for appointment attendance. A card value can arrive in five ways:
 * typed and confirmed with Enter, from a serial reader, from a Mifare read button, through
 * RaiseEsslEvent, or from an attendance terminal whose log is polled every two seconds. Each path
 * ends in Data_Received or Data_ReceivedOnCardRead. Both look the value up through
 * ClientWrapper.Verify_DataExist into oMember and fill either the member panel or the user panel.
 * Both then lock the input box and start a three-second timer that restores the prompt. The step
 * label decides the lookup type: "Step 1" looks up Member and any other value looks up Staff.
 * btnnext_Click copies the collected fields to the next page. Page_Loaded opens the serial port
 * and the terminal, and Page_Unloaded releases them.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.IO.Ports;
using AccessControl_V2.Helpers;
using System.Configuration;
using System.Collections;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Media;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.Common;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2.Controls;
using System.Data.OleDb;
using AccessControl_V2.View.AppointmentAttendance.MemberNStaff;
using Suprema;
using System.Windows.Interop;
using AccessControl_V2.Entity;
using zkemkeeper;
using System.Windows.Media.Animation;

#endregion


namespace AccessControl_V2.View.Barcode
{
    /// <summary>
    /// Interaction logic for appmtattdBarcode.xaml
    /// </summary>
    public partial class appmtattdBarcode : Page
    {
        #region Private Members

        /// <summary>
        /// Passed by ref to Ac_MemberProductinfo_Checkin in DisplayFormThread, which may change it.
        /// </summary>
        public bool timestampstatus=false;
        /// <summary>
        /// The three-second reset timer used by Data_Received, btnclick_Click and
        /// DisplayFormThread. Each use creates a new instance in this field, so Page_Unloaded can
        /// stop only the most recent one.
        /// </summary>
        private DispatcherTimerClass timer;
        /// <summary>
        /// Created with a five-second interval in the constructor but not started there.
        /// Data_ReceivedOnCardRead replaces it with three-second instances, and Page_Unloaded stops
        /// whichever instance it holds.
        /// </summary>
        private DispatcherTimerClass popupTimer;
        /// <summary>
        /// Terminal SDK object. SwipeMachineInitialization connects it and polls its log, and
        /// Page_Unloaded disconnects it.
        /// </summary>
        public CZKEMClass axCZKEM1 = new CZKEMClass();

        private System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
        /// <summary>
        /// Filled by ref from the check-in call in DisplayFormThread.
        /// </summary>
        private List<Ac_AccessVerification> Ac_AccessVerificationCollection = new List<Ac_AccessVerification>();
        private List<Ac_MemberTimeStamp> Ac_MemberTimeStampCollection = new List<Ac_MemberTimeStamp>();

        /// <summary>
        /// Collects serial chunks in port_DataReceived until a timer tick clears it, so each lookup
        /// sees everything read since the last reset.
        /// </summary>
        private string barvalue = string.Empty;
        /// <summary>
        /// Bound as the DataContext of grdMain, and port_DataReceived writes each raw serial chunk
        /// to its GetData.
        /// </summary>
        private barcodeData barcodecls = new barcodeData();
        /// <summary>
        /// Captured on the thread that constructs the page, so the serial handler can post work
        /// back to that thread.
        /// </summary>
        private System.Windows.Threading.Dispatcher _mainDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Holds the lookup result. Only the first entry is read, cast to string[]. Index 0 holds
        /// the profile ("User" selects the user panel), 1 the registration id, 3 the name, 6 the
        /// department, 10 the client representative, 11 the id and 12 the image path.
        /// </summary>
        public ArrayList oMember = new ArrayList();
        /// <summary>
        /// Unopened placeholder until openSerialPort replaces it. Page_Unloaded checks IsOpen
        /// before closing it.
        /// </summary>
        private SerialPort comport = new SerialPort();
        /// <summary>
        /// Reused for each validation popup. It is cleared before the key "barcoderfv" is added, so
        /// the popup shows just that key.
        /// </summary>
        List<string> ErrorList = new List<string>();
        AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();


        #endregion

        #region Private Properties

        /// <summary>
        /// True when the configured port name equals the DefaultPort app setting. In that case
        /// Page_Loaded does not open a serial port.
        /// </summary>
        private bool defaultPort
        {
            get
            {
                return (ApplicationVariables.PortName == ConfigurationManager.AppSettings["DefaultPort"].ToString());
            }
        }
        /// <summary>
        /// Handed to each DispatcherTimerClass as its InActiveWin.
        /// </summary>
        private System.Windows.Window winInActive
        {
            get
            {
                return (AccessControl_V2.Helpers.Common.getInactiveWindow());
            }
        }
        /// <summary>
        /// Handed to each DispatcherTimerClass as its ActiveWin.
        /// </summary>
        private WinMaster winActive
        {
            get
            {
                return (AccessControl_V2.Helpers.Common.getActiveWindow());
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public appmtattdBarcode()
        {
            InitializeComponent();
            // Binds the grid to barcodecls, the same object the serial handler updates.
            grdMain.DataContext = barcodecls;
            // Attached before Focus() so the focus colours are already applied on the first focus.
            txtRegistration.GotFocus += new RoutedEventHandler(txtRegistration_GotFocus);
            txtRegistration.Focus();
            txtmsg.Text = "Place member card on machine";
            // The manual read button appears only when the reader type is "mifare reader". The
            // comparison is lowercased, so the case used in the setting does not matter.
            if (ApplicationVariables.ReaderType.ToLower() == "mifare reader")
            {
                btnclick.Visibility = System.Windows.Visibility.Visible;
            }
            // Creating the timer here means popupTimer is never null when Page_Unloaded stops it,
            // even if no card was read.
            popupTimer = new DispatcherTimerClass();
            popupTimer.ActiveWin = winActive;
            popupTimer.InActiveWin = winInActive;
            popupTimer.Interval = TimeSpan.FromSeconds(5);
            popupTimer.Tick += new EventHandler(popuptimer_Tick);
        }

        #endregion
        #region Controls Events
        /// <summary>
        /// Entry point for an external reader event. Only UserId is used; IpAddress and AccessState
        /// are ignored. Invoke blocks the caller until the UI thread has handled the read.
        /// </summary>
        public void RaiseEsslEvent(string UserId, string IpAddress, int AccessState)
        {
            string UserID = UserId;

            this.Dispatcher.Invoke(
                new Action(() => { Data_ReceivedOnCardRead(UserID); }));
        }
        /// <summary>
        /// Called by the swipe poll, which already runs on the UI thread, so Invoke runs the
        /// handler straight away. Only the enroll number is used.
        /// </summary>
        private void axCZKEM1_OnAttTransactionEx(string sEnrollNumber, int iIsInValid, int iAttState, int iVerifyMethod, int iYear, int iMonth, int iDay, int iHour, int iMinute, int iSecond, int iWorkCode)
        {
            string UserId = sEnrollNumber;
            this.Dispatcher.Invoke(
                 new Action(() => { Data_ReceivedOnCardRead(UserId); }));
        }

        /// <summary>
        /// Handle text box lost focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRegistration_LostFocus(object sender, RoutedEventArgs e)
        {
            //Do Nothing
        }

        /// <summary>
        /// Handle text box got focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRegistration_GotFocus(object sender, RoutedEventArgs e)
        {
            // Applies a grey border and a light background whenever the box gains focus.
            TextBox txtSender = (TextBox)sender;
            txtSender.BorderBrush = converter.ConvertFromString("#D4D4D4") as System.Windows.Media.Brush;
            txtSender.Background = converter.ConvertFromString("#F6F6F6") as System.Windows.Media.Brush;

        }
        /// <summary>
        /// Copies the member panel (filled at step 1) and the user panel (filled at step 2) onto a
        /// new appmt_attend_crt_ext page and navigates to it. isLoaded is true only when the event
        /// arrives as RaiseRoutedEventArgs.
        /// </summary>
        private void btnnext_Click(object sender, RoutedEventArgs e)
        {
            appmt_attend_crt_ext appmtmap = new appmt_attend_crt_ext();
            appmtmap.lblmembername.Text = lblmembername.Text;
            appmtmap.txtmtype.Text = txtprofile.Text;
            appmtmap.txtregid.Text = txtregid.Text;
            appmtmap.txtclientrep.Text = txtclientrep.Text;
            appmtmap.lblmemberid.Text = txtmemberid.Text;
            appmtmap.imgMember.Source = imgMember.Source;
            appmtmap.isLoaded = e is AccessControl_V2.Helpers.RaiseRoutedEventArgs ? true : false;
            appmtmap.lblUserName.Text = lblUserName.Text;
            appmtmap.txturegid.Text = txtUserregid.Text;
            appmtmap.txtdepartment.Text = txtUserdepartment.Text;
            appmtmap.lblUserId.Text = lblUserId.Text;
            appmtmap.imgUser.Source = imgUser.Source;
            NavigationService.Navigate(appmtmap);
        }

        private void Data_Received(string barcodeval)
        {
            // If any of '?', '%' or '/' is present, the code keeps the text after the last '/' and
            // removes every '?'. For example, "%AB/12345?" becomes "12345", and "%123?" (no '/',
            // so LastIndexOf gives -1 and Substring(0) keeps everything) becomes "%123".
            if (!(barcodeval.IndexOfAny("?%/".ToCharArray()) == -1))
            {
                barcodeval = barcodeval.Substring(barcodeval.LastIndexOf('/') + 1);
                barcodeval = barcodeval.Replace("?", "");
            }

            // For rfid or Mifare readers, getmemberid maps the raw card value to an id for the
            // current step's type. An empty result shows the error, locks the box, starts the
            // reset timer and returns before any lookup.
            if (ApplicationVariables.ReaderType.ToLower() == "rfid reader" || ApplicationVariables.ReaderType.ToLower() == "mifare reader")
            {
                string MemberType = "";
                if (Convert.ToString(lblstep.Content).Equals("Step 1"))
                {
                    MemberType = "Member";
                }
                else
                {
                    MemberType = "Staff";
                }
                MiFareReader objMifare = new MiFareReader();
                barcodeval = objMifare.getmemberid(barcodeval, MemberType);
                if (barcodeval == "")
                {
                    txtmsg.Text = "Sorry! Unable to identify this card.Please try re-registering this card";
                    txtRegistration.IsReadOnly = true;
                    timer = new DispatcherTimerClass();
                    timer.ActiveWin = winActive;
                    timer.InActiveWin = winInActive;
                    timer.Interval = TimeSpan.FromSeconds(3);
                    timer.Tick += new EventHandler(timer_Tick);
                    timer.Start();
                    return;
                }
            }
            // Shows the final value in the box, and the lookup below reads it back from there.
            txtRegistration.Text = barcodeval;
            // A blank value shows the "barcoderfv" popup. No timer starts in this branch, so the
            // box stays editable.
            if (String.IsNullOrWhiteSpace(txtRegistration.Text.Trim()))
            {
                ErrorList.Clear();
                ErrorList.Add("barcoderfv");
                ucSuccessErrorPopUp.SetError(ErrorList);
            }
            else
            {
                // Cleared so the lookup result alone fills oMember.
                oMember.Clear();

                // Sets the global verification mode to "1:1" before every lookup.
                ApplicationVariables.CurrentVerificationMode = "1:1";
                string StepVal = Convert.ToString(lblstep.Content);
                ClientWrapper.Verify_DataExist(txtRegistration.Text, ref oMember, Convert.ToString(lblstep.Content).Equals("Step 1") ? "Member" : "Staff");

                if (oMember.Count > 0)
                {
                    // A "User" profile is the second card. The code fills the user panel, shows
                    // the Next button and hides the input, prompt and step label.
                    if (((string[])oMember[0])[0] == "User")
                    {
                        brdappt_att_3.Visibility = btnnext.Visibility = System.Windows.Visibility.Visible;
                        txtRegistration.Visibility = txtmsg.Visibility = lblstep.Visibility = System.Windows.Visibility.Collapsed;
                        lblUserName.Text = ((string[])oMember[0])[3];
                        txtUserprofile.Text = ((string[])oMember[0])[0];
                        txtUserregid.Text = ((string[])oMember[0])[1];
                        txtUserdepartment.Text = ((string[])oMember[0])[6];
                        lblUserId.Text = ((string[])oMember[0])[11];
                        string imgpath = ((string[])oMember[0])[12];
                        string PrimaryLang = ((string[])oMember[0])[8];
                        // The image path is appended to the lowercased application base directory.
                        // Any load failure is swallowed, and the previous image stays in place.
                        if (!String.IsNullOrEmpty(imgpath))
                        {
                            try
                            {
                                Uri U = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower() + imgpath));
                                imgUser.Source = new BitmapImage(U);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                    else
                    {
                        // Any profile other than "User" fills the member panel. When
                        // Appointment_Attendance is "member", the flow ends here with Next shown.
                        // Otherwise the step label switches to the "step2" resource, the layout
                        // shifts and the box is cleared to wait for the user card.
                        brdappt_att_2.Visibility = System.Windows.Visibility.Visible;
                        lblmembername.Text = ((string[])oMember[0])[3];
                        txtmemberid.Text = ((string[])oMember[0])[11];
                        txtprofile.Text = ((string[])oMember[0])[0];
                        txtregid.Text = ((string[])oMember[0])[1];
                        txtclientrep.Text = ((string[])oMember[0])[10];
                        txtmsg.Text = "Place user card on machine";

                        string imgpath = ((string[])oMember[0])[12];
                        string PrimaryLang = ((string[])oMember[0])[8];
                        if (ApplicationVariables.Appointment_Attendance.ToLower() == "member")
                        {
                            btnnext.Visibility = System.Windows.Visibility.Visible;
                            txtRegistration.Visibility = txtmsg.Visibility = lblstep.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            txtmsg.Margin = new Thickness(18, 160, 0, 0);
                            lblstep.SetResourceReference(ContentProperty, "step2");
                            lblstep.Margin = new Thickness(21, 130, 0, 0);
                            txtRegistration.Text = string.Empty;
                        }
                        // Loads the member photo in the same way as the user photo, again
                        // swallowing any failure.
                        if (!String.IsNullOrEmpty(imgpath))
                        {
                            try
                            {
                                Uri U = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower() + imgpath));
                                imgMember.Source = new BitmapImage(U);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }

                }
                else
                {
                    // Shown when the lookup returns no rows.
                    txtmsg.Text = "Sorry! Unable to identify this card.Please try re-registering this card";
                }
                // Every lookup outcome locks the box and starts a new three-second timer. A timer
                // started by an earlier read is not stopped here, so it still fires once at its
                // own time.
                txtRegistration.IsReadOnly = true;
                timer = new DispatcherTimerClass();
                timer.ActiveWin = winActive;
                timer.InActiveWin = winInActive;
                timer.Interval = TimeSpan.FromSeconds(3);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
            }
        }

        /// <summary>
        /// Follows the same lookup as Data_Received, with three differences. It removes the first
        /// character instead of applying the '?'/'%'/'/' handling. It does not call getmemberid. It
        /// uses popupTimer. For example, "012345" becomes "12345". The input needs at least one
        /// character; "0" becomes an empty id.
        /// </summary>
        public void Data_ReceivedOnCardRead(string barcodeval)
        {
            barcodeval = barcodeval.Substring(1, barcodeval.Length-1);

            if (ApplicationVariables.ReaderType.ToLower() == "rfid reader" || ApplicationVariables.ReaderType.ToLower() == "mifare reader")
            {
                string MemberType = "";
                if (Convert.ToString(lblstep.Content).Equals("Step 1"))
                {
                    MemberType = "Member";
                }
                else
                {
                    MemberType = "Staff";
                }

                // Only rfid and Mifare reader types get the "unable to identify" message for an
                // empty id. Other types fall through to the blank check and its popup.
                if (barcodeval == "")
                {
                    txtmsg.Text = "Sorry! Unable to identify this card.Please try re-registering this card";
                    txtRegistration.IsReadOnly = true;

                    popupTimer = new DispatcherTimerClass();
                    popupTimer.ActiveWin = winActive;
                    popupTimer.InActiveWin = winInActive;
                    popupTimer.Interval = TimeSpan.FromSeconds(3);
                    popupTimer.Tick += new EventHandler(popuptimer_Tick);
                    popupTimer.Start();
                    return;
                }
            }
            txtRegistration.Text = barcodeval;
            if (String.IsNullOrWhiteSpace(txtRegistration.Text.Trim()))
            {
                ErrorList.Clear();
                ErrorList.Add("barcoderfv");
                ucSuccessErrorPopUp.SetError(ErrorList);
            }
            else
            {
                oMember.Clear();

                ApplicationVariables.CurrentVerificationMode = "1:1";
                string StepVal = Convert.ToString(lblstep.Content);
                // The lookup type comes from the step label: "Member" at "Step 1", "Staff"
                // otherwise.
                ClientWrapper.Verify_DataExist(txtRegistration.Text, ref oMember, Convert.ToString(lblstep.Content).Equals("Step 1") ? "Member" : "Staff");

                if (oMember.Count > 0)
                {
                    if (((string[])oMember[0])[0] == "User")
                    {
                        brdappt_att_3.Visibility = btnnext.Visibility = System.Windows.Visibility.Visible;
                        txtRegistration.Visibility = txtmsg.Visibility = lblstep.Visibility = System.Windows.Visibility.Collapsed;
                        lblUserName.Text = ((string[])oMember[0])[3];
                        txtUserprofile.Text = ((string[])oMember[0])[0];
                        txtUserregid.Text = ((string[])oMember[0])[1];
                        txtUserdepartment.Text = ((string[])oMember[0])[6];
                        lblUserId.Text = ((string[])oMember[0])[11];
                        string imgpath = ((string[])oMember[0])[12];
                        string PrimaryLang = ((string[])oMember[0])[8];
                        if (!String.IsNullOrEmpty(imgpath))
                        {
                            try
                            {
                                Uri U = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower() + imgpath));
                                imgUser.Source = new BitmapImage(U);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                    else
                    {
                        brdappt_att_2.Visibility = System.Windows.Visibility.Visible;
                        lblmembername.Text = ((string[])oMember[0])[3];
                        txtmemberid.Text = ((string[])oMember[0])[11];
                        txtprofile.Text = ((string[])oMember[0])[0];
                        txtregid.Text = ((string[])oMember[0])[1];
                        txtclientrep.Text = ((string[])oMember[0])[10];
                        txtmsg.Text = "Place user card on machine";

                        string imgpath = ((string[])oMember[0])[12];
                        string PrimaryLang = ((string[])oMember[0])[8];
                        if (ApplicationVariables.Appointment_Attendance.ToLower() == "member")
                        {
                            btnnext.Visibility = System.Windows.Visibility.Visible;
                            txtRegistration.Visibility = txtmsg.Visibility = lblstep.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            txtmsg.Margin = new Thickness(18, 160, 0, 0);
                            lblstep.SetResourceReference(ContentProperty, "step2");
                            lblstep.Margin = new Thickness(21, 130, 0, 0);
                            txtRegistration.Text = string.Empty;
                        }
                        if (!String.IsNullOrEmpty(imgpath))
                        {
                            try
                            {
                                Uri U = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower() + imgpath));
                                imgMember.Source = new BitmapImage(U);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }

                }
                else
                {
                    txtmsg.Text = "Sorry! Unable to identify this card.Please try re-registering this card";
                }
                txtRegistration.IsReadOnly = true;
                // Replaces whatever popupTimer holds with a new three-second instance, so the
                // five-second one from the constructor never runs on this path.
                popupTimer = new DispatcherTimerClass();
                popupTimer.ActiveWin = winActive;
                popupTimer.InActiveWin = winInActive;
                popupTimer.Interval = TimeSpan.FromSeconds(3);
                popupTimer.Tick += new EventHandler(popuptimer_Tick);
                popupTimer.Start();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(Object sender, EventArgs e)
        {
            // Restores the prompt for the current step. It clears barvalue so serial collection
            // starts fresh, clears and unlocks the box, and stops the timer that fired.
            txtmsg.Text = Convert.ToString(lblstep.Content).Equals("Step 1") ? "Place member card on machine" : "Place user card on machine";
            barvalue = string.Empty;
            txtRegistration.Text = string.Empty;
            txtRegistration.IsReadOnly = false;
            ((DispatcherTimer)sender).Stop();
        }

        private void popuptimer_Tick(Object sender, EventArgs e)
        {
            // Has the same effect as timer_Tick, for timers created on the card-event path.
            txtmsg.Text = Convert.ToString(lblstep.Content).Equals("Step 1") ? "Place member card on machine" : "Place user card on machine";
            barvalue = string.Empty;
            txtRegistration.Text = string.Empty;
            txtRegistration.IsReadOnly = false;
            // Stops the timer that ticked, so a replaced timer fires once and the newer one still
            // runs.
            ((DispatcherTimer)sender).Stop();
        }

        #endregion

        private void txtRegistration_Click(object sender, RoutedEventArgs e)
        {
            // An empty box returns early, before the Substring and Remove calls run.
            if (txtRegistration.Text.Trim() == "") return;
            string barcodeval = txtRegistration.Text;
            // Keeps the text after the last '/' and drops the final character. For example,
            // "ab/12345?" becomes "12345?" and then "12345".
            barcodeval = barcodeval.Substring(barcodeval.LastIndexOf('/') + 1);
            barcodeval = barcodeval.Remove(barcodeval.Length - 1);
            Data_Received(barcodeval);
        }

        /// <summary>
        /// Reads a card directly through MiFareReader.readcard, using the type that matches the
        /// current step. An empty read shows an error and starts the reset timer.
        /// </summary>
        private void btnclick_Click(object sender, RoutedEventArgs e)
        {
            string MemberType = "";
            if (Convert.ToString(lblstep.Content).Equals("Step 1"))
            {
                MemberType = "Member";
            }
            else
            {
                MemberType = "Staff";
            }
            MiFareReader objMifare = new MiFareReader();
            txtRegistration.Text = objMifare.readcard(MemberType);

            if (txtRegistration.Text.Trim() == "")
            {
                txtmsg.Text = "Sorry! Unable to identify this card.";
                txtRegistration.IsReadOnly = true;
                timer = new DispatcherTimerClass();
                timer.ActiveWin = winActive;
                timer.InActiveWin = winInActive;
                timer.Interval = TimeSpan.FromSeconds(3);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
            }
            else
            {
                string barcodeval = txtRegistration.Text;
                // Keeps the text after the last '/'. Only reader types other than rfid and Mifare
                // also lose their last character. For rfid and Mifare types, the value still
                // passes through getmemberid inside Data_Received.
                barcodeval = barcodeval.Substring(barcodeval.LastIndexOf('/') + 1);
                if (ApplicationVariables.ReaderType.ToLower() != "rfid reader" && ApplicationVariables.ReaderType.ToLower() != "mifare reader")
                {
                    barcodeval = barcodeval.Remove(barcodeval.Length - 1);
                }
                Data_Received(barcodeval);
            }
        }

        /// <summary>
        /// Checks the settings in order and stops at the first missing one: port name, parity, stop
        /// bits, baud rate, data bits. The port-name message is hidden when ScreenOption contains
        /// "No". The other messages always show.
        /// </summary>
        private void openSerialPort()
        {
            bool error = false;

            // Ensure port name has been set
            if (string.IsNullOrEmpty(ApplicationVariables.PortName))
            {
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show("Please specify Port Name");
                return;
            }
            // Ensure port parity has been set
            else if (string.IsNullOrEmpty(ApplicationVariables.Parity))
            {
                MessageBox.Show("Please specify Parity");
                return;
            }
            else if (string.IsNullOrEmpty(ApplicationVariables.StopBit))
            {
                MessageBox.Show("Please specify StopBit");
                return;
            }
            else if (ApplicationVariables.BaudRate == 0)
            {
                MessageBox.Show("Please specify BaudRate");
                return;
            }
            else if (ApplicationVariables.DataBit == 0)
            {
                MessageBox.Show("Please specify DataBit");
                return;
            }
            else
            {
                // Create a new SerialPort object with the configured settings.
                comport = new SerialPort(ApplicationVariables.PortName, ApplicationVariables.BaudRate, (Parity)Enum.Parse(typeof(Parity), ApplicationVariables.Parity), ApplicationVariables.DataBit, (StopBits)Enum.Parse(typeof(StopBits), ApplicationVariables.StopBit));
                // Asserts the DTR line while the port is open.
                comport.DtrEnable = true;
                // The handler is attached before Open so no data received after opening is missed.
                comport.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
                try
                {
                    // The catches cover the failures SerialPort.Open reports for a port that is in
                    // use, missing or invalid. The message is hidden when ScreenOption contains
                    // "No".
                    comport.Open();
                }
                catch (UnauthorizedAccessException) { error = true; }
                catch (System.IO.IOException) { error = true; }
                catch (ArgumentException) { error = true; }
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    if (error) MessageBox.Show("Could not open the COM port.  Most likely it is already in use, has been removed, or is unavailable.", "COM Port Unavalible", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Runs on a SerialPort worker thread. It waits 100 ms so more bytes can arrive, reads what
        /// is buffered and removes CRLF pairs. A chunk containing NUL adds only its first character
        /// and starts no lookup. Any other chunk is appended and posts Data_Received to the UI
        /// thread. The lambda reads barvalue when it runs, not when it is posted.
        /// </summary>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (this.comport.IsOpen)
            {
                Thread.Sleep(100);
                barcodecls.GetData = comport.ReadExisting().Replace("\r\n", String.Empty);
                if (barcodecls.GetData.Contains("\0"))
                {
                    barvalue += barcodecls.GetData.Substring(0, 1);
                }
                else
                {
                    barvalue += barcodecls.GetData;
                    this._mainDispatcher.BeginInvoke(DispatcherPriority.Normal,
                          (Action)(() =>
                          {
                              Data_Received(barvalue);
                          }));
                }
            }
        }

        /// <summary>
        /// Uses the same '?'/'%'/'/' handling as Data_Received, but only the "rfid reader" type
        /// maps through getmemberid, and always as Member. The lookup passes an empty type. A
        /// "User" record does nothing beyond locking the box and starting the timer.
        /// </summary>
        private void DisplayFormThread(string msg)
        {

            if (!(msg.IndexOfAny("?%/".ToCharArray()) == -1))
            {
                msg = msg.Substring(msg.LastIndexOf('/') + 1);
                msg = msg.Replace("?", "");
            }
            if (ApplicationVariables.ReaderType.ToLower() == "rfid reader")
            {
                MiFareReader objMifare = new MiFareReader();
                msg = objMifare.getmemberid(msg, "Member");
            }
            txtregid.Text = msg;
            string errmsg = string.Empty, errfunction = string.Empty;

            oMember.Clear();
            ApplicationVariables.CurrentVerificationMode = "1:1";
            ClientWrapper.Verify_DataExist(txtregid.Text, ref oMember, "");
            if (oMember.Count > 0)
            {
                if (((string[])oMember[0])[0] == "User")
                {
                }
                else
                {
                    int temp = 0;

                    // Converts fields 8 and 11 of the first record with Convert.ToInt32, so both
                    // must hold integer text. The server time is passed as day, abbreviated month
                    // name, four-digit year and 24-hour time ("dd-MMM-yyyy HH:mm"). Field 16 is
                    // passed as is.
                    bool result = ClientWrapper.Ac_MemberProductinfo_Checkin(ApplicationVariables.MachineId, ApplicationVariables.AuthGroupId, Convert.ToInt32(((string[])oMember[Convert.ToInt32(0)])[8]), ApplicationVariables.TenantId, Convert.ToInt32(((string[])oMember[Convert.ToInt32(0)])[11]), ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"), ApplicationVariables.SupportiveProductType, ApplicationVariables.DefaultProductType, ref Ac_AccessVerificationCollection, ref Ac_MemberTimeStampCollection, ref timestampstatus, ref temp, ref errfunction, ((string[])oMember[Convert.ToInt32(0)])[16]);
                    // Set after the check-in call returns. The three-second timer below then
                    // restores the prompt.
                    txtmsg.Text = "Wait for 3 seconds.";
                }
            }
            else
            {
                txtmsg.Text = "Sorry! Unable to identify this card.Please try re-registering this card";
            }
            txtRegistration.IsReadOnly = true;
            timer = new DispatcherTimerClass();
            timer.ActiveWin = winActive;
            timer.InActiveWin = winInActive;
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Focuses txtregid when the page loads; the constructor has already focused
            // txtRegistration.
            txtregid.Focus();
            // Opens a serial port only when a non-default port is configured.
            if (!defaultPort)
            {
                openSerialPort();
            }
            // Starts terminal polling only when this workstation's AuthGroupId equals
            // WorkstationStatus.Reader.
            if (ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader)
            {
                SwipeMachineInitialization();
            }

        }

        private void txtRegistration_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter with a non-blank box removes every non-digit before the lookup. For example,
            // "%AB/123?" becomes "123", so Data_Received's '?'/'%'/'/' handling has nothing to do.
            if (e.Key == Key.Return && txtRegistration.Text.Trim() != "")
            {
                e.Handled = true;
                Data_Received(System.Text.RegularExpressions.Regex.Replace(txtRegistration.Text, "[^0-9]", ""));
            }
        }
            /// <summary>
            /// Stays null unless the terminal connected. Page_Unloaded uses that null check to
            /// decide whether to stop polling and disconnect.
            /// </summary>
            private DispatcherTimer swipeTimer;
        /// <summary>
        /// The number of terminal log records already handled. Records at this index or later are
        /// new.
        /// </summary>
        private int swipeLogsSeen;

        /// <summary>
        /// Connects the attendance terminal listed in ac_devices (port 4370) and follows its
        /// attendance log: every punch made after the page opened is handed to
        /// axCZKEM1_OnAttTransactionEx, as the terminal's real-time event would.
        /// </summary>
        private void SwipeMachineInitialization()
        {
            // Only the first row of ac_devices is used, always on port 4370. No rows, or a failed
            // connection, shows the "devicedisconnected" resource and skips polling.
            System.Data.DataTable devices = AccessControl_V2_Controller.Common.Common.oleDbExecuteDataSet("select * from ac_devices");
            if (devices.Rows.Count == 0 || !axCZKEM1.Connect_Net(Convert.ToString(devices.Rows[0]["IPAddress"]), 4370))
            {
                txtmsg.SetResourceReference(TextBlock.TextProperty, "devicedisconnected");
                return;
            }
            // Takes the current log size as the baseline, so punches made before the page opened
            // are not replayed. For example, 40 records at load and 42 at a tick means indexes 40
            // and 41 are handled, and the baseline becomes 42.
            swipeLogsSeen = ReadSwipeLogs().Count;
            swipeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            swipeTimer.Tick += (s, args) =>
            {
                List<object[]> logs = ReadSwipeLogs();
                for (int i = swipeLogsSeen; i < logs.Count; i++)
                {
                    object[] log = logs[i];
                    // The log fields map to the event's arguments: inOutMode (index 2) is the
                    // attendance state, verifyMode (index 1) is the verify method, and iIsInValid
                    // is always 0. Each cast unboxes an int stored by ReadSwipeLogs.
                    axCZKEM1_OnAttTransactionEx((string)log[0], 0, (int)log[2], (int)log[1], (int)log[3], (int)log[4], (int)log[5], (int)log[6], (int)log[7], (int)log[8], (int)log[9]);
                }
                // If the terminal's log shrinks, the loop runs zero times and the baseline drops
                // to the new size, so later records are still detected.
                swipeLogsSeen = logs.Count;
            };
            swipeTimer.Start();
        }

        /// <summary>
        /// Returns the whole log of machine number 1 on every call. ReadGeneralLogData loads it,
        /// and SSR_GetGeneralLogData returns records until it reports false. Each record is stored
        /// as enroll number, verify mode, in/out mode, year, month, day, hour, minute, second, work
        /// code. If the load fails, the list is empty.
        /// </summary>
        private List<object[]> ReadSwipeLogs()
        {
            List<object[]> logs = new List<object[]>();
            string enrollNumber;
            // workCode is given 0 because it is passed by ref, which needs an assigned value.
            int verifyMode, inOutMode, year, month, day, hour, minute, second, workCode = 0;
            if (axCZKEM1.ReadGeneralLogData(1))
                while (axCZKEM1.SSR_GetGeneralLogData(1, out enrollNumber, out verifyMode, out inOutMode, out year, out month, out day, out hour, out minute, out second, ref workCode))
                    logs.Add(new object[] { enrollNumber, verifyMode, inOutMode, year, month, day, hour, minute, second, workCode });
            return logs;
        }

        /// <summary>
        /// Disconnects the terminal only when polling was started. It closes the serial port if
        /// open, stops the latest reset timer and stops popupTimer, which the constructor
        /// guarantees exists.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (swipeTimer != null)
            {
                swipeTimer.Stop();
                axCZKEM1.Disconnect();
            }
            if (comport.IsOpen)
                comport.Close();
            if (timer != null)
                timer.Stop();
            popupTimer.Stop();
        }
    }
}
