using System;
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

        /// <summary>Removes the member's device sync marks, so the next device sync enrols the member again.</summary>
        public void DeleteDeviceSyncData(int memberid)
        {
            using (OleDbConnection conn = getOleDbConnection())
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand("DELETE FROM ac_devicesyncdata WHERE Memberid = @Memberid AND RecordType = 'Member'", conn);
                cmd.Parameters.AddWithValue("@Memberid", memberid);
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
    }
}
