using System;
using System.Collections.Generic;
using System.Data;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using Xunit;

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>Appointments in the kiosk's local store, written as the sync and the attendance page write them.</summary>
    public class LocalDbScheduleTests
    {
        private static Schedule Appointment(long scheduleId)
        {
            DateTime now = DateTime.Now;
            return new Schedule
            {
                ScheduleId = scheduleId, XREF_ScheduleId = scheduleId, HostUserId = 1, PurposeId = 1, PurposeName = "Training", StartDate = now, EndDate = now.AddHours(1), IsSchedule = true, IsMember = true, IsAllDay = false,
                CreatedDate = now, UpdatedDate = now, CreatedBy = 1, UpdatedBy = 1, CompanyId = 1, TenantId = 1, TenantName = "Club", ParentId = 0, guid = Guid.NewGuid().ToString(), Title = "Session", Comments = "",
                CancellationReason = "", RoomId = 1, RoomName = "Studio", Sync_Type = "Sync", MachineTime = now, ServerTime = now, TimeType = "ServerTime", VerifiedComments = "", RecordType = "", ClassStatus = "",
            };
        }

        private static ScheduleXref_Members Attendee(long scheduleId, int memberId)
        {
            DateTime now = DateTime.Now;
            return new ScheduleXref_Members
            {
                ScheduleXref_MemberId = memberId, Xref_ScheduleId = scheduleId, ScheduleId = scheduleId, MemberId = memberId, StartDate = now, EndDate = now.AddHours(1), PurposeId = 1, PurposeName = "Training",
                TenantId = 1, TenantName = "Club", StatusId = 1, UpdatedBy = 1, UpdatedDate = now, Reason = "", Sync_Type = "Sync", MachineTime = now, ServerTime = now, TimeType = "ServerTime", VerifiedComments = "", RecordType = "", ClassStatus = "",
            };
        }

        private static long LocalNumber(string table, string where)
        {
            return Convert.ToInt64(LocalDb.Query("SELECT ClientXref_ScheduleId FROM " + table + " WHERE " + where).Rows[0][0]);
        }

        /// <summary>Writes the same appointment twice, each time with another attendee, and checks that both attendees point at its local row.</summary>
        private static void BothAttendeesAreLinkedToTheLocalRow(Action<AccessControl_V2_Wrapper, Schedule, ScheduleXref_Members> write)
        {
            long scheduleId = LocalDb.NewId();
            int first = LocalDb.NewId(), second = LocalDb.NewId();
            AccessControl_V2_Wrapper wrapper = new AccessControl_V2_Wrapper();

            write(wrapper, Appointment(scheduleId), Attendee(scheduleId, first));
            write(wrapper, Appointment(scheduleId), Attendee(scheduleId, second));

            long local = LocalNumber("Schedule", "ScheduleId = " + scheduleId);
            Assert.Equal(local, LocalNumber("ScheduleXref_Members", "MemberId = " + first));
            Assert.Equal(local, LocalNumber("ScheduleXref_Members", "MemberId = " + second));
        }

        [Fact]
        public void AMemberBookedOnAnAppointmentSyncedEarlierIsLinkedToItsLocalRow()
        {
            BothAttendeesAreLinkedToTheLocalRow((wrapper, appointment, attendee) => wrapper.Schedule_WritetoClient(new List<Schedule> { appointment }, new List<ScheduleXref_Users>(), new List<ScheduleXref_Members> { attendee }));
        }

        [Fact]
        public void AnAttendanceOnAnAppointmentAlreadyStoredIsLinkedToItsLocalRow()
        {
            BothAttendeesAreLinkedToTheLocalRow((wrapper, appointment, attendee) => wrapper.OfflineSchedule_WritetoClient(appointment, null, attendee));
        }

        [Fact]
        public void APurposeNameWithAnApostropheIsStoredAsSentOnInsertAndUpdate()
        {
            int purposeId = LocalDb.NewId();
            Schedule_Purpose purpose = new Schedule_Purpose { PurposeId = purposeId, PurposeName = "Trainer's pick", PurposeDescription = "Members' choice", DarkColor = "#000", LightColor = "#fff", PurposeStatus = true, SessionType = "Days", Sync_Type = "Sync" };
            AccessControl_V2_Wrapper wrapper = new AccessControl_V2_Wrapper();

            // The first write inserts the row, the second updates it.
            for (int write = 0; write < 2; write++)
            {
                wrapper.Schedule_Purpose_WritetoClient(new List<Schedule_Purpose> { purpose });
                DataRow row = LocalDb.Query("SELECT PurposeName, PurposeDescription FROM Schedule_Purpose WHERE PurposeId = " + purposeId).Rows[0];
                Assert.Equal("Trainer's pick|Members' choice", row["PurposeName"] + "|" + row["PurposeDescription"]);
            }
        }

        [Fact]
        public void AnAppointmentMadeAtTheKioskKeepsApostrophesInItsText()
        {
            long scheduleId = LocalDb.NewId();
            Schedule appointment = Appointment(scheduleId);
            appointment.Title = "Members' class";
            appointment.TenantName = "O'Neill's Club";

            new AccessControl_V2_Wrapper().OfflineSchedule_WritetoClient(appointment, null, null);

            DataRow row = LocalDb.Query("SELECT Title, TenantName FROM Schedule WHERE ScheduleId = " + scheduleId).Rows[0];
            Assert.Equal("Members' class|O'Neill's Club", row["Title"] + "|" + row["TenantName"]);
        }
    }
}
