using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>Progress of the running sync; AC_ProxyContainer hands its own in.</summary>
        public PrgressStatus pstatus = new PrgressStatus();

        /// <summary>The BarcodeVerifyFrom setting under which a scanned key is the record id itself.</summary>
        private const string barcodeverifyfrom = "memberid";

        /// <summary>
        /// True when the request falls within the membership's dates (ValidFrom to the end of the
        /// ValidTo day) and inside one of its time slots.
        /// </summary>
        private bool ValidateTime(DataRowView row, string date)
        {
            DateTime at = Convert.ToDateTime(date);
            if (at < Convert.ToDateTime(row["ValidFrom"]).Date || at >= Convert.ToDateTime(row["ValidTo"]).Date.AddDays(1))
                return false;
            return ValidateTimeForFutureDates(row, date);
        }

        /// <summary>
        /// True when the time of day of the request lies inside one of the slots TimingFrom1..5 to
        /// TimingsTo1..5 ("HH:mm"); slots with an empty end are ignored. The dates are not looked at.
        /// </summary>
        private bool ValidateTimeForFutureDates(DataRowView row, string date)
        {
            TimeSpan time = Convert.ToDateTime(date).TimeOfDay;
            for (int slot = 1; slot <= 5; slot++)
            {
                string from = Convert.ToString(row["TimingFrom" + slot]).Trim();
                string to = Convert.ToString(row["TimingsTo" + slot]).Trim();
                if (from == "" || to == "")
                    continue;
                if (time >= TimeSpan.Parse(from) && time <= TimeSpan.Parse(to))
                    return true;
            }
            return false;
        }

        /// <summary>Removes the member's (or user's) device sync marks, so the next device sync enrols them again.</summary>
        public void DeleteDeviceSyncData(int memberid, string recordType = "Member")
        {
            using (OleDbConnection conn = getOleDbConnection())
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand("DELETE FROM ac_devicesyncdata WHERE Memberid = @Memberid AND RecordType = @RecordType", conn);
                cmd.Parameters.AddWithValue("@Memberid", memberid);
                cmd.Parameters.AddWithValue("@RecordType", recordType);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>After a full sync, drops the device user snapshots the sync read from the terminals.</summary>
        public void Clean_DB_Script()
        {
            using (OleDbConnection conn = getOleDbConnection())
            {
                conn.Open();
                new OleDbCommand("DELETE FROM ac_deviceexistingdata", conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The staff lookup of the attendance screens: a verification (1:1) mode finds the staff
        /// member by enrollment key, an identification mode lists all active staff.
        /// </summary>
        public bool Verify_DataExist_ForStaff_Attendance(string key, Common.Common.VerificatinoMode mode, ref ArrayList oStaff, ref ArrayList oPalmVein)
        {
            bool oneToOne = mode == Common.Common.VerificatinoMode.VERIFY || mode == Common.Common.VerificatinoMode.OneToOne
                || mode == Common.Common.VerificatinoMode.ONETOONE || mode == Common.Common.VerificatinoMode.VERIFICATION || mode == Common.Common.VerificatinoMode.OnetoOne;
            return Verify_StaffDataExist(key, oneToOne ? Common.Common.VerificatinoMode.OnetoOne : Common.Common.VerificatinoMode.OnetoN, ref oStaff, ref oPalmVein);
        }

        /// <summary>The staff member's latest five shift punches with their shift timing, newest first.</summary>
        public bool GetLastFiveRecords(string userId, ref DataTable records)
        {
            OleDbParameter[] para = { new OleDbParameter("@UserId", userId) };
            records = Common.Common.oleDbExecuteDataSet("SELECT TOP 5 ust.UserShiftTimeStamp, sm.StartTime, sm.EndTime, ust.timeInOut, ust.CenterName, " +
                "IIF(ust.LateReason <> '', 'Late', IIF(ust.EarlyReason <> '', 'Early', 'On Time')) AS Status " +
                "FROM Ac_UserShiftTimeStamp ust LEFT JOIN ShiftMaster sm ON ust.SubShiftID = sm.SubShiftID " +
                "WHERE ust.UserId = ? ORDER BY ust.UserShiftTimeStamp DESC", para);
            return records.Rows.Count > 0;
        }
    }
}
