/*
 * Shows one member's profile and memberships after a check-in, then returns to a default screen
 * after a timed wait. The page expects its public fields (member id, timestamp id, access flag and
 * denial message) to be set before it loads. On Loaded it reads the member from
 * Ac_MemberEnrollment and the memberships from Ac_AccessVerificationCustomer over OleDb, binds
 * both to the grids, sets the granted or denied visuals and starts a one-shot
 * DispatcherTimerClass. The timer's tick navigates away, and Unloaded stops it. Separate helpers
 * play sounds, drive a relay over a serial port and send a denied-reason notice through the shared
 * proxy.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AccessControl_V2.Entity;
using System.Data.OleDb;
using System.Collections;
using System.IO.Ports;
using System.Threading;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;
using CommunicationManager;
using AccessControl_V2_Controller;
using System.Configuration;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using AccessControl_V2.View.Staff_Attendance;
using AccessControl_V2_Controller.AccessControlService;
using System.Media;
using System.Windows.Forms;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Interaction logic for Member_CheckIn_Staff.xaml
    /// </summary>

    public partial class Member_CheckIn_Staff : Page
    {
        /// <summary>
        /// Windows Forms text box hosted inside grdrelay on load; the serial relay helper receives
        /// it as its DisplayName target.
        /// </summary>
        private System.Windows.Forms.RichTextBox rtbDisplayData;
        private AC_ProxyContainer ProxySingleton = AC_ProxyContainer.GetInstance();
        /// <summary>
        /// One serial helper shared by OpenRelay and ErrorRelay; each call sets its port settings
        /// again and closes the port afterwards.
        /// </summary>
        private SerialCommunicationMgr turnComm = new SerialCommunicationMgr();
        BrushConverter bc = new BrushConverter();
        private ArrayList arstr = new ArrayList();
        /// <summary>
        /// IsAccess starts as true, so the page shows the granted state unless the caller sets it
        /// to false before the page loads.
        /// </summary>
        public Member_CheckIn_Staff()
        {
            InitializeComponent();
            rtbDisplayData = new System.Windows.Forms.RichTextBox();
            rtbDisplayData.Width = 100;
            rtbDisplayData.Height = 100;
            rtbDisplayData.Name = "rtbDisplayData";

            this.Loaded += Member_CheckIn_Staff_Loaded;
            this.Unloaded += Member_CheckIn_Staff_Unloaded;

            IsAccess = true;
        }

        /// <summary>
        /// Stopping the timer here keeps a page that is left early from navigating later; timer is
        /// still null if the page unloads before Loaded ran.
        /// </summary>
        void Member_CheckIn_Staff_Unloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
            }
        }

        System.Media.SoundPlayer simpleSound = null;
        /// <summary>
        /// Kept as a field so the completion handler can end the thread that sends the
        /// denied-reason notice.
        /// </summary>
        Thread deniedresonesms2 = null;
        /// <summary>
        /// Read through the helper on every access rather than cached, so each use sees the window
        /// that is active at that moment.
        /// </summary>
        WinMaster winActive
        {
            get
            {
                return AccessControl_V2.Helpers.Common.getActiveWindow();
            }
        }

        System.Windows.Window winInActive
        {
            get
            {
                return AccessControl_V2.Helpers.Common.getInactiveWindow();
            }
        }

        List<MembershipInformation> ocMembershipInformation;
        CustomerInformation objCustomerInformation;

        public bool IsAccess;
        public string falsemessage;
        /// <summary>
        /// Member key used as the filter in both the enrollment query and the membership query.
        /// </summary>
        public int valMemberId;
        /// <summary>
        /// Id of the Ac_MemberTimeStamp row that is flagged once a denied-reason notice succeeds; a
        /// notice is only sent when this is greater than zero.
        /// </summary>
        public int valmembertimestampid;
        DispatcherTimerClass timer;
        /// <summary>
        /// Passed on as the ProductType of the denied-reason notice.
        /// </summary>
        public string producttypename = null;

        /// <summary>
        /// Builds the page in a set order: host the relay text box, load the customer, fill the
        /// info panels, load the memberships, set the status visuals, then start the return timer.
        /// </summary>
        void Member_CheckIn_Staff_Loaded(object sender, RoutedEventArgs e)
        {
           
            System.Windows.Forms.Integration.WindowsFormsHost host = new WindowsFormsHost();
            host.Child = rtbDisplayData;
            grdrelay.Children.Add(host);

            txtMembershipExpired.Text = falsemessage;
            // Must run before loadGeneralAndMedical, which reads GeneralInfo, MedicalAlert and
            // PersonlizedMessage from this object.
            objCustomerInformation = GetCustomerInformation();
            this.loadGeneralAndMedical();

            objCustomerInformation.VisitDateTime = System.Convert.ToString(ApplicationVariables.ServerDateTime);
            // Refreshes staff attendance on whichever window is tagged "staffmenu"; the inactive
            // window is only checked when the active one is not.
            if (winActive.Tag.ToString() == "staffmenu")
                winActive.appmtmemberstaffattd.refreshMemberAttendance();
            else if (winInActive != null)
                if (winInActive.Tag.ToString() == "staffmenu")
                    ((WinMaster)winInActive).appmtmemberstaffattd.refreshMemberAttendance();

            if (!string.IsNullOrEmpty(objCustomerInformation.MemberImagePath))           
            { 
                try { 
                // The stored image path is appended to the lowercased application base directory.
                // Any load failure is swallowed, so the image stays unchanged.
                Uri path =new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower()+Convert.ToString(objCustomerInformation.MemberImagePath)));
                this.imgMember.Source=new BitmapImage(path);
            }
                catch (Exception)
            {
            }
            }
             ocMembershipInformation = GeMembershipInformation();

            // Sets only the status border tag and the message visibility; it plays no sound and
            // drives no relay.
            changestatusmessagenew(IsAccess, falsemessage);

            dgMembershipDetails.ItemsSource = ocMembershipInformation;
            // The "no records" border is visible only when the membership list is empty.
            brdrecordstatus.Visibility = ocMembershipInformation.Count > 0 ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            if (!string.IsNullOrEmpty(objCustomerInformation.BirthDate))
            {
                // BirthDate was already formatted as "dd MMM yyyy" by GetCustomerInformation and
                // is parsed back here. The icon shows when the month and day match the server
                // date, whatever the year.
                DateTime memberbirthdate = System.Convert.ToDateTime(objCustomerInformation.BirthDate);

                imgBirth.Visibility = (memberbirthdate.Month.Equals(ApplicationVariables.ServerDateTime.Month) && memberbirthdate.Day.Equals(ApplicationVariables.ServerDateTime.Day)) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                imgBirth.Visibility = Visibility.Collapsed;
            }
            grdInfo.DataContext = objCustomerInformation;

            // The wait time in seconds comes from ApplicationVariables.WaitScreen, and both
            // windows are captured now, as they are at load time, for use in the tick.
            timer = new DispatcherTimerClass();
            timer.ActiveWin = winActive;
            timer.InActiveWin = winInActive;
            timer.Interval = TimeSpan.FromSeconds(ApplicationVariables.WaitScreen);
            timer.Tick += timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// In "1:g" or "1:1" mode, both windows go to Checkin_Group, with the inactive one flagged
        /// isloading = true. Otherwise the "defaultpage" app setting picks the staff attendance
        /// page, the palm check-in page or the active window's own PageName.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            // Only the "1:g" test lowercases the mode; "1:1" must match exactly.
            if (AccessControl_V2_Controller.Common.ApplicationVariables.VerificationMode.ToLower() == "1:g" || AccessControl_V2_Controller.Common.ApplicationVariables.VerificationMode == "1:1")
            {
                timer.ActiveWin.frmContent.Navigate(new Checkin_Group(AccessControl_V2_Controller.Common.ApplicationVariables.VerificationMode.ToLower()) { isloading = false });

                if (timer.InActiveWin != null)
                {
                    ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin_Group(AccessControl_V2_Controller.Common.ApplicationVariables.VerificationMode.ToLower()) { isloading = true });
                }
            }
            else
            {
                if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["defaultpage"]) == "staffattendance")
                {
                    winActive.HeaderVisible("staffattendance");
                    timer.ActiveWin.frmContent.Navigate(new StaffAttendancePalmProcess() { isloaded = false });
                }
                else if (Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["defaultpage"]) == "checkin")
                {
                    winActive.HeaderVisible("checkin");
                    winActive.frmContent.Navigate(new Checkin_Palm(AccessControl_V2_Controller.Common.ApplicationVariables.VerificationMode) { isLoaded = false });
                }
                else
                {
                    winActive.frmContent.Navigate(new System.Uri(winActive.PageName, UriKind.RelativeOrAbsolute));
                }
            }
            // Stopping after the first navigation makes the timer fire once.
            timer.Stop();
        }

        /// <summary>
        /// Returns one MembershipInformation per membership row of the member, leaving out rows
        /// whose Status is '8'. The status code becomes text inside the SQL: '1' gives ACTIVE, '5'
        /// gives EXPIRED, and any code outside 1–8 gives IN ACTIVE.
        /// </summary>
        private List<MembershipInformation> GeMembershipInformation()
        {
            List<MembershipInformation> ocMembershipInformation = new List<MembershipInformation>();
            OleDbConnection conn = this.getOleDbConnection();

            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                // PurchasedAt comes from a subquery that takes the first active tenant config name
                // matching the row's TenantId.
                cmd.CommandText = "SELECT Ac_AccessVerificationCustomer.TenantId, (SELECT TOP 1 Ac_AuthMachineTenantConfig.TenantName FROM Ac_AuthMachineTenantConfig Where Ac_AuthMachineTenantConfig.TenantId = Ac_AccessVerificationCustomer.TenantId and Status = True ) As PurchasedAt,Ac_AccessVerificationCustomer.CompanyId, Ac_AccessVerificationCustomer.MemberId, Ac_AccessVerificationCustomer.MemberName,Ac_AccessVerificationCustomer.ProductId, Ac_AccessVerificationCustomer.ProductName As MembershipName,Ac_AccessVerificationCustomer.ValidFrom, Ac_AccessVerificationCustomer.ValidTo,Ac_AccessVerificationCustomer.ProductType, Ac_AccessVerificationCustomer.Status,IIF(Status = '1' , 'ACTIVE',( IIF(Status = '2','TRANSFERED',(IIF(Status = '3','FREEZED',(IIF(Status = '4','UPGRADED',(IIF(Status = '5','EXPIRED',(IIF(Status = '6','SUSPENDED',(IIF(Status = '7','CANCELLED',(IIF(Status = '8','ERRONEOUS','IN ACTIVE'))) )))))))))))) as varStatus,Ac_AccessVerificationCustomer.SessionOwnerId, Ac_AccessVerificationCustomer.SessionOwnerName,Ac_AccessVerificationCustomer.TimingFrom1, Ac_AccessVerificationCustomer.TimingsTo1,Ac_AccessVerificationCustomer.TimingsTo2, Ac_AccessVerificationCustomer.TimingFrom3,Ac_AccessVerificationCustomer.TimingsTo3, Ac_AccessVerificationCustomer.TimingFrom4,Ac_AccessVerificationCustomer.TimingsTo4, Ac_AccessVerificationCustomer.TimingFrom5,Ac_AccessVerificationCustomer.TimingsTo5, Ac_AccessVerificationCustomer.SessionType  FROM Ac_AccessVerificationCustomer Where Ac_AccessVerificationCustomer.MemberId = @MemberId And Status <> '8'";  
                
                // OleDb binds parameters by position, so this single value fills the one @MemberId
                // placeholder.
                cmd.Parameters.AddWithValue("@MemberId", valMemberId);

                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader dr = cmd.ExecuteReader();
                if (dr != null && dr.HasRows)
                {
                    while (dr.Read())
                    {
                        MembershipInformation row = new MembershipInformation();
                        row.MembershipName = Convert.ToString(dr["MembershipName"]);
                        row.PurchasedAt = Convert.ToString(dr["PurchasedAt"]);
                        // An empty ValidFrom or ValidTo gives an empty string; otherwise the date
                        // is shown as "dd MMM yyyy", for example day 5 of March gives "05 Mar"
                        // followed by the year.
                        row.ActivationDate = string.IsNullOrEmpty(Convert.ToString(dr["ValidFrom"]).Trim()) ? string.Empty : (Convert.ToDateTime(dr["ValidFrom"]).ToString("dd MMM yyyy"));
                        row.ExpiryDate = string.IsNullOrEmpty(Convert.ToString(dr["ValidTo"]).Trim()) ? string.Empty : (Convert.ToDateTime(dr["ValidTo"]).ToString("dd MMM yyyy"));
                        row.SessionOwner = Convert.ToString(dr["SessionOwnerName"]);
                        row.MembershipStatus = Convert.ToString(dr["varStatus"]);
                        row.ProductType = Convert.ToString(dr["ProductType"]);
                        row.SessionType = Convert.ToString(dr["SessionType"]);

                        // Every row is marked as accessible, whatever its status text says.
                        row.IsAccess = "true";
                        ocMembershipInformation.Add(row);
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {

                // Errors go on to the caller, so a failing query stops Loaded before the grid is
                // bound and before the timer starts.
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }

            return ocMembershipInformation;
        }

        private OleDbConnection getOleDbConnection()
        {
            return AccessControl_V2_Controller.Common.Common.getOleDbConnection();
        }


        /// <summary>
        /// Parameters bind by position to the two "?" marks, so MemberId must be added before
        /// AuthGroupId. If several rows match, the last one wins. If none match, an empty object is
        /// returned. Errors show a message box unless ScreenOption contains "No", and the partly
        /// filled object is still returned.
        /// </summary>
        private CustomerInformation GetCustomerInformation()
        {
            CustomerInformation objCustomerInformation = new CustomerInformation();
            OleDbConnection conn = this.getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandText = "SELECT  MemberId,TenantId, MemberName, MemberImagePath, MemberType,BirthDate,ClientRepName,ClientRepId, ReferredById, ReferredByName, OfficeTelNo, HomeNo, MobileNo, SecondMobileNo,SecondLandLineNo, Email,PersonalizedMessage, MedicalAlert, GeneralInfo, Gender,Balance_Due,MemberEnrollmentKey_New FROM Ac_MemberEnrollment WHERE MemberId=? AND AuthGroupId = ?";
                cmd.Parameters.AddWithValue("@MemberId", valMemberId);
                cmd.Parameters.AddWithValue("@AuthGroupId", AccessControl_V2_Controller.Common.ApplicationVariables.AuthGroupId);
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader dr = cmd.ExecuteReader();
                if (dr != null && dr.HasRows)
                {
                    while (dr.Read())
                    {
                        objCustomerInformation.MemberName = Convert.ToString(dr["MemberName"]);
                        objCustomerInformation.TenantId = Convert.ToString(dr["TenantId"]);
                        // The " - " prefix is there for display beside the name; OpenRelay removes
                        // the dash before sending the id.
                        objCustomerInformation.RegistrationId = " - " + Convert.ToString(dr["MemberEnrollmentKey_New"]);
                        // Only "M" and "F" are mapped; any other value becomes an empty string.
                        objCustomerInformation.Gender = Convert.ToString(dr["Gender"]) == "M" ? "Male" : Convert.ToString(dr["Gender"]) == "F" ? "Female" : string.Empty;
                        objCustomerInformation.MembershipType = Convert.ToString(dr["MemberType"]);
                        objCustomerInformation.IsAccess = true;
                        objCustomerInformation.BirthDate = dr["BirthDate"].ToString().Trim() == "" ? string.Empty : (Convert.ToDateTime(dr["BirthDate"]).ToString("dd MMM yyyy"));
                        objCustomerInformation.ClientRep = Convert.ToString(dr["ClientRepName"]);
                        objCustomerInformation.MemberImagePath = Convert.ToString(dr["MemberImagePath"]);
                        objCustomerInformation.ReferredBy = Convert.ToString(dr["ReferredByName"]);
                        // The currency label is added as text; the balance itself is not parsed.
                        objCustomerInformation.BalanceDue = "INR " + Convert.ToString(dr["Balance_Due"]);
                        objCustomerInformation.TeleContact1 = Convert.ToString(dr["HomeNo"]);
                        objCustomerInformation.TeleContact2 = Convert.ToString(dr["OfficeTelNo"]);
                        objCustomerInformation.TeleContact3 = Convert.ToString(dr["SecondLandLineNo"]);
                        objCustomerInformation.MobContact1 = Convert.ToString(dr["MobileNo"]);
                        objCustomerInformation.MobContact2 = Convert.ToString(dr["SecondMobileNo"]);
                        objCustomerInformation.EmailContact = Convert.ToString(dr["Email"]);
                        objCustomerInformation.GeneralInfo = Convert.ToString(dr["GeneralInfo"]);
                        objCustomerInformation.PersonlizedMessage = Convert.ToString(dr["PersonalizedMessage"]);
                        objCustomerInformation.MedicalAlert = Convert.ToString(dr["MedicalAlert"]);

                        if (!string.IsNullOrEmpty(objCustomerInformation.BirthDate))
                        {
                            DateTime assignedDate = Convert.ToDateTime(objCustomerInformation.BirthDate);
                            DateTime curDate = ApplicationVariables.ServerDateTime;
                            // Age is the year difference less one when this year's birthday is
                            // still ahead. Example: a difference of 30 with a birth month of 8 and
                            // a server month of 5 gives "29 Yrs".
                            int years = curDate.Year - assignedDate.Year;
                            // Checks if the anniversary day/month for "assigned" is later in the year compared to "current"
                            if (ApplicationVariables.ServerDateTime.Month < assignedDate.Month || (ApplicationVariables.ServerDateTime.Month == assignedDate.Month && ApplicationVariables.ServerDateTime.Day < assignedDate.Day))
                                years--;
                            objCustomerInformation.MemberAge = years + " Yrs";
                        }                        
                    }
                    // The reader is closed only when rows were found; the finally block closes the
                    // connection in every case.
                    dr.Close();
                }
            }
            catch (Exception ex)
            {
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    System.Windows.MessageBox.Show(ex.Message);
            }

            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return objCustomerInformation;
        }

        /// <summary>
        /// Sends relayOn at fixed settings of 9600 baud, 8 data bits, no parity and one stop bit on
        /// the configured port, then closes the port. It runs on the calling thread.
        /// </summary>
        private void OpenRelay(string Id, string FirstName, string MiddleName, string LastName)
        {

            turnComm.BaudRate = "9600";
            turnComm.DataBits = "8";
            turnComm.Parity = "None";
            turnComm.PortName = AccessControl_V2_Controller.Common.ApplicationVariables.PortName;
            turnComm.StopBits = "One";
            turnComm.DisplayName = rtbDisplayData;

            turnComm.relayOn(Id, FirstName, MiddleName, LastName);

            turnComm.ClosePort();
        }
        /// <summary>
        /// Same fixed port settings as OpenRelay, but sends the denial text to the device instead
        /// of opening the relay.
        /// </summary>
        private void ErrorRelay(string falsemessage)
        {

            turnComm.BaudRate = "9600";
            turnComm.DataBits = "8";
            turnComm.Parity = "None";
            turnComm.PortName = AccessControl_V2_Controller.Common.ApplicationVariables.PortName;
            turnComm.StopBits = "One";
            turnComm.DisplayName = rtbDisplayData;

            turnComm.accessDeniedMsg(falsemessage, string.Empty);

            turnComm.ClosePort();
        }

        /// <summary>
        /// The full status routine. When access is granted, it sets the border tag to "1", plays
        /// Granted.wav and drives the relay named by RelayDevice ("serialport" pulses DTR,
        /// "Palmetrix" calls OpenRelay, any other value does nothing). When access is denied, it
        /// may send the notice, plays CR.wav, shows the message and, for "Palmetrix", sends the
        /// error to the device.
        /// </summary>
        private void changestatusmessage(bool IsAccessible)
        {
            string fileLocation = AppDomain.CurrentDomain.BaseDirectory;
            if (IsAccessible == true)
            {
                brdstatus.Tag = "1";
                try
                {

                    // Sound files are looked up under Images/Tune in the application base
                    // directory.
                    simpleSound = new System.Media.SoundPlayer(@fileLocation + "Images/Tune/Granted.wav");
                    simpleSound.Play();

                    switch (AccessControl_V2_Controller.Common.ApplicationVariables.RelayDevice)
                    {
                        case "serialport":
                             // Runs on a background thread so the three-second hold in
                             // Custom_AccessEnable does not freeze the page, and the thread does
                             // not keep the process alive.
                             Thread CardAccessEnable = new Thread(() =>
                                {
                                    Custom_AccessEnable();
                                });

                            CardAccessEnable.IsBackground = true;
                            CardAccessEnable.Start();
                            break;
                        case "Palmetrix":
                            OpenRelay(objCustomerInformation.RegistrationId.Replace("-",""), objCustomerInformation.MemberName, string.Empty, string.Empty);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Relay or sound errors are reported unless ScreenOption contains "No"; either
                    // way the message text is still hidden afterwards.
                    if(!ApplicationVariables.ScreenOption.Contains("No"))
                        System.Windows.MessageBox.Show(ex.ToString());
                }
                txtMembershipExpired.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                brdstatus.Tag = "0";
                // A notice is sent only when there is a timestamp row to flag afterwards and the
                // active window reports an internet connection.
                if (valmembertimestampid > 0 && winActive.IsConnectedToInternet())
                {
                    //Send Instant Access Denier Reson message
                    List<InstantIntimationSent> lstInstantIntimationSent = new List<InstantIntimationSent>();
                    InstantIntimationSent objInstantIntimationSent = new InstantIntimationSent();
                    objInstantIntimationSent.MemberID = Convert.ToString(valMemberId);
                    objInstantIntimationSent.TenantID = Convert.ToString(objCustomerInformation.TenantId);
                    objInstantIntimationSent.DeniedReason = falsemessage;
                    objInstantIntimationSent.ProductType = producttypename;
                    objInstantIntimationSent.SyncDate = ApplicationVariables.ServerDateTime;
                    objInstantIntimationSent.MemberName = objCustomerInformation.MemberName;
                    lstInstantIntimationSent.Add(objInstantIntimationSent);
                    deniedresonesms2 = new Thread(() =>
                    {
                        ProxySingleton.IntimateAccessDeniedReasonToMemberInThread(lstInstantIntimationSent);
                    });
                    deniedresonesms2.IsBackground = true;
                    // The handler is attached before the thread starts so a quick completion is
                    // not missed; the handler detaches itself when it runs.
                    ProxySingleton.IntimateAccessDeniedReasonToMemberComplete += new AC_ProxyContainer.EventHandlerIntimateAccessDeniedReasonToMemberComplete(ProxySingleton_IntimateAccessDeniedReasonToMemberCompleteMemberCheckStaff);
                    deniedresonesms2.Start();
                }
                simpleSound = new System.Media.SoundPlayer(@fileLocation + "Images/Tune/CR.wav");
                simpleSound.Play();
                txtMembershipExpired.Visibility = System.Windows.Visibility.Visible;
                switch (AccessControl_V2_Controller.Common.ApplicationVariables.RelayDevice)
                {                   
                    case "Palmetrix":
                        ErrorRelay(falsemessage);
                        break;
                }
            }
        }
        /// <summary>
        /// Visual part of the status only: the border tag is "1" or "0", and the denial message is
        /// hidden or shown to match.
        /// </summary>
        private void changestatusmessagenew(bool IsAccessible, string AccessStatus)
        {
            if (IsAccessible == true)
            {
                brdstatus.Tag = "1";
                txtMembershipExpired.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                brdstatus.Tag = "0";
               
                txtMembershipExpired.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// An empty message counts as success and marks the timestamp row as notified. In every
        /// case the handler detaches itself (delegates compare by target and method, so the new
        /// delegate matches) and ends the sending thread.
        /// </summary>
        private void ProxySingleton_IntimateAccessDeniedReasonToMemberCompleteMemberCheckStaff(string message)
        {
            if (message == "")
            {
                using (OleDbConnection conn = this.getOleDbConnection())
                {
                    conn.Open();
                    OleDbCommand cmdUpdate = new OleDbCommand();
                    cmdUpdate.Connection = conn;
                    cmdUpdate.CommandText = "Update Ac_MemberTimeStamp set IsInstantIntimationSent = 1 where MemberTimeStampId = ?";
                    cmdUpdate.Parameters.AddWithValue("@MemberTimeStampId", valmembertimestampid);
                    cmdUpdate.CommandType = CommandType.Text;
                    cmdUpdate.ExecuteNonQuery();
                }
            }

            ProxySingleton.IntimateAccessDeniedReasonToMemberComplete -= new AC_ProxyContainer.EventHandlerIntimateAccessDeniedReasonToMemberComplete(ProxySingleton_IntimateAccessDeniedReasonToMemberCompleteMemberCheckStaff);
            deniedresonesms2.Abort();
        }
        /// <summary>
        /// Opens the configured port, raises DTR, holds it for three seconds and closes the port.
        /// The port settings are parsed from text, for example "One" becomes StopBits.One. Any
        /// failure is swallowed.
        /// </summary>
        private void Custom_AccessEnable()
        {
            try
            {
                SerialPort port = new SerialPort();
                port.PortName = ApplicationVariables.PortName;
                port.BaudRate = ApplicationVariables.BaudRate;
                port.DataBits = ApplicationVariables.DataBit;
                port.StopBits = (StopBits)Enum.Parse(typeof(StopBits), ApplicationVariables.StopBit);
                port.Parity = (Parity)Enum.Parse(typeof(Parity), ApplicationVariables.Parity);

                if (port.IsOpen)
                    port.Close();
                port.Open();
                port.DtrEnable = true;
                Thread.Sleep(3000);
                port.Close();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Adds the general info and medical alert lines, each prefixed with "&gt;&gt; ", and the
        /// personalized message next to a small red icon. Children are appended to the panels, not
        /// replaced.
        /// </summary>
        private void loadGeneralAndMedical()
        {
            TextBlock txtGeneral = new TextBlock() { Text = ">> " + objCustomerInformation.GeneralInfo, FontSize = 10, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 5) };
            spGeneralInfo.Children.Add(txtGeneral);
            TextBlock txtMedicalAlert = new TextBlock() { Text = ">> " + objCustomerInformation.MedicalAlert, FontSize = 10, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 5) };
            spMedicalAlert.Children.Add(txtMedicalAlert);

            DockPanel dp = new DockPanel();

            // Pack URI to an image resource built into the AccessControl_V2 assembly.
            Image img = new Image() {Source = new BitmapImage(new System.Uri("/AccessControl_V2;component/Images/red-tra.png", UriKind.Relative)),Stretch=Stretch.Uniform,Height=10,Width=15,Margin=new Thickness(0,-2,5,0) };
            TextBlock txtMembershipdetails = new TextBlock() { Text = objCustomerInformation.PersonlizedMessage, FontSize = 10, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 5) };
            
            dp.Children.Add(img);
            dp.Children.Add(txtMembershipdetails);
            spPersonliseMessage.Children.Add(dp);
        }
    }
    }
