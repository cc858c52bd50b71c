using System;
using System.Data;
using System.Linq;
using System.Text;
using AccessControl_V2_Controller.AccessControlService;
using Xunit;

namespace AccessControlServiceTests
{
    /// <summary>
    /// A kiosk's uploads land in MariaDB; a wrong machine key is refused.
    /// </summary>
    [Collection("service")]
    public class UploadTests
    {
        private readonly ServiceFixture F;
        public UploadTests(ServiceFixture fixture) { F = fixture; }

        [Fact]
        public void Uploads_of_users_error_log_palm_matches_config_and_sync_land_in_the_database()
        {
            Ac_AccessControlServiceClient client = F.Client();
            // TenantId * 10 + n gives user ids unique to the run and to each test, e.g. 712345
            // gives 7123451.
            int userId = F.TenantId * 10 + 1;
            // A fixed time lets stored values be compared exactly.
            DateTime now = new DateTime(2026, 3, 2, 10, 15, 0);

            // The trailing comma and space in FirstName test that the server strips them
            // ("AnnLee"). Byte 255 in Template tests that binary data comes back unchanged
            // ("0102FF").
            client.AC_Users_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] { new AC_Users { Id = 1, CompanyId = 1, UserId = userId, TenantId = F.TenantId,
                FirstName = "Ann Lee,", LastName = "Lee", UserName = "ann", Logon = "ann", Emailid = "ann@club", Status = true, AccessTemplateRights = "1", Role = 2,
                Template = new byte[] { 1, 2, 255 }, Template2 = Encoding.UTF8.GetBytes("palm"), Createddate = now, EventId = 1 } });
            client.Ac_ErrorLog_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] { new Ac_ErrorLog { Erlo_Id = 1, Erlo_ErrorMessage = "reader offline", Erlo_MachineId = F.MachineId, Erlo_CreatedDate = now, Erlo_SoftwareVersion = "2.0" } });
            // A palm match upload makes the service mail a "Palm duplicate matches" report to the
            // SMTP recorder.
            client.Ac_PalmMatchingDetails_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] { new Ac_PalmMatchingDetails { AutoId = 1, Memberid = 11, MemberName = "Bo", MatchingMemberid = 12, MatchingMemberName = "Cy", CreatedDate = now, RecordType = "Palm" } });
            // The config carries no MachineId; the row updated is the calling machine's, which is
            // also marked Used.
            client.Ac_AuthMachineTenantConfig_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new Ac_AuthMachineTenantConfig { IPAddress = "127.0.0.1", SoftwareVersion = "2.0.1", VerificationMode = "Palm" });
            client.Ac_Sync_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new Ac_Sync { Sync_For_Date = now, MachineId = F.MachineId, EventId = 42, TableName = "Ac_MemberEnrollment", MachineTime = now, ServerTime = now });
            client.Abort();

            DataRow user = ServiceFixture.Rows("SELECT FirstName, HEX(Template) AS T, Template2, Status FROM Ac_Users WHERE TenantId = @p0 AND UserId = @p1", F.TenantId, userId).Rows[0];
            Assert.Equal("AnnLee", user["FirstName"]);
            Assert.Equal("0102FF", user["T"]);
            Assert.Equal("palm", user["Template2"]);
            Assert.Equal("reader offline", ServiceFixture.Scalar("SELECT erlo_ErrorMessage FROM Ac_ErrorLog WHERE erlo_tenantId = @p0", F.TenantId));
            Assert.Equal(12, Convert.ToInt32(ServiceFixture.Scalar("SELECT MatchingMemberid FROM Ac_PalmMatchingDetails WHERE Tenantid = @p0 AND Memberid = 11", F.TenantId)));
            DataRow config = ServiceFixture.Rows("SELECT SoftwareVersion, Used FROM Ac_AuthMachineTenantConfig WHERE MachineId = @p0", F.MachineId).Rows[0];
            Assert.Equal("2.0.1", config["SoftwareVersion"]);
            Assert.True(Convert.ToBoolean(config["Used"]));
            Assert.Equal(42L, Convert.ToInt64(ServiceFixture.Scalar("SELECT EventId FROM Ac_Sync WHERE TenantId = @p0 AND TableName = 'Ac_MemberEnrollment'", F.TenantId)));
            // The mail is sent asynchronously, so this polls for up to 10 s.
            Func<SmtpStandIn.RecordedMail> palmMail = () => F.Smtp.Mails.ToArray().FirstOrDefault(m => m.Data.Contains("Palm duplicate matches of tenant " + F.TenantId));
            for (int i = 0; i < 100 && palmMail() == null; i++) System.Threading.Thread.Sleep(100);
            Assert.Contains("Member 11 Bo matches member 12 Cy", palmMail().Data);
        }

        [Fact]
        public void Shift_punches_give_attendance_on_time_early_exit_and_incomplete()
        {
            // Shift S1 is a fixed shift of 8 hours with a 15-minute buffer. Each run's TenantId
            // differs, so the ShiftId can repeat across runs.
            ServiceFixture.Scalar("INSERT INTO ShiftMaster (ShiftId, ShiftName, SubShiftID, IsOpenShift, No_Of_Hours, BufferTime, TenantID) VALUES ('S1', 'Day', 'SS1', 0, 8, 15, @p0)", F.TenantId);
            DateTime day = new DateTime(2026, 3, 2);
            int onTime = F.TenantId * 10 + 2, early = F.TenantId * 10 + 3, noShift = F.TenantId * 10 + 4;
            // Builds one punch at 9:00 plus the given minutes on the day. The user id fills both
            // userShiftID and UserId.
            Func<int, int, string, string, int, Ac_UserShiftTimeStamp> punch = (id, user, shift, inOut, minutes) => new Ac_UserShiftTimeStamp { userShiftTimeStampAutoId = id, userShiftID = user,
                ShiftId = shift, subShiftID = "SS1", UserShiftDate = day, UserShiftTimeStamp = day.AddHours(9).AddMinutes(minutes), timeInOut = inOut, UserId = user.ToString(),
                CenterId = F.TenantId, MachineId = F.MachineId, LateReason = "", LateComments = "", EarlyReason = "", EarlyComments = "" };

            Ac_UserShiftTimeStamp earlyOut = punch(4, early, "S1", "OUT", 180);
            // Only this punch carries a reason, so the mailed line shows an empty late reason and
            // 'Doctor' as the early reason.
            earlyOut.EarlyReason = "Doctor";
            Ac_AccessControlServiceClient client = F.Client();
            Assert.Equal(1, client.Ac_UserShift_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] { new Ac_UserShift { userShiftId = onTime, shiftId = "S1", shiftName = "Day", userShiftDate = day, userID = onTime, centerid = F.TenantId, MachineId = F.MachineId } }));
            // The on-time user leaves at 9:00 + 510 min = 17:30, past the 8 hours, and the early
            // user at 12:00. S9 is in no ShiftMaster row, so that user's day is Incomplete.
            client.Ac_UserShiftTimeStamp_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] {
                punch(1, onTime, "S1", "IN", 0), punch(2, onTime, "S1", "OUT", 510),
                punch(3, early, "S1", "IN", 0), earlyOut,
                punch(5, noShift, "S9", "IN", 0), punch(6, noShift, "S9", "OUT", 510) });
            client.Abort();

            Func<int, string> status = user => Convert.ToString(ServiceFixture.Scalar("SELECT AttendanceStatus FROM Ac_StaffAttendanceFirstInLastOut WHERE UserId = @p0 AND AttendanceDate = '2026-03-02'", user));
            Assert.Equal("OnTime", status(onTime));
            Assert.Equal("Late / Early Exit", status(early));
            Assert.Equal("Incomplete", status(noShift));
            // OutTime is the OUT punch: 9:00 + 510 minutes = 17:30.
            Assert.Equal(day.AddHours(17).AddMinutes(30), Convert.ToDateTime(ServiceFixture.Scalar("SELECT OutTime FROM Ac_StaffAttendanceFirstInLastOut WHERE UserId = @p0", onTime)));
            // All six punches are stored, including those for the unknown shift.
            Assert.Equal(6, Convert.ToInt32(ServiceFixture.Scalar("SELECT COUNT(*) FROM Ac_UserShiftTimeStamp WHERE MachineId = @p0 AND CenterID = @p1", F.MachineId, F.TenantId)));
            Func<SmtpStandIn.RecordedMail> reasonMail = () => F.Smtp.Mails.ToArray().FirstOrDefault(m => m.Data.Contains("Late / early reasons of tenant " + F.TenantId));
            for (int i = 0; i < 100 && reasonMail() == null; i++) System.Threading.Thread.Sleep(100);
            Assert.Contains("User " + early + ": late reason '' (), early reason 'Doctor'", reasonMail().Data);
        }

        [Fact]
        public void A_user_uploaded_without_template_rights_is_stored_without_them()
        {
            // The kiosk (002 Ac_Users_ReadFromClient) never fills AccessTemplateRights.
            int userId = 43030001;
            Ac_AccessControlServiceClient client = F.Client();
            // Only the required fields are set. An absent AccessTemplateRights must be stored as
            // NULL, not as an empty string.
            Assert.Equal(1, client.AC_Users_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] { new AC_Users { UserId = userId, TenantId = F.TenantId,
                FirstName = "Eve", LastName = "Ray", UserName = "eve", Logon = "eve" } }));
            client.Abort();
            Assert.Equal(DBNull.Value, ServiceFixture.Scalar("SELECT AccessTemplateRights FROM Ac_Users WHERE TenantId = @p0 AND UserId = @p1", F.TenantId, userId));
        }

        [Fact]
        public void An_open_shift_left_after_its_end_is_on_time_and_left_early_is_not()
        {
            // These ids are fixed rather than unique to the run, so rows of earlier runs are
            // deleted first to keep them out of the results.
            int tenantId = 43030001, onTime = 43030002, early = 43030003;
            ServiceFixture.Scalar("DELETE FROM ShiftMaster WHERE TenantID = @p0", tenantId);
            ServiceFixture.Scalar("DELETE FROM Ac_StaffAttendanceFirstInLastOut WHERE UserId IN (@p0, @p1)", onTime, early);
            string key = Guid.NewGuid().ToString("N");
            int machineId = Convert.ToInt32(ServiceFixture.Scalar("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, MachineKey, TenantName, AuthGroupId, Status) VALUES (@p0, @p1, 'Club', 1, 1); SELECT LAST_INSERT_ID();", tenantId, key));
            // An open shift is judged by its 9:00–17:00 window. Leaving at 17:30 is after the end
            // and counts as on time; leaving at 12:00 is an early exit.
            ServiceFixture.Scalar("INSERT INTO ShiftMaster (ShiftId, ShiftName, SubShiftID, IsOpenShift, StartTime, EndTime, BufferTime, TenantID) VALUES ('O1', 'Open', 'SO1', 1, '2026-03-02 09:00:00', '2026-03-02 17:00:00', 15, @p0)", tenantId);
            DateTime day = new DateTime(2026, 3, 2);
            Func<int, int, string, int, Ac_UserShiftTimeStamp> punch = (id, user, inOut, minutes) => new Ac_UserShiftTimeStamp { userShiftTimeStampAutoId = id, userShiftID = user,
                ShiftId = "O1", subShiftID = "SO1", UserShiftDate = day, UserShiftTimeStamp = day.AddHours(9).AddMinutes(minutes), timeInOut = inOut, UserId = user.ToString(),
                CenterId = tenantId, MachineId = machineId, LateReason = "", LateComments = "", EarlyReason = "", EarlyComments = "" };

            Ac_AccessControlServiceClient client = F.Client();
            client.Ac_UserShiftTimeStamp_WritetoServer(tenantId, machineId, key, new[] { punch(1, onTime, "IN", 0), punch(2, onTime, "OUT", 510), punch(3, early, "IN", 0), punch(4, early, "OUT", 180) });
            client.Abort();

            Func<int, string> status = user => Convert.ToString(ServiceFixture.Scalar("SELECT AttendanceStatus FROM Ac_StaffAttendanceFirstInLastOut WHERE UserId = @p0 AND AttendanceDate = '2026-03-02'", user));
            Assert.Equal("OnTime", status(onTime));
            Assert.Equal("Late / Early Exit", status(early));
        }

        [Fact]
        public void A_schedule_booked_on_the_kiosk_is_stored_with_its_host_and_member()
        {
            DateTime start = new DateTime(2026, 3, 3, 18, 0, 0), end = start.AddHours(1);
            int host = F.TenantId * 10 + 5, member = F.TenantId * 10 + 6;
            Ac_AccessControlServiceClient client = F.Client();
            // ScheduleId -1 marks a new appointment. ClientXref_ScheduleId 31 ties the schedule,
            // its host row and its member row together within the call.
            AppmtSuccessMsgList[] result = client.Schedule_WritetoServer(F.TenantId, F.MachineId, F.MachineKey,
                new[] { new Schedule { ClientXref_ScheduleId = 31, ScheduleId = -1, HostUserId = host, PurposeId = 1, PurposeName = "PT", StartDate = start, EndDate = end, IsSchedule = true, TenantId = F.TenantId, CreatedBy = host, CreatedDate = start } },
                new[] { new ScheduleXref_Users { ClientXref_ScheduleId = 31, ScheduleId = -1, UserId = host, StartDate = start, EndDate = end, PurposeId = 1, TenantId = F.TenantId, IsSchedule = true } },
                new[] { new ScheduleXref_Members { ClientXref_ScheduleId = 31, ScheduleId = -1, MemberId = member, StartDate = start, EndDate = end, PurposeId = 1, TenantId = F.TenantId, StatusId = 1 } });
            // The answer is a string. 18:30–19:30 overlaps the 18:00–19:00 booking, while
            // 19:00–20:00 only touches its end and does not.
            Assert.Equal("True", client.IsOverLapping(0, host, start.AddMinutes(30), end.AddMinutes(30), true));
            Assert.Equal("False", client.IsOverLapping(0, host, end, end.AddHours(1), true));
            client.Abort();

            Assert.Equal("Success", result.Single().StatusMessage);
            // The server assigns Xref_ScheduleId, so the row is found by tenant, host and start.
            long xref = Convert.ToInt64(ServiceFixture.Scalar("SELECT Xref_ScheduleId FROM Schedule WHERE TenantId = @p0 AND HostUserId = @p1 AND StartDate = @p2", F.TenantId, host, start));
            Assert.Equal(host, Convert.ToInt32(ServiceFixture.Scalar("SELECT UserId FROM ScheduleXref_Users WHERE Xref_ScheduleId = @p0", xref)));
            Assert.Equal(member, Convert.ToInt32(ServiceFixture.Scalar("SELECT MemberId FROM ScheduleXref_Members WHERE Xref_ScheduleId = @p0", xref)));

            // The kiosk then moves the appointment's end: a ScheduleId other than -1 updates it.
            long sid = Convert.ToInt64(ServiceFixture.Scalar("SELECT ScheduleId FROM Schedule WHERE Xref_ScheduleId = @p0", xref));
            DateTime moved = end.AddMinutes(30);
            // The first client was aborted, so a new one is needed.
            client = F.Client();
            // Passing the stored Xref_ScheduleId and ScheduleId updates the existing row instead
            // of adding one. The end moves to 19:30.
            result = client.Schedule_WritetoServer(F.TenantId, F.MachineId, F.MachineKey,
                new[] { new Schedule { ClientXref_ScheduleId = 31, XREF_ScheduleId = xref, ScheduleId = sid, HostUserId = host, PurposeId = 1, PurposeName = "PT", StartDate = start, EndDate = moved, IsSchedule = true, TenantId = F.TenantId, UpdatedBy = host, UpdatedDate = start } },
                new[] { new ScheduleXref_Users { ClientXref_ScheduleId = 31, Xref_ScheduleId = xref, ScheduleId = sid, UserId = host, StartDate = start, EndDate = moved, PurposeId = 1, TenantId = F.TenantId, IsSchedule = true } },
                new[] { new ScheduleXref_Members { ClientXref_ScheduleId = 31, Xref_ScheduleId = xref, ScheduleId = sid, MemberId = member, StartDate = start, EndDate = moved, PurposeId = 1, TenantId = F.TenantId, StatusId = 1 } });
            client.Abort();
            Assert.Equal("Success", result.Single().StatusMessage);
            Assert.Equal(moved, Convert.ToDateTime(ServiceFixture.Scalar("SELECT EndDate FROM Schedule WHERE Xref_ScheduleId = @p0", xref)));
        }

        [Fact]
        public void A_wrong_machine_key_is_refused()
        {
            int userId = F.TenantId * 10 + 9;
            Ac_AccessControlServiceClient client = F.Client();
            // A wrong key makes writes return 0 and reads return null, and nothing reaches the
            // database.
            Assert.Equal(0, client.AC_Users_WritetoServer(F.TenantId, F.MachineId, "wrong-key", new[] { new AC_Users { UserId = userId, TenantId = F.TenantId, FirstName = "X", LastName = "Y", UserName = "x", Logon = "x" } }));
            Assert.Null(client.Ac_Sync_ReadFromServer(F.TenantId, F.MachineId, "wrong-key", "Ac_Users"));
            client.Abort();
            Assert.Equal(0L, Convert.ToInt64(ServiceFixture.Scalar("SELECT COUNT(*) FROM Ac_Users WHERE UserId = @p0", userId)));
        }
    }
}
