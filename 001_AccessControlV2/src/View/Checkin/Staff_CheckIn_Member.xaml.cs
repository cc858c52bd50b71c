/*
 * Shows one staff member's check-in result page. On load it reads the member's row from an OLE DB
 * database using varUserId and the configured auth group. It shows the photo, age and birthday
 * icon, and binds the record to the info grid. The Status column decides between granted and
 * denied: a grant plays a sound and switches a relay, either by pulsing DTR on a serial port in a
 * background thread or through SerialCommunicationMgr, depending on RelayDevice. Recent attendance
 * rows, at most five, fill a grid, and a one-shot dispatcher timer later navigates away to a
 * check-in or attendance page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Automation;

using System.Threading;
using System.Net.Sockets;
using AccessControl_V2.Entity;
using AccessControl_V2.Helpers;
using System.Configuration;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using System.Data;
using System.IO.Ports;
using System.Media;
using System.Windows.Forms;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Interaction logic for Staff_CheckIn_Member.xaml
    /// </summary>
    public partial class Staff_CheckIn_Member : Page
    {
        #region Variable

        /// <summary>
        /// Looked up on every access rather than stored, so timer_Tick's fallback branches use
        /// whichever window is active at tick time, not the one captured into the timer.
        /// </summary>
        private WinMaster winActive
        {
            get
            {
                return Helpers.Common.getActiveWindow();
            }
        }

        private Window winInActive
        {
            get
            {
                return Helpers.Common.getInactiveWindow();
            }
        }

        /// <summary>
        /// Shared by OpenRelay (grant) and the denied-message branch of changestatusmessage.
        /// </summary>
        CommunicationManager.SerialCommunicationMgr turnComm = new CommunicationManager.SerialCommunicationMgr();


        private SoundPlayer simpleSound;
        /// <summary>
        /// WinForms control created in the constructor, hosted in grdrelay on Loaded, and handed to
        /// turnComm as its DisplayName in OpenRelay.
        /// </summary>
        System.Windows.Forms.RichTextBox rtbDisplayData;

        BrushConverter bc = new BrushConverter();

        /// <summary>
        /// Used as the key by both GetUserInformation and getlastfiverecoreds, so the caller must
        /// set it before the page raises Loaded.
        /// </summary>
        public string varUserId;
        #endregion

        /// <summary>
        /// Created in the Loaded handler, so it stays null until the page has loaded once.
        /// </summary>
        DispatcherTimerClass timer;

        public Staff_CheckIn_Member()
        {
            InitializeComponent();
            rtbDisplayData = new System.Windows.Forms.RichTextBox();
            rtbDisplayData.Width = 100;
            rtbDisplayData.Height = 100;
            rtbDisplayData.Name = "rtbDisplayData";

            // All data loading happens in Loaded rather than the constructor, which lets the
            // caller assign varUserId after construction.
            this.Loaded += new RoutedEventHandler(Staff_CheckIn_Member_Loaded);
            this.Unloaded += new RoutedEventHandler(Staff_CheckIn_Member_Unloaded);
        }

        void Staff_CheckIn_Member_Unloaded(object sender, RoutedEventArgs e)
        {
            // The null check covers an Unloaded that arrives without a preceding Loaded, when no
            // timer exists yet.
            if (timer != null)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Filled in Loaded before changestatusmessage runs, because the Palmetrix branch reads its
        /// RegistrationId and UserName.
        /// </summary>
        private userInformation objuserInformation = null;

        void Staff_CheckIn_Member_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
            host.Child = rtbDisplayData;
            // Hosting the RichTextBox in a WindowsFormsHost puts the WinForms control into the WPF
            // visual tree.
            grdrelay.Children.Add(host);

            objuserInformation = GetUserInformation();

            if (!string.IsNullOrEmpty(objuserInformation.UserImagePath))
            {
                try
                {
                    // The stored relative image path is appended to the lower-cased application
                    // base directory. Any bad path or load error is swallowed, leaving the image
                    // control unchanged.
                    Uri ol = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower() + Convert.ToString(objuserInformation.UserImagePath)));
                    imgStaff.Source = new BitmapImage(ol);
                }
                catch (Exception)
                {
                }
            }
            // The Status column text, converted to bool, selects the granted or denied display and
            // relay action.
            changestatusmessage(Convert.ToBoolean(objuserInformation.IsAccess));
            grdInfo.DataContext = objuserInformation;

            getlastfiverecoreds();

            timer = new DispatcherTimerClass();
            timer.ActiveWin = winActive;
            timer.InActiveWin = winInActive;
            // WaitScreen is a count of seconds; the page stays visible for one interval before
            // timer_Tick navigates away.
            timer.Interval = TimeSpan.FromSeconds(ApplicationVariables.WaitScreen);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }


        void timer_Tick(object sender, EventArgs e)
        {
            // "1:G" is matched case-insensitively and "1:1" exactly. Both send the active window
            // to a group check-in page with isloading false; a second window, if present, gets its
            // own page with isloading true.
            if (ApplicationVariables.VerificationMode.ToLower() == "1:g" || ApplicationVariables.VerificationMode == "1:1")
            {
                timer.ActiveWin.frmContent.Navigate(new Checkin_Group(ApplicationVariables.VerificationMode.ToLower()) { isloading = false });
                if (timer.InActiveWin != null)
                {
                    ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin_Group(ApplicationVariables.VerificationMode.ToLower()) { isloading = true });
                }
            }
            else
            {
                // Outside those modes, the defaultpage app setting chooses the return page:
                // "staffattendance", "checkin", or the active window's own PageName as a fallback.
                if ((Convert.ToString(ConfigurationManager.AppSettings["defaultpage"]) == "staffattendance"))
                {
                    winActive.HeaderVisible("staffattendance");
                    timer.ActiveWin.frmContent.Navigate(new AccessControl_V2.View.Staff_Attendance.StaffAttendancePalmProcess() { isloaded = false });
                }
                else if ((Convert.ToString(ConfigurationManager.AppSettings["defaultpage"]) == "checkin"))
                {
                    winActive.HeaderVisible("checkin");
                    winActive.frmContent.Navigate(new Checkin_Palm(ApplicationVariables.VerificationMode) { isLoaded = false });
                }
                else
                {
                    winActive.frmContent.Navigate(new Uri(winActive.PageName, UriKind.RelativeOrAbsolute));
                }
            }
            // Stopping after the first tick makes the timer one-shot, so navigation happens once.
            timer.Stop();
        }

        private void getlastfiverecoreds()
        {
            List<StaffAttendFiveRecords> lstS = new List<StaffAttendFiveRecords>();
            DataTable dtbl = new DataTable();
            AccessControl_V2_Controller.AccessControl_V2_Wrapper obj = new AccessControl_V2_Controller.AccessControl_V2_Wrapper();
            // The wrapper fills dtbl through the ref parameter; only its row count is checked
            // afterwards.
            bool IsExists = obj.GetLastFiveRecords(varUserId, ref dtbl);
            if (dtbl.Rows.Count > 0)
            {
                for (Int32 i = 0; i <= dtbl.Rows.Count - 1; i++)
                {
                    StaffAttendFiveRecords objf = new StaffAttendFiveRecords();
                    objf.AttendenceDate = Convert.ToString(dtbl.Rows[i]["UserShiftTimeStamp"]);
                    // ShiftTiming is set only when both StartTime and EndTime are non-empty;
                    // otherwise it keeps its default.
                    if (Convert.ToString(dtbl.Rows[i]["StartTime"]) != "" && Convert.ToString(dtbl.Rows[i]["EndTime"]) != "")
                    {
                        // Produces a 12-hour range, for example "09:00 AM - 06:00 PM".
                        objf.ShiftTiming = DateTime.Parse(Convert.ToString(dtbl.Rows[i]["StartTime"])).ToString("hh:mm tt") + " - " + DateTime.Parse(Convert.ToString(dtbl.Rows[i]["EndTime"])).ToString("hh:mm tt");
                    }
                    objf.ShiftInOut = Convert.ToString(dtbl.Rows[i]["timeInOut"]);
                    objf.InOutTime = DateTime.Parse(Convert.ToString(dtbl.Rows[i]["UserShiftTimeStamp"])).ToString("hh:mm tt");
                    objf.CenterName = Convert.ToString(dtbl.Rows[i]["CenterName"]);
                    objf.Status = Convert.ToString(dtbl.Rows[i]["Status"]);
                    lstS.Add(objf);
                    // Stops after five items even if the query returned more rows, so the grid
                    // never shows more than five.
                    if (lstS.Count == 5)
                        break;
                }
                // With rows present the list is bound and the "no records" border hidden; with
                // none the border is shown and the grid keeps its previous source.
                dgStaffAttendence.ItemsSource = lstS;
                brdrecordstatus.Visibility = Visibility.Collapsed;
            }
            else
            {
                brdrecordstatus.Visibility = Visibility.Visible;
            }
        }

        private System.Data.OleDb.OleDbConnection getOleDbConnection()
        {
            return AccessControl_V2_Controller.Common.Common.getOleDbConnection();
        }

        private userInformation GetUserInformation()
        {
            userInformation objUserInformation = new userInformation();
            System.Data.OleDb.OleDbConnection objcn = getOleDbConnection();
            System.Data.OleDb.OleDbDataReader objOleDbDataReader = null;
            try
            {
                objcn.Open();

                System.Data.OleDb.OleDbCommand myCommand = new System.Data.OleDb.OleDbCommand();
                // OLE DB parameters are positional, so the two AddWithValue calls must stay in the
                // same order as the ? markers; their names are ignored.
                myCommand.CommandText = "SELECT Ac_Users.Userid, Ac_Users.TenantId, Ac_Users.FirstName, Ac_Users.LastName, Ac_Users.UserName, Ac_Users.Logon, Ac_Users.EmailId, Ac_Users.Status, Ac_Users.Department, Ac_Users.MobileNo, Ac_Users.DefaultLanguage, Ac_Users.BirthDate, Ac_Users.EmployeeImagePath, Ac_Users.EmployeeEnrollmentKey_new FROM Ac_Users WHERE Userid=? AND AuthGroupid = ?";
                myCommand.Parameters.AddWithValue("@Userid", varUserId);
                myCommand.Parameters.AddWithValue("@AuthGroupid", ApplicationVariables.AuthGroupId);


                myCommand.CommandType = CommandType.Text;
                myCommand.Connection = objcn;
                objOleDbDataReader = myCommand.ExecuteReader();

                if (objOleDbDataReader != null)
                {
                    if (objOleDbDataReader.HasRows)
                    {
                        // Every field is overwritten on each row, so if several rows matched, the
                        // last one read wins. With no rows the object comes back with default
                        // values.
                        while (objOleDbDataReader.Read())
                        {
                            objUserInformation.UserID = Convert.ToString(objOleDbDataReader["Userid"]);
                            objUserInformation.UserName = Convert.ToString(objOleDbDataReader["FirstName"]) + " " + Convert.ToString(objOleDbDataReader["LastName"]);
                            // The " - " prefix is for display; OpenRelay's caller strips the
                            // hyphen before sending the id to the relay.
                            objUserInformation.RegistrationId = " - " + Convert.ToString(objOleDbDataReader["EmployeeEnrollmentKey_new"]);
                            objUserInformation.Gender = string.Empty;
                            objUserInformation.UserDepartment = Convert.ToString(objOleDbDataReader["Department"]);
                            objUserInformation.AccessDateTime = Convert.ToString(ApplicationVariables.ServerDateTime);
                            objUserInformation.IsAccess = Convert.ToString(objOleDbDataReader["Status"]);
                            // A blank BirthDate column becomes an empty string; otherwise it is
                            // reformatted as "dd MMM yyyy", which the age block below parses back.
                            objUserInformation.BirthDate = objOleDbDataReader["BirthDate"].ToString().Trim() == "" ? string.Empty : Convert.ToDateTime(objOleDbDataReader["BirthDate"]).ToString("dd MMM yyyy");
                            objUserInformation.UserImagePath = Convert.ToString(objOleDbDataReader["EmployeeImagePath"]);
                            objUserInformation.CenterName = ApplicationVariables.TenantName;
                            // Only "en-US" maps to English; any other value, including empty,
                            // shows Hindi.
                            objUserInformation.Language = (Convert.ToString(objOleDbDataReader["DefaultLanguage"]) == "en-US" ? "English" : "Hindi");
                            objUserInformation.MobContact1 = Convert.ToString(objOleDbDataReader["MobileNo"]);
                            objUserInformation.EmailContact = Convert.ToString(objOleDbDataReader["EmailId"]);

                            if (!string.IsNullOrEmpty(objUserInformation.BirthDate))
                            {
                                DateTime birthday = Convert.ToDateTime(objUserInformation.BirthDate);
                                // Age is the year difference minus one if this year's birthday has
                                // not yet come. Example: born in month 8 on day 20, server date
                                // month 8 day 10, year difference 30, so age is 29.
                                int age = ApplicationVariables.ServerDateTime.Year - birthday.Year;
                                if (ApplicationVariables.ServerDateTime.Month < birthday.Month || ApplicationVariables.ServerDateTime.Month == birthday.Month &&
                                    ApplicationVariables.ServerDateTime.Day < birthday.Day) age--;
                                objUserInformation.UserAge = age + " Yrs";
                                DateTime objDob = Convert.ToDateTime(objUserInformation.BirthDate);
                                // The birthday icon shows only when both month and day match the
                                // server date.
                                imgBirth.Visibility = objDob.Month.Equals(ApplicationVariables.ServerDateTime.Month) ? (objDob.Day.Equals(ApplicationVariables.ServerDateTime.Day) ? Visibility.Visible : Visibility.Collapsed) : Visibility.Collapsed;
                            }
                            else
                            {
                                imgBirth.Visibility = Visibility.Collapsed;
                            }

                        }
                        objOleDbDataReader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors pop up only when ScreenOption does not contain "No"; either way the
                // partly filled object is still returned.
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    System.Windows.MessageBox.Show(ex.Message);
            }
            finally
            {
                // The connection is closed and disposed in finally, whether the query succeeded or
                // threw.
                if (objcn != null)
                {
                    objcn.Close();
                    objcn.Dispose();
                }
            }
            return objUserInformation;
        }

        private void changestatusmessage(bool IsAccessible)
        {
            string BaseDirectoryLocation = AppDomain.CurrentDomain.BaseDirectory;
            if (IsAccessible)
            {
                // Tag carries the result as "1" for granted and "0" for denied.
                brdstatus.Tag = "1";
                try
                {

                    simpleSound = new SoundPlayer(BaseDirectoryLocation + "Images/Tune/Granted.wav");
                    simpleSound.Play();

                    // RelayDevice values other than "serialport" and "Palmetrix" only play the
                    // sound.
                    switch (ApplicationVariables.RelayDevice)
                    {
                        case "serialport":
                            // Runs on a background thread because Custom_AccessEnable sleeps three
                            // seconds; IsBackground keeps it from holding the process open at
                            // exit.
                            Thread t = new Thread(() =>
                            {
                                Custom_AccessEnable();
                            }) { IsBackground = true };
                            t.Start();
                            break;
                        case "Palmetrix":
                            OpenRelay((objuserInformation.RegistrationId.Replace("-", "")), objuserInformation.UserName, string.Empty, string.Empty);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the sound or relay step is reported only when ScreenOption
                    // allows it, and the granted layout is still applied.
                    if (!ApplicationVariables.ScreenOption.Contains("No"))
                        System.Windows.MessageBox.Show(ex.ToString());
                }

                txtMembershipExpired.Visibility = Visibility.Collapsed;
            }
            else
            {
                brdstatus.Tag = "0";
                txtMembershipExpired.Visibility = Visibility.Visible;

                // On denial, only the Palmetrix device is told why; other devices just get the
                // on-screen message.
                switch (ApplicationVariables.RelayDevice)
                {

                    case "Palmetrix":
                        turnComm.accessDeniedMsg("Staff is inactive", string.Empty);
                        break;
                }
            }
        }

        private void Custom_AccessEnable()
        {
            try
            {
                SerialPort _serialPort = new SerialPort();
                _serialPort.PortName = ApplicationVariables.PortName;
                _serialPort.BaudRate = ApplicationVariables.BaudRate;
                _serialPort.DataBits = ApplicationVariables.DataBit;
                // StopBit and Parity settings must be StopBits and Parity enum member names, such
                // as "One" or "None"; otherwise Enum.Parse throws into the silent catch.
                _serialPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), ApplicationVariables.StopBit);
                _serialPort.Parity = (Parity)Enum.Parse(typeof(Parity), ApplicationVariables.Parity);

                if (_serialPort.IsOpen)
                    _serialPort.Close();

                _serialPort.Open();
                // Raising DTR for three seconds and then closing the port forms the pulse that
                // drives the relay. Open errors are swallowed, so a missing port fails without
                // notice.
                _serialPort.DtrEnable = true;
                System.Threading.Thread.Sleep(3000);
                _serialPort.Close();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Copies the port settings into turnComm as strings, then opens the port, sends relayOn
        /// and closes it, all synchronously on the calling UI thread.
        /// </summary>
        private void OpenRelay(string Id, string FirstName, string MiddleName, string LastName)
        {
            turnComm.BaudRate = Convert.ToString(ApplicationVariables.BaudRate);
            turnComm.DataBits = Convert.ToString(ApplicationVariables.DataBit);
            turnComm.Parity = ApplicationVariables.Parity;
            turnComm.PortName = ApplicationVariables.PortName;
            turnComm.StopBits = ApplicationVariables.StopBit;
            turnComm.DisplayName = rtbDisplayData;
            turnComm.OpenPort();
            turnComm.relayOn(Id, FirstName, MiddleName, LastName);
            turnComm.ClosePort();
        }
    }
}
