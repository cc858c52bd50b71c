using System;
using System.Collections;
using System.Data;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using Xunit;

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>Staff attendance at the kiosk on the local database.</summary>
    public class LocalDbStaffAttendanceTests
    {
        private static Ac_UserShiftTimeStamp Punch(int user, DateTime at, string inOut)
        {
            return new Ac_UserShiftTimeStamp
            {
                userShiftID = user, subShiftID = "1", subShiftName = "Early", UserShiftTimeStamp = at, timeInOut = inOut, LateReason = "", LateComments = "", EarlyReason = "", EarlyComments = "",
                CenterId = 1, CenterName = "Main", MachineId = 3, Sync_Type = "Push", ShiftId = "", UserShiftDate = at.Date, UserId = user.ToString(), VerifiedComments = "",
            };
        }

        [Fact]
        public void PunchesAreStoredOnceAndTheLastFiveComeBackNewestFirst()
        {
            int user = LocalDb.NewId();
            ESSL essl = new ESSL();
            DateTime first = DateTime.Today.AddHours(8);
            // Six punches an hour apart from 08:00 to 13:00, alternating IN and OUT, starting with
            // IN.
            for (int i = 0; i < 6; i++) essl.SaveUserShiftTimeStamp(Punch(user, first.AddHours(i), i % 2 == 0 ? "IN" : "OUT"));
            // This repeats the 08:00 IN punch exactly and must not add a row.
            essl.SaveUserShiftTimeStamp(Punch(user, first, "IN"));

            DataTable records = null;
            Assert.True(new AccessControl_V2_Wrapper().GetLastFiveRecords(user.ToString(), ref records));

            // Six rows: the repeated punch was not stored.
            Assert.Equal(6, LocalDb.Query("SELECT * FROM Ac_UserShiftTimeStamp WHERE UserId = '" + user + "'").Rows.Count);
            Assert.Equal(5, records.Rows.Count);
            // Newest first: 13:00 is the sixth punch and an OUT; the fifth row returned is 09:00.
            Assert.Equal(first.AddHours(5), Convert.ToDateTime(records.Rows[0]["UserShiftTimeStamp"]));
            Assert.Equal("OUT", records.Rows[0]["timeInOut"]);
            Assert.Equal(first.AddHours(1), Convert.ToDateTime(records.Rows[4]["UserShiftTimeStamp"]));
        }

        [Fact]
        public void AttendanceLookupFindsTheStaffMemberByKey()
        {
            int user = LocalDb.NewId();
            LocalDb.Staff(user, new byte[] { 9, 8, 7 });
            ArrayList staff = null, templates = null;

            Assert.True(new AccessControl_V2_Wrapper().Verify_DataExist_ForStaff_Attendance(user.ToString(), Common.Common.VerificatinoMode.OnetoOne, ref staff, ref templates));
            Assert.Equal("Staff " + user, ((string[])staff[0])[3]);
        }
    }
}
