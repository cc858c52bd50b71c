/*
 * Records one staff attendance punch and shows the result page for it. The constructor receives
 * late and early reasons and comments, a staff detail array and shift data. Page_Loaded fills the
 * labels, plays the granted tune and may open a relay. It then writes an Ac_UserShift row, unless
 * one already exists for that user, shift and date, and an Ac_UserShiftTimeStamp row, both in one
 * OleDb transaction. It shows the user's recent records and starts a timer, whose tick sends the
 * windows back to the configured default page.
 */
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;
using AxZKFPEngXControl;
using CommunicationManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO.Ports;
using System.Linq;
using System.Media;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using AccessControl_V2.Entity;
using System.Windows.Media.Animation;
using AccessControl_V2_Controller;

namespace AccessControl_V2.View.Staff_Attendance
{
    /// <summary>
    /// Interaction logic for StaffAttendanceSummary.xaml
    /// </summary>
    public partial class StaffAttendanceSummary : Page
    {
        /// <summary>
        /// Created only when Page_Loaded saves a punch; stopped by its own tick or when the page
        /// unloads.
        /// </summary>
        DispatcherTimer timer;

        /// <summary>
        /// Indices 1, 2, 3 and 6 are always read; where the user id and image are found depends on
        /// the array length, checked in Page_Loaded.
        /// </summary>
        String[] staffdetails;
        string latecomobvalue;
        string latecomments;
        string earlyreason;
        string earlycomments;
        /// <summary>
        /// Only element 0 is used, cast to string[]: 0 shift id, 1 shift name, 2 sub-shift id, 3
        /// sub-shift name, 4 actual punch time, which may be empty.
        /// </summary>
        ArrayList ShiftData;
        /// <summary>
        /// WinForms box hosted in grdrelay on load and handed to turnComm as its display target.
        /// </summary>
        System.Windows.Forms.RichTextBox rtbDisplayData;
        SoundPlayer simpleSound;
        /// <summary>
        /// This class only reads it, in the Page_Loaded condition that decides whether a punch is
        /// saved.
        /// </summary>
        public bool isloaded = false;
        public bool isgranted = false;
        /// <summary>
        /// True when the workstation's auth group is Reader; timer_Tick then goes to barcode pages
        /// instead of palm or check-in pages.
        /// </summary>
        bool isBarcodeReader { get { return (AccessControl_V2_Controller.Common.ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader); } }

        /// <summary>
        /// Both window lookups run again on each access, so they reflect the windows open at that
        /// moment.
        /// </summary>
        private Window winInActive {get{return AccessControl_V2.Helpers.Common.getInactiveWindow();}}

        private WinMaster winActive {get {return Helpers.Common.getActiveWindow();}}

        public PrgressStatus pstatus = new PrgressStatus();

        AC_ProxyContainer ProxySingleton = AC_ProxyContainer.GetInstance();

        public StaffAttendanceSummary(string latecmb, string latecmnts,string earlycmb, string earlycmnts, String[] _staffdetails, ArrayList oShiftData )
        {
            InitializeComponent();

            // Created in the constructor, but placed in the page only in Page_Loaded, once
            // grdrelay is available.
            rtbDisplayData = new System.Windows.Forms.RichTextBox();
            rtbDisplayData.Width = 100;
            rtbDisplayData.Height = 100;
            rtbDisplayData.Name = "rtbDisplayData";

            staffdetails = _staffdetails;
            latecomments = latecmnts;
            earlyreason = earlycmb;
            earlycomments = earlycmnts;
            latecomobvalue = latecmb;
            ShiftData = oShiftData;
        }

         /// <summary>
         /// Shared by calls to OpenRelay, which sets its port settings before each use.
         /// </summary>
         SerialCommunicationMgr turnComm = new SerialCommunicationMgr();

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowsFormsHost host = new WindowsFormsHost();
                host.Child = rtbDisplayData;
                grdrelay.Children.Add(host);

                txtusername.Text = Convert.ToString(staffdetails[3]);
                txturegidval.Text = Convert.ToString(staffdetails[1]);
                txtdepartmentval.Text = Convert.ToString(staffdetails[6]);

                string UserImage = string.Empty;
                // A 10-element array holds the user id at 0 and the image at 9; any other length
                // holds them at 11 and 12.
                if (staffdetails.Count() == 10)
                {
                    txtuserid.Text = Convert.ToString(staffdetails[0]);
                    UserImage = staffdetails[9];
                }
                else
                {
                    txtuserid.Text = Convert.ToString(staffdetails[11]);
                    UserImage = staffdetails[12];
                }

