using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using AccessControl_V2.View.Checkin;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View.Staff_Attendance
{
    /// <summary>
    /// Staff shift attendance: the staff member is identified by the sensor (1:N all staff, or the
    /// registration number typed first in 1:1), the shift now running is found, and the punch goes
    /// IN or OUT. A late IN asks for the reason (StaffShiftAttendanceNLate), an early OUT too
    /// (StaffAttendanceEarly); otherwise StaffAttendanceSummary saves it.
    /// </summary>
    public partial class StaffAttendancePalmProcess : IdentifyPage
    {
        public bool isloaded = false;
        private List<string> ErrorList = new List<string>();

        public StaffAttendancePalmProcess()
        {
            InitializeComponent();
        }

        protected override TextBlock MessageText
        {
            get { return txtmsg; }
        }

        private bool oneToOne
        {
            get { return Convert.ToString(ApplicationVariables.VerificationMode) == "1:1"; }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ApplicationVariables.staffVarificationMode = oneToOne ? "1:1" : "1:n";
            winActive.HeaderVisible("staffattendance");
            txtRegistrationId.Visibility = ucKeypad.Visibility = oneToOne ? Visibility.Visible : Visibility.Collapsed;
            ucKeypad.grpAlpha.Visibility = Visibility.Hidden;
            ucKeypad.grpNumeric.Visibility = Visibility.Visible;
            ucKeypad.txtKey = txtRegistrationId;
            SetMessage(oneToOne ? "Info_1to1" : "placeuserpalmonsensor");
            // In 1:N all staff are loaded and the sensor starts at once, on the acting screen
            // only. In 1:1 it starts after a registration number is accepted.
            if (!isloaded && !oneToOne)
            {
                // An empty number with OneToMany loads every staff record into oUser and
                // oUserPalmVein.
                ClientWrapper.Verify_DataExist_ForStaff_Attendance(string.Empty, AccessControl_V2_Controller.Common.Common.VerificatinoMode.OneToMany, ref oUser, ref oUserPalmVein);
                StartSensor();
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            StopSensor();
        }

        private void txtRegistrationId_Click(object sender, RoutedEventArgs e)
        {
            ErrorList.Clear();
            if (txtRegistrationId.Text.Trim() == string.Empty)
                ErrorList.Add("RequiredField");
            else if (!ClientWrapper.Verify_DataExist_ForStaff_Attendance(txtRegistrationId.Text.Trim(), AccessControl_V2_Controller.Common.Common.VerificatinoMode.OneToOne, ref oUser, ref oUserPalmVein) || oUser.Count == 0)
                ErrorList.Add("NoRecordFound");
            if (ErrorList.Count > 0)
            {
                ucSuccessErrorPopUp.SetError(ErrorList);
                return;
            }
            // Stopped and started again so the sensor matches against the single record just
            // loaded.
            StopSensor();
            StartSensor();
        }

        protected override void OnIdentified(string[] record)
        {
            Page next = NextAttendancePage(record);
            // With no shift the page stays open and shows a message.
            if (next == null)
                SetMessage("noshiftfound");
            else
                NavigationService.Navigate(next);
        }

        /// <summary>
        /// The page that goes on with a staff member's punch (staff as the back end's lookups fill
        /// it: [1] registration number, [11] user id): the tenant's active shift whose time, widened
        /// by its buffer, holds the kiosk clock, or else the one starting nearest to it. The punch
        /// is OUT when the last punch of that shift today was IN. Null when the tenant has no shift.
        /// </summary>
        public static Page NextAttendancePage(string[] staff)
        {
            DateTime now = ApplicationVariables.ServerDateTime;
            DataTable shifts = AccessControl_V2_Controller.Common.Common.oleDbExecuteDataSet("SELECT ShiftId, shiftName, subShiftID, subShiftName, StartTime, EndTime, BufferTime FROM ShiftMaster WHERE TenantId = ? AND Status = True",
                new OleDbParameter[] { new OleDbParameter("@TenantId", Convert.ToString(ApplicationVariables.TenantId)) });
            DataRow shift = null;
            double nearest = double.MaxValue;
            foreach (DataRow row in shifts.Rows)
            {
                // Only the time of day is compared; the dates stored with StartTime and EndTime
                // are ignored.
                TimeSpan start = Convert.ToDateTime(row["StartTime"]).TimeOfDay, end = Convert.ToDateTime(row["EndTime"]).TimeOfDay;
                TimeSpan buffer = TimeSpan.FromMinutes(row["BufferTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["BufferTime"]));
                // Inside the buffered window the distance is -1. Outside, it is the minutes
                // between start and now. Example: a 09:00–17:00 shift with a 15-minute buffer
                // gives -1 at 08:50 and 90 at 07:30.
                double distance = now.TimeOfDay >= start - buffer && now.TimeOfDay <= end + buffer ? -1 : Math.Abs((start - now.TimeOfDay).TotalMinutes);
                // The strict comparison keeps the first of two equal rows, in the order the query
                // returned them.
                if (distance < nearest)
                {
                    nearest = distance;
                    shift = row;
                }
            }
            if (shift == null) return null;

            // Newest punch first, so the loop below stops at the latest punch of today.
            DataTable punches = AccessControl_V2_Controller.Common.Common.oleDbExecuteDataSet("SELECT UserShiftTimeStamp, timeInOut FROM Ac_UserShiftTimeStamp WHERE UserId = ? AND subShiftID = ? ORDER BY UserShiftTimeStamp DESC",
                new OleDbParameter[] { new OleDbParameter("@UserId", staff[11]), new OleDbParameter("@subShiftID", Convert.ToString(shift["subShiftID"])) });
            string lastToday = string.Empty;
            foreach (DataRow punch in punches.Rows)
            {
                if (Convert.ToDateTime(punch["UserShiftTimeStamp"]).Date == now.Date)
                {
                    lastToday = Convert.ToString(punch["timeInOut"]);
                    break;
                }
            }
            // No punch today gives IN, a last IN gives OUT, and a last OUT gives IN again.
            ApplicationVariables.staffAttendanceInOutValue = lastToday == "IN" ? "OUT" : "IN";

            // The shift times are placed on today's date so they can be compared with now.
            DateTime startTime = now.Date + Convert.ToDateTime(shift["StartTime"]).TimeOfDay, endTime = now.Date + Convert.ToDateTime(shift["EndTime"]).TimeOfDay;
            int bufferMinutes = shift["BufferTime"] == DBNull.Value ? 0 : Convert.ToInt32(shift["BufferTime"]);
            ArrayList shiftData = new ArrayList();
            shiftData.Add(new string[] { Convert.ToString(shift["ShiftId"]), Convert.ToString(shift["shiftName"]), Convert.ToString(shift["subShiftID"]), Convert.ToString(shift["subShiftName"]), string.Empty });
            string shiftInfo = Convert.ToString(shift["shiftName"]) + " (" + startTime.ToString("hh:mm tt") + " - " + endTime.ToString("hh:mm tt") + ")";

            // Late means after start plus buffer. With a 09:00 start and a 10-minute buffer, an IN
            // at 09:11 asks for a reason, while 09:10 goes straight to the summary.
            if (ApplicationVariables.staffAttendanceInOutValue == "IN" && now > startTime.AddMinutes(bufferMinutes))
                return new StaffShiftAttendanceNLate(staff[1], shiftData, shiftInfo, staff);
            // Early means before end minus buffer. With a 17:00 end and a 10-minute buffer, an OUT
            // at 16:49 asks for a reason.
            if (ApplicationVariables.staffAttendanceInOutValue == "OUT" && now < endTime.AddMinutes(-bufferMinutes))
                return new StaffAttendanceEarly(staff[1], shiftData, shiftInfo, staff);
            return new StaffAttendanceSummary(string.Empty, string.Empty, string.Empty, string.Empty, staff, shiftData);
        }
    }
}
