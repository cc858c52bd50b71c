using System;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using SmsGateway;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// ScheduleBLL's jobs on MariaDB, called as the back office and the service call them. Each test
    /// works on a tenant of its own (unique ids), which it removes afterwards.
    /// </summary>
    public class ScheduleBLLTests : IDisposable
    {
        readonly int tenant, trainer, member, purpose;
        static readonly Random rnd = new Random();

        public ScheduleBLLTests()
        {
            lock (rnd) tenant = 600000 + rnd.Next(300000);
            TestDb.PlugInsInBin();
            trainer = tenant;
            member = tenant;
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_TenantName) VALUES (@t, 'UTC', 'Test club')");
            Sql("INSERT INTO Users (UserId, UserName, CompanyId) VALUES (@t, 'Trainer', 1)");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, User_appointmentsrights, CreateEditBackDatedAppointments, ChangeStatusOfNoShow, CantakeAppointment, canusercreateedit_class, canusereditmaxbook_and_wait) VALUES (@t, @t, 'edit anybody', 0, 1, 1, 1, 1)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t, @t, 'Ann', 'Member'), (@t + 1000000, @t, 'Bob', 'Member')");
            Sql("INSERT INTO Schedule_Purpose (PurposeName, TenantId, CompanyId, PurposeType, AllowRoomOverlapping, AllowTrainerOverlapping, MaxCapacity, MaxWaitList) VALUES ('Yoga', @t, 1, 'unpaid', 1, 1, 10, 2)");
            purpose = Convert.ToInt32(Scalar("SELECT MAX(PurposeId) FROM Schedule_Purpose WHERE TenantId = @t"));
        }

        public void Dispose()
        {
            Sql("DELETE FROM sms_providersettings WHERE tenantid = @t");
            Sql("DELETE FROM sms_template WHERE smtp_TenantId = @t");
            Sql("DELETE FROM smslogs WHERE tenanatid = @t");
            Sql("DELETE FROM ServiceSeanceAllocation WHERE TenantId = @t");
            Sql("DELETE FROM Schedule_History WHERE TenantId = @t");
            Sql("DELETE FROM ScheduleXref_Members WHERE TenantId = @t");
            Sql("DELETE FROM ScheduleXref_Users WHERE TenantId = @t");
            Sql("DELETE FROM Schedule WHERE TenantId = @t");
            Sql("DELETE FROM Schedule_Purpose WHERE TenantId = @t");
            Sql("DELETE FROM Schedule_Room WHERE TenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            Sql("DELETE FROM Users WHERE UserId = @t OR UserId = @t + 1000000");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        void Sql(string sql) { Scalar(sql); }

        ScheduleBLL Bll()
        {
            ScheduleBLL b = new ScheduleBLL();
            b.TenantId = tenant; b.TenantName = "Test club"; b.CompanyId = 1;
            b.LoggedInUser = trainer; b.LoggedInUserName = "trainer"; b.isapirequest = true; b.UserLanguage = "en-US";
            b.TrackMode = "web";
            return b;
        }

        /// <summary>Creates a schedule with its host (and member, when given) as the back office does.</summary>
        long Create(string recordType, DateTime start, int minutes, int? memberId, short capacity = 0)
        {
            ScheduleBLL b = Bll();
            b.ScheduleId = -1; b.HostUserId = trainer; b.PurposeId = purpose; b.PurposeName = "Yoga";
            b.StartDate = start; b.EndDate = start.AddMinutes(minutes);
            b.IsSchedule = true; b.IsAllDay = false; b.IsMember = memberId.HasValue; b.CreatedBy = trainer; b.CreatedDate = DateTime.Now;
            b.RecordType = recordType; b.MAXCapacity = capacity; b.MAXWaitList = 0; b.ClassStatus = "";
            b.vGuid = Guid.NewGuid().ToString(); b.CommisionCalculationMode = "fixed";
            using (b.tran = DataProvider.GetTransaction())
            {
            long xref = b.Schedule_Insert();
            b.ScheduleUsers = new[] { new ScheduleXRef_Users { Xref_ScheduleId = xref, ScheduleId = b.ScheduleId, UserId = trainer, StatusId = 1,
                PurposeId = purpose, PurposeName = "Yoga", TenantId = tenant, TenantName = "Test club", StartDate = b.StartDate, EndDate = b.EndDate,
                UpdatedBy = trainer, UpdatedDate = DateTime.Now, vGuid = b.vGuid, MAXCapacity = capacity, MAXWaitList = 0, RecordType = recordType, ClassStatus = "" } };
            b.ScheduleXRef_Users_Insert();
            if (memberId.HasValue)
            {
                b.ScheduleMembers = new[] { new ScheduleXRef_Members { Xref_ScheduleId = xref, ScheduleId = b.ScheduleId, MemberId = memberId.Value,
                    StatusId = (byte)ScheduleStatus.NO_ACTION, PurposeId = purpose, PurposeName = "Yoga", TenantId = tenant, TenantName = "Test club",
                    StartDate = b.StartDate, EndDate = b.EndDate, UpdatedBy = trainer, UpdatedDate = DateTime.Now, TotalBooked = 1, IsLatest = true,
                    TrackMode = "web", vGuid = b.vGuid, MAXCapacity = capacity, MAXWaitList = 0, RecordType = recordType } };
                b.ScheduleXRef_Members_Insert();
            }
            b.tran.Commit();
            return xref;
            }
        }

        Schedule Read(long xref)
        {
            ScheduleBLL b = Bll();
            b.XREF_ScheduleId = xref;
            return b.Schedule_GetByXREF_ScheduleId();
        }

        long SetStatus(long xref, byte oldStatus, byte newStatus, ref string msg)
        {
            ScheduleBLL b = Bll();
            b.PurposeId = purpose;
            b.tran = DataProvider.GetTransaction();
            return b.Schedule_MemberAppointmentStatus_Update(member, xref, oldStatus, newStatus, "", false, ref msg);
        }

        long SetClassStatus(long xref, byte oldStatus, byte newStatus, ref string msg)
        {
            ScheduleBLL b = Bll();
            b.PurposeName = "Yoga";
            using (b.tran = DataProvider.GetTransaction())
            {
                long rows = b.Class_MemberAppointmentStatus_Update(member, xref, oldStatus, newStatus, "", false, ref msg);
                if (rows > 0) b.tran.Commit();
                return rows;
            }
        }

        int TotalBooked() { return Convert.ToInt32(Scalar("SELECT TotalBooked FROM ServiceSeanceAllocation WHERE MemberProductInfoId = @t")); }

        /// <summary>A paid class of today booked on a member product that has one free No Show and three bookings.</summary>
        long PaidClassWithOneFreeNoShow()
        {
            Sql("UPDATE Schedule_Purpose SET PurposeType = 'paid' WHERE TenantId = @t");
            Sql("INSERT INTO ServiceSeanceAllocation (MemberProductInfoId, MemberId, TenantId, PurposeId, TotalNoofSession, UnChargeablenoShow, TotalBooked) VALUES (@t, @t, @t, " + purpose + ", 10, 1, 3)");
            long xref = Create("Class", new DateTime(Math.Max(DateTime.UtcNow.AddMinutes(-30).Ticks, DateTime.UtcNow.Date.Ticks)), 60, member, 10);
            Sql("UPDATE ScheduleXref_Members SET MemberProductInfoId = @t WHERE Xref_ScheduleId = " + xref);
            return xref;
        }

        [Fact]
        public void CreateAppointment_StoresScheduleHostAndMember()
        {
            DateTime start = DateTime.Today.AddDays(1).AddHours(10);
            long xref = Create("Appointment", start, 60, member);

            Schedule s = Read(xref);
            Assert.Equal(xref, s.XREF_ScheduleId);
            Assert.Equal(trainer, s.ScheduleUsers[0].UserId);
            Assert.Equal(start, s.StartDate.Value.DateTime);
            Assert.Single(s.ScheduleMembers);
            Assert.Equal(member, s.ScheduleMembers[0].MemberId);
            Assert.Equal((byte)ScheduleStatus.NO_ACTION, s.ScheduleMembers[0].StatusId);
        }

        [Fact]
        public void ReadSchedule_ReturnsEveryHost_AndTheWebBookingLimit()
        {
            Sql("UPDATE Schedule_Purpose SET BookingWithWeb = 50, BookingWithDevice = 0 WHERE TenantId = @t");
            Sql("INSERT INTO Users (UserId, UserName, CompanyId) VALUES (@t + 1000000, 'Second trainer', 1)");
            long xref = Create("Class", DateTime.Today.AddDays(2).AddHours(15), 45, null, 10);
            Sql("INSERT INTO ScheduleXref_Users (Xref_ScheduleId, UserId, TenantId, StatusId) VALUES (" + xref + ", @t + 1000000, @t, 1)");

            Schedule s = Read(xref);
            long[] hosts = Array.ConvertAll(s.ScheduleUsers, u => u.UserId);
            Array.Sort(hosts);
            Assert.Equal(new long[] { trainer, trainer + 1000000 }, hosts);
            Assert.Equal(50, s.BookingWithWeb);
        }

        [Fact]
        public void AppointmentSms_ReachesTheClubsGatewayWithTheTemplateFilledIn()
        {
            Sql("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@t, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:18016', 'GYM', '/SMSCwebservice_Bulk.aspx?')");
            Sql("INSERT INTO sms_template (smtp_TenantId, smtp_TemplateName, smtp_Template_text, smtp_appointmentstatus_multi) VALUES (@t, 'Appointment Creation', 'Hi FIRSTNAME, PURPOSENAME with APPTWITH is booked (APPOINTMENTSTATUS)', '1')");
            Sql("UPDATE gym_memberCommon SET meco_MobileNo = '9876543210' WHERE meco_Commonid = @t");
            long xref = Create("Appointment", DateTime.Today.AddDays(1).AddHours(8), 30, member);

            using (Gateway gateway = new Gateway(18016))
            {
                gateway.Start();
                Common.SendAppointmentSMS("single_appointment_creation", xref, member, tenant, trainer, "test", "trainer");

                GatewayRequest sms = Assert.Single(gateway.Requests);
                Assert.Equal("9876543210", sms.Query["mobilenumber"]);
                Assert.Equal("Hi Ann, Yoga with Trainer is booked (No Action)", sms.Query["message"]);
            }
        }

        [Fact]
        public void AppointmentSmsForUsers_ReachesTheHostAndIsLogged()
        {
            Sql("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@t, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:19253', 'GYM', '/SMSCwebservice_Bulk.aspx?')");
            Sql("INSERT INTO sms_template (smtp_TenantId, smtp_TemplateName, smtp_Template_text, smtp_appointmentstatus_multi) VALUES (@t, 'Appointment Creation for ApptWith', 'FIRSTNAME LASTNAME booked PURPOSENAME with you', '1')");
            Sql("UPDATE Users SET user_MobileCountryCode = '91', user_MobileNo = '9811111111' WHERE UserId = @t");
            long xref = Create("Appointment", DateTime.Today.AddDays(1).AddHours(8), 30, member);

            using (Gateway gateway = new Gateway(19253))
            {
                gateway.Start();
                Common.SendAppointmentSMS_ForUsers("Appointment Creation for ApptWith", xref, member, tenant, trainer, "API", "trainer");

                GatewayRequest sms = Assert.Single(gateway.Requests);
                Assert.Equal("919811111111", sms.Query["mobilenumber"]);
                Assert.Equal("Ann Member booked Yoga with you", sms.Query["message"]);
                Assert.Equal("919811111111", Scalar("SELECT mobileno FROM smslogs WHERE tenanatid = @t AND msgStatus LIKE 'OK%'"));
            }
        }

        [Fact]
        public void CreateClass_AndJoinMember_BooksMemberIntoClass()
        {
            long xref = Create("Class", DateTime.Today.AddDays(2).AddHours(9), 45, null, 10);

            string msg = "";
            long result = Bll().member_join_class(xref, member, "web", trainer, "trainer", DateTimeOffset.Now, 1, ref msg);

            Assert.True(result > 0, msg);
            Schedule s = Read(xref);
            Assert.Equal(member, s.ScheduleMembers[0].MemberId);
        }

        [Fact]
        public void JoinClass_RefusesMemberBeyondCapacityAndWaitlist()
        {
            long xref = Create("Class", DateTime.Today.AddDays(2).AddHours(11), 45, null, 1);
            string msg = "";
            Assert.True(Bll().member_join_class(xref, member, "web", trainer, "trainer", DateTimeOffset.Now, 1, ref msg) > 0, msg);

            Assert.Equal(0, Bll().member_join_class(xref, member + 1000000, "web", trainer, "trainer", DateTimeOffset.Now, 1, ref msg));
            Assert.StartsWith("Can't add attendee more than class capacity 1", msg);
            Assert.Single(Read(xref).ScheduleMembers);
        }

        [Fact]
        public void JoinClass_BooksTheLastFreeSeat_AndKeepsTheClassRoomAndDescription()
        {
            Sql("INSERT INTO Schedule_Room (RoomName, TenantId) VALUES ('Studio', @t)");
            int room = Convert.ToInt32(Scalar("SELECT MAX(Id) FROM Schedule_Room WHERE TenantId = @t"));
            long xref = Create("Class", DateTime.Today.AddDays(2).AddHours(13), 45, null, 1);
            Sql("UPDATE Schedule SET RoomId = " + room + ", RoomName = 'Studio', Description = 'Slow flow' WHERE Xref_ScheduleId = " + xref);

            string msg = "";
            Assert.True(Bll().member_join_class(xref, member, "web", trainer, "trainer", DateTimeOffset.Now, 1, ref msg) > 0, msg);
            Schedule s = Read(xref);
            Assert.Equal((byte)ScheduleStatus.NO_ACTION, s.ScheduleMembers[0].StatusId);
            Assert.Equal(room, s.RoomId);
            Assert.Equal("Slow flow", s.Description);
        }

        [Fact]
        public void IsOverLapping_RefusesSecondBookingOfTheHostInTheSameTime()
        {
            DateTime start = DateTime.Today.AddDays(3).AddHours(14);
            Create("Appointment", start, 60, member);

            ScheduleBLL b = Bll();
            b.ScheduleId = -1; b.HostUserId = trainer; b.IsSchedule = true;
            b.StartDate = start.AddMinutes(30); b.EndDate = start.AddMinutes(90);
            Assert.True(b.IsOverLapping());
            b.StartDate = start.AddMinutes(60); b.EndDate = start.AddMinutes(120);
            Assert.False(b.IsOverLapping());
        }

        [Fact]
        public void StatusUpdate_MarksTodaysAppointmentAttended()
        {
            // Half an hour ago, or today's start when that is yesterday (a backdated appointment is refused).
            long xref = Create("Appointment", new DateTime(Math.Max(DateTime.UtcNow.AddMinutes(-30).Ticks, DateTime.UtcNow.Date.Ticks)), 60, member);

            string msg = "";
            long rows = SetStatus(xref, (byte)ScheduleStatus.NO_ACTION, (byte)ScheduleStatus.ATTENDED, ref msg);

            Assert.True(rows > 0, msg);
            Assert.Equal((byte)ScheduleStatus.ATTENDED, Read(xref).ScheduleMembers[0].StatusId);
        }

        [Fact]
        public void StatusUpdate_RevertingAFreeNoShow_BooksTheSessionAgain()
        {
            Sql("UPDATE Schedule_Purpose SET PurposeType = 'paid' WHERE TenantId = @t");
            Sql("INSERT INTO ServiceSeanceAllocation (MemberProductInfoId, MemberId, TenantId, PurposeId, ProductStatus, TotalNoofSession, UnChargeablenoShow, TotalBooked) VALUES (@t, @t, @t, " + purpose + ", 1, 10, 1, 1)");
            long xref = Create("Appointment", new DateTime(Math.Max(DateTime.UtcNow.AddMinutes(-30).Ticks, DateTime.UtcNow.Date.Ticks)), 60, member);
            Sql("UPDATE ScheduleXref_Members SET MemberProductInfoId = @t WHERE Xref_ScheduleId = " + xref);

            string msg = "";
            Assert.True(SetStatus(xref, (byte)ScheduleStatus.NO_ACTION, (byte)ScheduleStatus.NO_SHOW, ref msg) > 0, msg);
            Assert.Equal(0, TotalBooked());
            Assert.True(SetStatus(xref, (byte)ScheduleStatus.NO_SHOW, (byte)ScheduleStatus.NO_ACTION, ref msg) > 0, msg);
            Assert.Equal(1, TotalBooked());
        }

        [Fact]
        public void StatusUpdate_RefusesAttendedForFutureAndChangesToCancelledBooking()
        {
            long xref = Create("Appointment", DateTime.UtcNow.AddDays(1), 60, member);

            string msg = "";
            Assert.Equal(0, SetStatus(xref, (byte)ScheduleStatus.NO_ACTION, (byte)ScheduleStatus.ATTENDED, ref msg));
            Assert.Equal("Sorry! You cannot mark future appointment as Attended or No Show.", msg);

            Assert.True(SetStatus(xref, (byte)ScheduleStatus.NO_ACTION, (byte)ScheduleStatus.CANCELLED, ref msg) > 0, msg);
            Assert.Equal(0, SetStatus(xref, (byte)ScheduleStatus.CANCELLED, (byte)ScheduleStatus.NO_ACTION, ref msg));
            Assert.Equal("Sorry!You cannot update a cancelled appointment. Please create a new Appointment.", msg);
        }

        [Fact]
        public void ClassStatusUpdate_CancellingAFreeNoShowLeavesTheBookedCount()
        {
            long xref = PaidClassWithOneFreeNoShow();

            string msg = "";
            Assert.True(SetClassStatus(xref, (byte)ScheduleStatus.NO_ACTION, (byte)ScheduleStatus.NO_SHOW, ref msg) > 0, msg);
            Assert.Equal(2, TotalBooked());
            Assert.True(SetClassStatus(xref, (byte)ScheduleStatus.NO_SHOW, (byte)ScheduleStatus.CANCELLED, ref msg) > 0, msg);
            Assert.Equal(2, TotalBooked());
        }

        [Fact]
        public void ClassStatusUpdate_RevertingAFreeNoShowBooksTheSessionAgain()
        {
            long xref = PaidClassWithOneFreeNoShow();

            string msg = "";
            Assert.True(SetClassStatus(xref, (byte)ScheduleStatus.NO_ACTION, (byte)ScheduleStatus.NO_SHOW, ref msg) > 0, msg);
            Assert.True(SetClassStatus(xref, (byte)ScheduleStatus.NO_SHOW, (byte)ScheduleStatus.NO_ACTION, ref msg) > 0, msg);
            Assert.Equal(3, TotalBooked());
        }

        [Fact]
        public void HistoryDates_ListsAVersionWithoutAnUpdatedDate()
        {
            Sql("INSERT INTO Schedule_History (Xref_ScheduleId, ScheduleId, TenantId, UpdatedDate) VALUES (@t, @t, @t, NOW()), (@t, @t, @t, NULL)");

            ScheduleBLL b = Bll();
            b.XREF_ScheduleId = tenant;
            string json = b.Schedule_History_GetDates_ToJSON();

            Assert.Equal(2, json.Split(new[] { "\"HistoryId\"" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("\"UpdatedDate\":null,\"UpdatedDateHtml\":\"\"", json);
        }

        [Fact]
        public void StatusUpdate_CancelsFutureAppointment()
        {
            long xref = Create("Appointment", DateTime.UtcNow.AddDays(1), 60, member);

            string msg = "";
            long rows = SetStatus(xref, (byte)ScheduleStatus.NO_ACTION, (byte)ScheduleStatus.CANCELLED, ref msg);

            Assert.True(rows > 0, msg);
            Assert.Equal((byte)ScheduleStatus.CANCELLED, Read(xref).ScheduleMembers[0].StatusId);
        }
    }
}