                // The image path is the lower-cased base directory plus the stored relative path;
                // if loading fails, the error is swallowed and the image is left as it was.
                if (!string.IsNullOrEmpty(UserImage))
                {
                    try
                    {
                        Uri imgsoruce = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower() + UserImage));
                        imguser.Source = new BitmapImage(imgsoruce);
                    }
                    catch (Exception) { }
                }

                brdstatus.Tag = "1";

                // This is the same as isloaded || winInActive == null || only one window open, so
                // the punch is skipped only on a first load while a second window exists.
                if (!(!isloaded && winInActive != null) || Application.Current.Windows.Count == 1)
                {
                    String sPath = AppDomain.CurrentDomain.BaseDirectory;
                    simpleSound = new SoundPlayer(sPath + @"Images/Tune/Granted.wav");
                    simpleSound.Play();

                    // The relay opens only if element 2 is exactly the text "True".
                    if (Convert.ToString(staffdetails[2]) == "True")
                    {
                        switch (AccessControl_V2_Controller.Common.ApplicationVariables.RelayDevice)
                        {
                            case "serialport":
                                // Runs on a background thread so the serial exchange does not hold
                                // up the UI, and so it does not keep the process alive on exit.
                                Thread Lockthreadopen = new Thread(delegate()
                                {
                                    Custom_AccessEnable();
                                });
                                Lockthreadopen.IsBackground = true;
                                Lockthreadopen.Start();
                                break;
                            // The Palmetrix relay runs on the UI thread and passes the
                            // registration id and name.
                            case "Palmetrix":
                                OpenRelay(txturegidval.Text, txtusername.Text, string.Empty, string.Empty);
                                break;
                        }
                    }


                    //do the staff attendance save process
                    int result = 0;
                    // The shift date comes from element 4 of the shift data, or from the server
                    // time when that element is empty.
                    string Actualpalmdatetime = Convert.ToString(((string[])ShiftData[0])[4]) == "" ? Convert.ToString((AccessControl_V2_Controller.Common.ApplicationVariables.ServerDateTime)) : Convert.ToString(((string[])ShiftData[0])[4]);
                    string shiftId = Convert.ToString(((string[])ShiftData[0])[0]);

                    OleDbConnection conn = null;
                    // The insert steps share this connection and transaction; the lookup below
                    // opens its own connection, so it does not run inside the transaction.
                    conn = new OleDbConnection(AccessControl_V2.Properties.Settings.Default.ConnectionString);
                    conn.Open();
                    OleDbTransaction tran = conn.BeginTransaction();
                    int user_id = Convert.ToInt32(txtuserid.Text);

                    // check the date against the row exists
                    result = getshiftdatebyuserid(Actualpalmdatetime, Convert.ToString(user_id),shiftId);

                    // insert the row if the data is not  exitst
                    if (result == 0)
                    {
                        // Inserts the shift row and returns its new AutoNumber id; on failure it
                        // rolls back and returns 0.
                        result = savethetimestamp(Convert.ToString(((string[])ShiftData[0])[0]), Convert.ToString(((string[])ShiftData[0])[1]),
                                    DateTime.Parse(Actualpalmdatetime).ToString("dd-MMM-yyyy hh:mm tt"),
                                    user_id,
                                    tran,
                                    conn);
                    }

                    // The punch is stamped with the current server time, while Actualpalmdatetime
                    // stays the shift date.
                    string palmdatetime = Convert.ToString(AccessControl_V2_Controller.Common.ApplicationVariables.ServerDateTime);

                    // The timestamp row is linked to the shift row through result, whether that
                    // row was found or just inserted.
                    int outputresult = saveshifttimestamp(Convert.ToString(result), Convert.ToString(((string[])ShiftData[0])[2]),
                                        Convert.ToString(((string[])ShiftData[0])[3]),
										DateTime.Parse(palmdatetime).ToString("dd-MMM-yyyy hh:mm tt"),
                                        ApplicationVariables.staffAttendanceInOutValue,
                                        latecomobvalue,
                                        latecomments,
                                        Convert.ToString(((string[])ShiftData[0])[0]),
                                         DateTime.Parse(Actualpalmdatetime).ToString("dd-MMM-yyyy hh:mm tt"),
                                        user_id,
                                        earlyreason,
                                        earlycomments,
                                        tran,
                                        conn);
                    // Commits only when the timestamp insert reports affected rows.
                    if (outputresult > 0)
                    {
                        tran.Commit();
                    }
                    else
                    {
                        if (tran != null)
                        {
                            // After a commit or rollback the transaction's Connection is null, so
                            // this skips a second rollback when a helper already rolled back.
                            if (tran.Connection != null)
                            {
                                tran.Rollback();
                            }
                        }
                        MessageBox.Show("attedance not saved");
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                   
                    // Leaves the result on screen for WaitScreen seconds before timer_Tick
                    // navigates away.
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromSeconds(AccessControl_V2_Controller.Common.ApplicationVariables.WaitScreen);
                    timer.Tick += new EventHandler(timer_Tick);
                    timer.Start();
                }

                // Recent records are shown even when the save branch was skipped.
                getlastfiverecoreds();

                if (winInActive != null) winActive.appmtmemberstaffattd.refreshStaffAttendance();

                // Both refresh conditions are checked on their own, so the list can be refreshed
                // twice.
                if (winActive.Tag.ToString() == "staffmenu") winActive.appmtmemberstaffattd.refreshStaffAttendance();
            }
            catch (Exception ex)
            {
                // Errors are shown unless the ScreenOption setting contains "No".
                if (!AccessControl_V2_Controller.Common.ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// OleDb binds parameters by position, so AddWithValue order must match the placeholder
        /// order; the date is compared as text in dd-MMM-yyyy form, which ignores time of day.
        /// </summary>
        private int getshiftdatebyuserid(string checkoutdate, string userid, string shiftId)
        {

            OleDbConnection conn = null;
            conn = AccessControl_V2.Helpers.Common.getOleDbConnection();

            try
            {
                conn.Open();
                OleDbCommand Cmd = new OleDbCommand();
                Cmd.CommandText = "Select * from Ac_userShift Where userID=@userID And Format(userShiftDate,'dd-MMM-yyyy') = @usershiftdate And ShiftId = @ShiftId";
                Cmd.CommandType = CommandType.Text;
                Cmd.Connection = conn;
                Cmd.Parameters.AddWithValue("@userID", userid);
                Cmd.Parameters.AddWithValue("@usershiftdate", DateTime.Parse(checkoutdate).ToString("dd-MMM-yyyy"));
                Cmd.Parameters.AddWithValue("@ShiftId", shiftId);

                OleDbDataReader dr = Cmd.ExecuteReader();
                int userShiftId = 0;
                if (dr != null)
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // If several rows match, the id of the last one read is returned.
                            userShiftId = Convert.ToInt32(dr["userShiftId"]);
                        }
                        dr.Close();
                    }
                }
                return userShiftId;
            }
            catch (Exception)
            {
                // Any error is reported as 0, the same as no match, so the caller then inserts a
                // new shift row.
                return 0;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }
        private void Sync_Complete(string message)
        {
        }

        private int savethetimestamp(string shiftId, string shiftName, string shiftDate, int userId,OleDbTransaction tran,OleDbConnection conn)
        {
            try
            {
                StringBuilder Query = new StringBuilder();
                Query.Append("Insert into Ac_UserShift(shiftId,shiftName,userShiftDate,userID,");
                Query.Append("type,CenterId,MachineID,Sync_Type)Values(");
                Query.Append(" @shiftId,");
                Query.Append(" @shiftName,");
                Query.Append(" @userShiftDate,");
                Query.Append(" @userID,");
                Query.Append(" 'Normal',");
                Query.Append(" @CenterId,");
                Query.Append(" @MachineID,");
                Query.Append(" 'Push')");
                OleDbCommand Cmd = new OleDbCommand(Query.ToString(), conn);
                Cmd.Transaction = tran;
                // Parameters are added in placeholder order because OleDb binds by position, not
                // by name.
                Cmd.Parameters.AddWithValue("@shiftId", shiftId ?? string.Empty);
                Cmd.Parameters.AddWithValue("@shiftName", shiftName ?? string.Empty);
                Cmd.Parameters.AddWithValue("@userShiftDate", shiftDate ?? string.Empty);
                Cmd.Parameters.AddWithValue("@userID", userId);
                Cmd.Parameters.AddWithValue("@CenterId", AccessControl_V2_Controller.Common.ApplicationVariables.TenantId);
                Cmd.Parameters.AddWithValue("@MachineID", AccessControl_V2_Controller.Common.ApplicationVariables.MachineId);

                OleDbCommand Cmd1 = new OleDbCommand(string.Format("SELECT @@IDENTITY"), conn);
                Cmd1.Transaction = tran;
                Cmd.CommandType = CommandType.Text;
                // The insert must run before the identity query, which returns the last id
                // generated on this connection.
                Cmd.ExecuteNonQuery();

                Cmd1.CommandType = CommandType.Text;
                return (int)Cmd1.ExecuteScalar();
            }
            catch (Exception)
            {
                // The transaction is rolled back here, so the caller's later commit check sees it
                // has no connection.
                if (tran != null)
                {
                    if (tran.Connection != null)
                    {
                        tran.Rollback();
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Inserts one timestamp row of 22 columns; Sync_Type is the literal 'Push', and
        /// VerifiedTime is either a parameter or a literal NULL.
        /// </summary>
        private int saveshifttimestamp(string userShiftID, string subShiftID,
                                        string subShiftName, string PalmDateTime, string timeInOut,
                                        string LateReason, string LateComments,
                                        string shiftId, string userShiftdate, int userId,string earlyreason,
                                        string earlycomments,
                                        OleDbTransaction tran, OleDbConnection conn)
        {
            try
            {
                StringBuilder Query = new StringBuilder();
                Query.Append("Insert into Ac_UserShiftTimeStamp(userShiftID,subShiftID,subShiftName,UserShiftTimeStamp,timeInOut,LateReason,");
                Query.Append("LateComments, CenterId, CenterName,MachineId,");
                Query.Append("Sync_Type,ShiftId,UserShiftDate,UserId,EarlyReason,EarlyComments,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments)Values(");
                Query.Append(" @userShiftID,");
                Query.Append(" @subShiftID,");
                Query.Append(" @subShiftName,");
                Query.Append(" @UserShiftTimeStamp,");
                Query.Append(" @timeInOut,");
                Query.Append(" @LateReason,");
                Query.Append(" @LateComments,");
                Query.Append(" @CenterId,");
                Query.Append(" @CenterName,");
                Query.Append(" @MachineId,");
                Query.Append(" 'Push',");
                Query.Append(" @ShiftId,");
                Query.Append(" @UserShiftDate,");
                Query.Append(" @UserId,");
                Query.Append(" @EarlyReason,");
                Query.Append(" @EarlyComments,");
                Query.Append(" @MachineTime,");
                Query.Append(" @ServerTime,");
                Query.Append(" @TimeType,");
                Query.Append(" @MachineTimeVerifiedby,");
                // When there is no verified time the placeholder is left out and its parameter
                // below is skipped too, keeping @VerifiedComments in the last position.
                if(AccessControl_V2_Controller.Common.ApplicationVariables.OfflineVerifiedTime == null)
                    Query.Append("NULL,");
                else
                    Query.Append(" @VerifiedTime,");
                Query.Append(" @VerifiedComments)");
                OleDbCommand Cmd = new OleDbCommand(Query.ToString(), conn);
                Cmd.Transaction = tran;
                Cmd.CommandType = CommandType.Text;
                Cmd.Parameters.AddWithValue("@userShiftID", userShiftID);
                Cmd.Parameters.AddWithValue("@subShiftID", subShiftID ?? string.Empty);
                Cmd.Parameters.AddWithValue("@subShiftName", subShiftName ?? string.Empty);
                Cmd.Parameters.AddWithValue("@UserShiftTimeStamp", PalmDateTime ?? string.Empty);
                Cmd.Parameters.AddWithValue("@timeInOut", timeInOut ?? string.Empty);
                Cmd.Parameters.AddWithValue("@LateReason", Convert.ToString(LateReason));
                Cmd.Parameters.AddWithValue("@LateComments", Convert.ToString(LateComments));
                Cmd.Parameters.AddWithValue("@CenterId", AccessControl_V2_Controller.Common.ApplicationVariables.TenantId);
                Cmd.Parameters.AddWithValue("@CenterName", Convert.ToString(AccessControl_V2_Controller.Common.ApplicationVariables.TenantName));
                Cmd.Parameters.AddWithValue("@MachineId", AccessControl_V2_Controller.Common.ApplicationVariables.MachineId);
                Cmd.Parameters.AddWithValue("@ShiftId", shiftId ?? string.Empty);
                Cmd.Parameters.AddWithValue("@UserShiftDate", userShiftdate ?? string.Empty);
                Cmd.Parameters.AddWithValue("@UserId", Convert.ToString(userId));
                Cmd.Parameters.AddWithValue("@EarlyReason", Convert.ToString(earlyreason));
                Cmd.Parameters.AddWithValue("@EarlyComments", Convert.ToString(earlycomments));
                // Records both the local clock and the server time; TimeType names which one is in
                // effect.
                Cmd.Parameters.AddWithValue("@MachineTime", DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"));
                Cmd.Parameters.AddWithValue("@ServerTime", AccessControl_V2_Controller.Common.ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy hh:mm tt"));
                Cmd.Parameters.AddWithValue("@TimeType", AccessControl_V2_Controller.Common.ApplicationVariables.IsServerTime == true ? "Server" : "Machine");
                Cmd.Parameters.AddWithValue("@MachineTimeVerifiedby", Convert.ToString(AccessControl_V2_Controller.Common.ApplicationVariables.OfflineAdminID));
                if(AccessControl_V2_Controller.Common.ApplicationVariables.OfflineVerifiedTime != null)
                    Cmd.Parameters.AddWithValue("@VerifiedTime", AccessControl_V2_Controller.Common.ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm tt"));
                // A null VerifiedComments is stored as an empty string.
                if(AccessControl_V2_Controller.Common.ApplicationVariables.VerifiedComments == null)
                    Cmd.Parameters.AddWithValue("@VerifiedComments", string.Empty);
                else
                    Cmd.Parameters.AddWithValue("@VerifiedComments", Convert.ToString(AccessControl_V2_Controller.Common.ApplicationVariables.VerifiedComments));
                // Returns the number of rows inserted, which Page_Loaded needs to be above zero
                // before committing.
                return Cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The error is shown here; Page_Loaded then also shows its own message when it
                // gets 0.
                MessageBox.Show("attendance not saved :" + ex.Message);
                if (tran != null)
                {
                    if (tran.Connection != null)
                    {
                        tran.Rollback();
                    }
                }
                return 0;
            }
        }





        /// <summary>
        /// Stops a pending tick, so that it cannot navigate after the page has been left.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e) {
            if (timer != null)
                timer.Stop();
        }

        /// <summary>
        /// Asks the controller wrapper for the user's recent records and turns each row into a grid
        /// item; when there are none, the no-records border is shown instead.
        /// </summary>
        private void getlastfiverecoreds() {
            List<StaffAttendFiveRecords> ilststaffattendrecord = new List<StaffAttendFiveRecords>();

            DataTable odataset = new DataTable();

            AccessControl_V2_Controller.AccessControl_V2_Wrapper objAccessControl_V2_Wrapper = new AccessControl_V2_Controller.AccessControl_V2_Wrapper();

            bool isrecordfound = objAccessControl_V2_Wrapper.GetLastFiveRecords(txtuserid.Text, ref odataset);

            if (odataset.Rows.Count > 0) {
                for (int i = 0; i <= odataset.Rows.Count - 1; i++) {
                    StaffAttendFiveRecords ostaffattendrecords = new StaffAttendFiveRecords();
                    ostaffattendrecords.AttendenceDate = Convert.ToString(odataset.Rows[i]["UserShiftTimeStamp"]);
                    // The shift timing is shown as start and end times, e.g. 09:00 AM - 06:00 PM,
                    // and left empty when both are blank.
                    if (Convert.ToString(odataset.Rows[i]["StartTime"]) != "" || Convert.ToString(odataset.Rows[i]["EndTime"]) != "") {
                        ostaffattendrecords.ShiftTiming = DateTime.Parse(Convert.ToString(odataset.Rows[i]["StartTime"])).ToString("hh:mm tt") + " - " + DateTime.Parse(Convert.ToString(odataset.Rows[i]["EndTime"])).ToString("hh:mm tt");
                    }
                    else {
                        ostaffattendrecords.ShiftTiming = "";
                    }
                    ostaffattendrecords.ShiftInOut = Convert.ToString(odataset.Rows[i]["timeInOut"]);
                    // The in or out time is the punch timestamp reduced to hours and minutes.
                    ostaffattendrecords.InOutTime = DateTime.Parse(Convert.ToString(odataset.Rows[i]["UserShiftTimeStamp"])).ToString("hh:mm tt");
                    ostaffattendrecords.CenterName = Convert.ToString(odataset.Rows[i]["CenterName"]);
                    ostaffattendrecords.Status = Convert.ToString(odataset.Rows[i]["Status"]);
                    ilststaffattendrecord.Add(ostaffattendrecords);
                }
                dgStaffAttendence.ItemsSource = ilststaffattendrecord;
                brdrecordstatus.Visibility = Visibility.Collapsed;
            }
            else {
                brdrecordstatus.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Picks the next page from the defaultpage app setting: barcode readers move this page's
        /// own navigation service, while other workstations navigate the main window's frame.
        /// </summary>
        void timer_Tick(object sender, EventArgs e) {
            if (Convert.ToString(ConfigurationManager.AppSettings["defaultpage"]) == "staffattendance") {
                if (isBarcodeReader) {
                   winActive.HeaderVisible( "staffattendance");
                   this.NavigationService.Navigate(new AccessControl_V2.View.Barcode.staffAttdBarcode());
                }
                else {
                    winActive.HeaderVisible("staffattendance");
             
                    winActive.frmContent.Navigate(new AccessControl_V2.View.Staff_Attendance.StaffAttendancePalmProcess());
                    // Only the palm path raises this menu event.
                    Helpers.Common.RaiseEvent("memberstaffattmenu", "staffattendance");
                }
            }
           else if (Convert.ToString(ConfigurationManager.AppSettings["defaultpage"]) == "checkin") {
               if (isBarcodeReader) {
                   winActive.HeaderVisible( "checkin");
                   this.NavigationService.Navigate(new AccessControl_V2.View.Barcode.checkidentitybybarcode());
               }
               else {
                   winActive.HeaderVisible("checkin");
                   winActive.frmContent.Navigate(new AccessControl_V2.View.Checkin.Checkin_Group(ApplicationVariables.VerificationMode) { isloading = false });
               }
           }
            else
            {
                // Any other setting reloads the page named by the main window.
                winActive.frmContent.Navigate(new System.Uri(winActive.PageName, UriKind.RelativeOrAbsolute));
            }



            // If a second window has a different Tag, it is reset to the check-in group page with
            // isloading set to true.
            if (winInActive != null) {
                if (winActive.Tag != winInActive.Tag) {
                    WinMaster inWin = (WinMaster)winInActive;
                    inWin.HeaderVisible("checkin");
                    inWin.frmContent.Navigate(new AccessControl_V2.View.Checkin.Checkin_Group(ApplicationVariables.VerificationMode.ToLower()) { isloading = true });
                }
            }


            // Stopping here makes the timer fire only once.
            timer.Stop();
        }

        /// <summary>
        ///Open the Temple via Separate Port 
        /// </summary>
        private void Custom_AccessEnable() {
            // Opens the port, raises DTR and closes it at once, so the relay gets a short pulse;
            // any error is swallowed.
            try {
                SerialPort port = new SerialPort();
                port.PortName = ApplicationVariables.PortName;
                port.BaudRate = ApplicationVariables.BaudRate;
                port.DataBits = ApplicationVariables.DataBit;
                // StopBits and Parity come from names in the settings, e.g. "One" or "None"; a
                // name that does not parse throws and is swallowed by the catch.
                port.StopBits = (StopBits)Enum.Parse(typeof(StopBits), ApplicationVariables.StopBit);
                port.Parity = (Parity)Enum.Parse(typeof(Parity), ApplicationVariables.Parity);
                if (port.IsOpen == true) port.Close();
                port.Open();
                port.DtrEnable = true;
                port.Close();
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Copies the port settings to turnComm as text, points its display at the hosted text box,
        /// switches the relay on with the user's details, then closes the port.
        /// </summary>
        private void OpenRelay(string Id, string FirstName, string MiddleName, string LastName) {
            turnComm.BaudRate = Convert.ToString(ApplicationVariables.BaudRate);
            turnComm.DataBits = Convert.ToString(ApplicationVariables.DataBit);
            turnComm.Parity = ApplicationVariables.Parity;
            turnComm.PortName = ApplicationVariables.PortName;
            turnComm.StopBits = ApplicationVariables.StopBit;
            turnComm.DisplayName = rtbDisplayData;
            turnComm.relayOn(Id, FirstName, MiddleName, LastName);
            turnComm.ClosePort();

        }
    }
}
