/*
 * Loads today's member appointments, staff shift attendance and member check-ins into three bound
 * controls. Each public refresh method calls one private query method and assigns the returned
 * list to its grid or list box as ItemsSource. Each query method opens its own OleDb connection
 * from the shared Common helper, filters rows on the date part of
 * ApplicationVariables.ServerDateTime, maps each row to an entity object and closes the connection
 * in finally. Appointment and member rows carry a web profile address that the hyperlink
 * navigation handler opens outside the application.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Data.OleDb;
using System.Data;
using AccessControl_V2.Entity;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for AppmtMemberStaff.xaml
    /// </summary>
    public partial class AppmtMemberStaff : UserControl
    {
        /// <summary>
        /// Plain lists raise no change notifications, so the refresh methods replace the whole list
        /// and reassign ItemsSource rather than editing these in place.
        /// </summary>
        List<Appointments> ocAppointments = new List<Appointments>();
        List<StaffAttendance> ocStaffAttendance = new List<StaffAttendance>();
        List<MemberAttendance> ocMemberAttendance = new List<MemberAttendance>();
        /// <summary>
        /// Reads the setting on each access; the query methods take their connections from the
        /// Common helper and do not use this property.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return Properties.Settings.Default.ConnectionString;
            }
        }

        public AppmtMemberStaff()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does no loading; data reaches the controls through the three refresh methods, which
        /// callers invoke.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// If the query fails, the grid is rebound to an empty or partly filled list rather than
        /// keeping its old rows.
        /// </summary>
        public void refreshAppointments()
        {
            ocAppointments = GetAppintments();
            dgAppointments.ItemsSource = ocAppointments;
            

        }

        public void refreshMemberAttendance()
        {
            ocMemberAttendance = GetMemberAttendance();
            lstMemberAttendance.ItemsSource = ocMemberAttendance;
        }

        public void refreshStaffAttendance()
        {
            ocStaffAttendance = GetStaffAttendance();
            dgstaffattendance.ItemsSource = ocStaffAttendance;

        }
        #region ADO.NET 2.0 - Using OLEDB

        private OleDbConnection getOleDbConnection()
        {
            return AccessControl_V2_Controller.Common.Common.getOleDbConnection();
        }

        /// <summary>
        /// Returns one Appointments object per row of today's member schedule; the list stays empty
        /// when nothing matches or the query fails.
        /// </summary>
        private List<Appointments> GetAppintments()
        {
            List<Appointments> lstAppointments = new List<Appointments>();

            OleDbConnection cn = getOleDbConnection();

            try
            {
                cn.Open();

                OleDbCommand cmd = new OleDbCommand();
                // Joins member schedule rows to their schedule, keeps only rows starting today
                // whose StatusMsg is not 'success' and whose RecordType is not 'Class' (nulls
                // count as empty and pass), looks up member and host names with Top 1 subqueries,
                // turns StatusId 1 to 8 into a label with any other value giving 'In Active', and
                // sorts newest start first.
                cmd.CommandText = "SELECT Distinct ScheduleXref_Members.MemberId,(Select  Top 1 MemberName From Ac_MemberEnrollment Where MemberId = ScheduleXref_Members.MemberId) As MemberName,ScheduleXref_Members.StartDate, ScheduleXref_Members.EndDate, ScheduleXref_Members.PurposeId, ScheduleXref_Members.PurposeName, ScheduleXref_Members.StatusId, IIF(StatusId = 1 , 'No Action',( IIF(StatusId = 2,'Attended',(IIF(StatusId = 3,'Cancelled',(IIF(StatusId = 4,'No Show',(IIF(StatusId = 5,'Expired',(IIF(StatusId = 6,'Suspended',(IIF(StatusId = 7,'Cancelled',(IIF(StatusId = 8,'Erroneous','In Active'))))))))))))))) as varStatus,Schedule.Roomid, Schedule.RoomName, Schedule.HostUserId, (Select Top 1 UserName From  Ac_Users Where Userid = Schedule.HostUserId) As AppointmentWith FROM ScheduleXref_Members INNER JOIN Schedule ON ScheduleXref_Members.ClientXref_ScheduleId = Schedule.ClientXref_ScheduleId WHERE format(ScheduleXref_Members.StartDate,'dd MM yyyy') = @currentdate And IIF(ISNULL(ScheduleXref_Members.StatusMsg),'',ScheduleXref_Members.StatusMsg) <> 'success' And IIF(ISNULL(ScheduleXref_Members.RecordType),'',ScheduleXref_Members.RecordType) <> 'Class' order by ScheduleXref_Members.StartDate desc";

                // Formatted as two-digit day, two-digit month and four-digit year separated by
                // spaces, to match the query's format() of the stored start date.
                cmd.Parameters.AddWithValue("@currentdate", AccessControl_V2_Controller.Common.ApplicationVariables.ServerDateTime.Date.ToString("dd MM yyyy"));
                cmd.CommandType = CommandType.Text;
                cmd.Connection = cn;
                OleDbDataReader dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        Appointments objApp = new Appointments();

                        objApp.Name = Convert.ToString(dr["MemberName"]);
                        DateTime dtStartTime = Convert.ToDateTime(dr["StartDate"]);
                        DateTime dtEndTime = Convert.ToDateTime(dr["EndDate"]);
                        objApp.Purpose = Convert.ToString(dr["PurposeName"]);
                        objApp.Appointmentwith = Convert.ToString(dr["AppointmentWith"]);
                        // Joins the culture's short start and end times with a hyphen; in an en-US
                        // culture a slot from 09:00 to 09:30 shows as "9:00 AM-9:30 AM".
                        objApp.Time = dtStartTime.ToShortTimeString() + "-" + dtEndTime.ToShortTimeString();
                        objApp.Room = Convert.ToString(dr["RoomName"]);
                        // Colour and completion text are fixed for every row and are not taken
                        // from the query.
                        objApp.Color = "Green";
                        objApp.Status = Convert.ToString(dr["varStatus"]);
                        objApp.IsComplete = "Complete";
                        // Builds the member's web profile address from HostUrl, the row's MemberId
                        // and the current TenantId.
                        objApp.MemberProfileRedirect = "https://" + AccessControl_V2_Controller.Common.ApplicationVariables.HostUrl + "/Transaction/SummaryMain.aspx?pagevalue=1&enquiryid=" + Convert.ToString(dr["MemberId"]) + "&TenantId=" + AccessControl_V2_Controller.Common.ApplicationVariables.TenantId;
                        lstAppointments.Add(objApp);
                    }
                }
                dr.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs whether or not the query threw, so the connection is released on both
                // paths.
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }

            // Errors from opening the connection or reading rows do not reach the caller; the list
            // holds only the rows added before any failure.
            return lstAppointments;
        }

        /// <summary>
        /// Returns one StaffAttendance object per user and shift with a check-in or check-out
        /// today.
        /// </summary>
        private List<StaffAttendance> GetStaffAttendance()
        {
            List<StaffAttendance> lstStaffAttendance = new List<StaffAttendance>();

            OleDbConnection cn = getOleDbConnection();

            try
            {
                cn.Open();

                OleDbCommand cmd = new OleDbCommand();
                // For each user shift dated today, takes the earliest IN and latest OUT timestamp
                // per user, shift and sub-shift, groups these, formats both as hh:mm AM/PM, joins
                // user names and drops rows with neither time set, ordered by user name.
                cmd.CommandText = "SELECT * FROM (SELECT Ofl.userID,Us.UserName,Ofl.shiftId,Ofl.shiftName,Ofl.subShiftID,Ofl.subShiftName,format(Ofl.ITimes,'hh:mm AMPM') as intime,format(Ofl.OTimes,'hh:mm AMPM') as outtime FROM  ( SELECT userID,shiftId,shiftName,subShiftID,subShiftName,Max(vIntime) as ITimes ,Max(vouttime) as OTimes FROM (SELECT a.userID,          a.shiftId,          a.shiftName,          ust.subShiftID,          ust.subShiftName,     (\t  SELECT min(iTime.UserShiftTimeStamp) AS intime      FROM Ac_UserShiftTimeStamp  iTime      WHERE iTime.UserId = ust.UserId        AND iTime.ShiftId = ust.ShiftId        AND iTime.subShiftID = ust.subShiftID        AND iTime.timeinout = 'IN'        AND format(iTime.UserShiftTimeStamp,'dd mm yyyy') = @currentdate        ) AS vintime,     (      SELECT MAX(oTime.UserShiftTimeStamp) AS intime      FROM Ac_UserShiftTimeStamp  oTime      WHERE oTime.UserId = ust.UserId        AND oTime.ShiftId = ust.ShiftId        AND oTime.subShiftID = ust.subShiftID        AND oTime.timeinout = 'OUT'        AND format(oTime.UserShiftTimeStamp,'dd mm yyyy') = @currentdate    ) AS vouttime   FROM Ac_UserShift AS a   INNER JOIN Ac_UserShiftTimeStamp AS ust ON    (a.userShiftID = ust.userShiftID and CLng(a.userID) = CLng(ust.userID))   WHERE format(a.userShiftDate,'dd mm yyyy') = @currentdate )OBJ GROUP BY userID,shiftId,shiftName,subShiftID,subShiftName )OfL  INNER JOIN AC_USERS US ON CLng(OfL.Userid) = CLng(US.Userid))OFinal  WHERE (CSTR(OFinal.intime) <> '' OR CSTR(OFinal.outtime) <> '') ORDER BY OFinal.UserName";

                cmd.Parameters.AddWithValue("@currentdate", AccessControl_V2_Controller.Common.ApplicationVariables.ServerDateTime.Date.ToString("dd MM yyyy"));
                cmd.CommandType = CommandType.Text;
                cmd.Connection = cn;
                OleDbDataReader dr = cmd.ExecuteReader();

                if (dr != null && dr.HasRows)
                {
                    while (dr.Read())
                    {
                        StaffAttendance objStaff = new StaffAttendance();

                        objStaff.Name = Convert.ToString(dr["UserName"]);
                        // A sub-shift name, when present, takes priority over the parent shift
                        // name.
                        objStaff.ShiftName = string.IsNullOrEmpty(Convert.ToString(dr["subshiftname"])) ? Convert.ToString(dr["shiftname"]) : Convert.ToString(dr["subshiftname"]);
                        // A missing time shows as an indented dash placeholder so the column never
                        // appears blank; TimeOut below follows the same rule.
                        objStaff.TimeIn = string.IsNullOrEmpty(Convert.ToString(dr["intime"])) ? "   --" : Convert.ToString(dr["intime"]);
                        objStaff.TimeOut = string.IsNullOrEmpty(Convert.ToString(dr["outtime"])) ? "   --" : Convert.ToString(dr["outtime"]);

                        lstStaffAttendance.Add(objStaff);
                    }
                }
                dr.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }

            return lstStaffAttendance;
        }

        /// <summary>
        /// Returns one MemberAttendance object per member access event today, newest first.
        /// </summary>
        private List<MemberAttendance> GetMemberAttendance()
        {
            List<MemberAttendance> lstMemberAttendance = new List<MemberAttendance>();

            OleDbConnection cn = getOleDbConnection();

            try
            {
                cn.Open();

                OleDbCommand cmd = new OleDbCommand();
                // Groups today's member timestamps by member, timestamp and reason; AccessStatus
                // becomes 'True' only when the minimum status in the group is True, and the
                // member's highest enrollment Id selects the name and image path.
                cmd.CommandText = " Select A.MemberId, B.MemberName, B.MemberImagePath, A.TimeStamp, A.AccessStatus,A.AccessStatusReason from (select Ac_MemberEnrollment.memberID,Ac_MemberTimeStamp.TimeStamp,Ac_MemberTimeStamp.AccessStatusReason,IIf((MIN(Ac_MemberTimeStamp.AccessStatus)) = True, 'True', 'False') AS AccessStatus,Ac_MemberTimeStamp.AccessStatusReason,MAX(Ac_MemberEnrollment.Id) AS [idval]  FROM ((Ac_MemberEnrollment INNER JOIN Ac_AccessVerificationCustomer ON Ac_MemberEnrollment.Memberid = Ac_AccessVerificationCustomer.Memberid) INNER JOIN Ac_MemberTimeStamp  ON (Ac_AccessVerificationCustomer.MemberID = Ac_MemberTimeStamp.MemberID))  INNER JOIN Ac_AuthMachineTenantConfig ON Ac_MemberTimeStamp.TimeStampTenantId = Ac_AuthMachineTenantConfig.TenantId WHERE format(Ac_MemberTimeStamp.TimeStamp,'dd mm yyyy') = @currentdate GROUP BY Ac_MemberEnrollment.memberID,Ac_MemberTimeStamp.TimeStamp,Ac_MemberTimeStamp.AccessStatusReason) A INNER JOIN Ac_MemberEnrollment B on A.idval = B.id ORDER BY A.TimeStamp DESC; ";

                cmd.Parameters.AddWithValue("@currentdate", AccessControl_V2_Controller.Common.ApplicationVariables.ServerDateTime.Date.ToString("dd MM yyyy"));
                cmd.CommandType = CommandType.Text;
                cmd.Connection = cn;
                OleDbDataReader dr = cmd.ExecuteReader();

                if (dr != null && dr.HasRows)
                {
                    while (dr.Read())
                    {
                        MemberAttendance objMember = new MemberAttendance();

                        objMember.Name = Convert.ToString(dr["MemberName"]);
                        // The lower-cased application base directory is prefixed to the stored
                        // image path to form the file location.
                        objMember.ImagePath = Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower() + Convert.ToString(dr["MemberImagePath"]));
                        DateTime dtPunchTime = Convert.ToDateTime(Convert.ToString(dr["TimeStamp"]));
                        objMember.Time = dtPunchTime.ToShortTimeString();
                        objMember.MembershipAllow = Convert.ToString(dr["AccessStatus"]);

                        // A reason is kept only for denied entries; allowed entries get an empty
                        // string.
                        objMember.NotAllowedReason = objMember.MembershipAllow == "False" ? Convert.ToString(dr["AccessStatusReason"]) : string.Empty;

                        objMember.Membership = string.Empty;
                        objMember.MemberProfileRedirect = "https://" + AccessControl_V2_Controller.Common.ApplicationVariables.HostUrl + "/Transaction/SummaryMain.aspx?pagevalue=1&enquiryid=" + Convert.ToString(dr["MemberId"]) + "&TenantId=" + AccessControl_V2_Controller.Common.ApplicationVariables.TenantId;

                        lstMemberAttendance.Add(objMember);
                    }
                }
                dr.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }

            return lstMemberAttendance;
        }
        #endregion

        /// <summary>
        /// Opens the link's absolute URI through Process.Start; Handled is set only when the start
        /// succeeds, and any exception is ignored so a failed launch does not stop the control.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
