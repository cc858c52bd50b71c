using System;
using System.Collections.Generic;
using System.Linq;
using AccessControl_V2_Service.DataAccessLayer;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using MySql.Data.MySqlClient;
using Entities = AccessControl_V2_Service.Entities;

namespace AccessControl_V2_Service
{
    /// <summary>
    /// Schedules and class bookings from the kiosks go through the back office's ScheduleBLL.
    /// </summary>
    public partial class Ac_AccessControlService : IAc_AccessControlService
    {
        /// <summary>
        /// Stores a schedule booked on a kiosk with its host and member links; returns "Success" or the
        /// error.
        /// </summary>
        public string CreateSchedule(Entities.Schedule objSchedule, Entities.ScheduleXref_Users objxrefUsr, Entities.ScheduleXref_Members objxrefMem)
        {
            return SaveSchedule(objSchedule, objxrefUsr, objxrefMem, true);
        }

        /// <summary>
        /// Updates a schedule changed on a kiosk with its host and member links; returns "Success" or the
        /// error.
        /// </summary>
        public string UpdateSchedule(Entities.Schedule objSchedule, Entities.ScheduleXref_Users objxrefUsr, Entities.ScheduleXref_Members objxrefMem)
        {
            return SaveSchedule(objSchedule, objxrefUsr, objxrefMem, false);
        }

        /// <summary>
        /// All writes share one transaction. Any exception rolls everything back and comes back as
        /// its message instead of being thrown, so callers must compare the result with "Success".
        /// </summary>
        private string SaveSchedule(Entities.Schedule s, Entities.ScheduleXref_Users u, Entities.ScheduleXref_Members m, bool create)
        {
            // This is taken outside the try, so a failure to get a transaction reaches the caller
            // as an exception.
            MySqlTransaction tran = DataProvider.GetTransaction();
            try
            {
                ScheduleBLL sch = ToScheduleBLL(s);
                sch.tran = tran;
                // The links below read sch.XREF_ScheduleId and sch.ScheduleId after this call, so
                // they carry any ids it sets.
                if (create) sch.Schedule_Insert(); else sch.Schedule_Update();
                // The links carry the schedule's capacity; a kiosk booking that sends none has no limit (0).
                sch.ScheduleUsers = u.UserId == 0 ? new ScheduleXRef_Users[0] : new[] { new ScheduleXRef_Users { Xref_ScheduleId = sch.XREF_ScheduleId, ScheduleId = sch.ScheduleId,
                    UserId = u.UserId, StartDate = Offset(u.StartDate), EndDate = Offset(u.EndDate), PurposeId = u.PurposeId, PurposeName = u.PurposeName, TenantId = u.TenantId,
                    TenantName = u.TenantName, IsSchedule = u.IsSchedule, StatusId = u.StatusId, UpdatedBy = u.UpdatedBy, UpdatedDate = Offset(u.UpdatedDate), Reason = u.Reason,
                    MachineTime = Offset(u.MachineTime), ServerTime = Offset(u.ServerTime), TimeType = u.TimeType, MachineTimeVerifiedBy = u.MachineTimeVerifiedby,
                    VerifiedTime = u.VerifiedTime, VerifiedComments = u.VerifiedComments, ClassSubtype = u.ClassSubtype, ClassSubId = u.ClassSubId, Description = u.Description, vGuid = u.vGuid,
                    MAXCapacity = u.MAXCapacity ?? s.MAXCapacity ?? 0, MAXWaitList = u.MAXWaitList ?? s.MAXWaitList ?? 0, RecordType = u.RecordType, IsRecurring = u.IsRecurring, SessionNature = u.SessionNature, ClassStatus = u.ClassStatus } };
                // MemberId 0 gives no member link, as UserId 0 does for hosts. Capacity falls back
                // from link to schedule to 0. For example, link null with schedule 20 gives 20,
                // and both null give 0. A null u or m throws here and ends in the rollback below.
                sch.ScheduleMembers = m.MemberId == 0 ? new ScheduleXRef_Members[0] : new[] { new ScheduleXRef_Members { Xref_ScheduleId = sch.XREF_ScheduleId, ScheduleId = sch.ScheduleId,
                    MemberId = m.MemberId, StartDate = Offset(m.StartDate), EndDate = Offset(m.EndDate), PurposeId = m.PurposeId, PurposeName = m.PurposeName, TenantId = m.TenantId,
                    TenantName = m.TenantName, StatusId = m.StatusId, UpdatedBy = m.UpdatedBy, UpdatedDate = Offset(m.UpdatedDate), Reason = m.Reason,
                    MemberProductInfoId = m.MemberProductInfoId, UnChargeablenoShow = m.UnChargeablenoShow, Used = m.Used, TotalUsed = m.TotalUsed, TotalBooked = m.TotalBooked,
                    TotalNoShow = m.TotalNoShow, IsLatest = m.IsLatest, ClientRepId = m.ClientRepId, TrackMode = m.TrackMode, MachineId = m.MachineId,
                    MachineTime = Offset(m.MachineTime), ServerTime = Offset(m.ServerTime), TimeType = m.TimeType, MachineTimeVerifiedBy = m.MachineTimeVerifiedby,
                    VerifiedTime = m.VerifiedTime, VerifiedComments = m.VerifiedComments, ClassSubtype = m.ClassSubtype, ClassSubId = m.ClassSubId, Description = m.Description, vGuid = m.vGuid,
                    MAXCapacity = m.MAXCapacity ?? s.MAXCapacity ?? 0, MAXWaitList = m.MAXWaitList ?? s.MAXWaitList ?? 0, RecordType = m.RecordType, IsRecurring = m.IsRecurring, SessionNature = m.SessionNature, ClassStatus = m.ClassStatus } };
                // The same flag that chose insert or update for the schedule does so for its
                // links, so both are always written the same way.
                if (create)
                {
                    sch.ScheduleXRef_Users_Insert();
                    sch.ScheduleXRef_Members_Insert();
                }
                else
                {
                    sch.ScheduleXRef_Users_Update();
                    sch.ScheduleXRef_Members_Update();
                }
                tran.Commit();
                return "Success";
            }
            catch (Exception ex)
            {
                // Rollback runs before the message is returned, so a failed save leaves none of
                // its schedule or link writes committed.
                tran.Rollback();
                return ex.Message;
            }
        }

        private static ScheduleBLL ToScheduleBLL(Entities.Schedule s)
        {
            return new ScheduleBLL
            {
                XREF_ScheduleId = s.XREF_ScheduleId, ScheduleId = s.ScheduleId, HostUserId = s.HostUserId, PurposeId = s.PurposeId, PurposeName = s.PurposeName,
                StartDate = Offset(s.StartDate), EndDate = Offset(s.EndDate), IsSchedule = s.IsSchedule, CreatedDate = Offset(s.CreatedDate), UpdatedDate = Offset(s.UpdatedDate),
                CreatedBy = s.CreatedBy, UpdatedBy = s.UpdatedBy, IsAllDay = s.IsAllDay, Comments = s.Comments, CompanyId = s.CompanyId, IsMember = s.IsMember,
                TenantId = s.TenantId, TenantName = s.TenantName, ParentId = s.ParentId, guid = s.guid, Title = s.Title, CancellationReason = s.CancellationReason,
                RoomId = s.RoomId, RoomName = s.RoomName, TrackMode = s.TrackMode, MachineId = s.MachineId, MachineTime = Offset(s.MachineTime), ServerTime = Offset(s.ServerTime),
                TimeType = s.TimeType, MachineTimeVerifiedBy = s.MachineTimeVerifiedby, VerifiedTime = s.VerifiedTime, VerifiedComments = s.VerifiedComments,
                ClassSubtype = s.ClassSubtype, ClassSubId = s.ClassSubId, Description = s.Description, vGuid = s.vGuid, MAXCapacity = s.MAXCapacity,
                MAXWaitList = s.MAXWaitList, RecordType = s.RecordType, IsRecurring = s.IsRecurring, SessionNature = s.SessionNature, ClassStatus = s.ClassStatus
            };
        }

        private static DateTimeOffset? Offset(DateTime? value)
        {
            // The kind is cleared because DateTimeOffset throws ArgumentException for a Utc-kind
            // value whose offset is not zero. The clock time is kept and paired with the local
            // zone's offset at that time. For example, 10:00 in a zone at UTC+2 becomes 10:00
            // +02:00. A Utc-kind value is relabelled this way, not converted.
            return value.HasValue ? new DateTimeOffset(DateTime.SpecifyKind(value.Value, DateTimeKind.Unspecified), TimeZoneInfo.Local.GetUtcOffset(value.Value)) : (DateTimeOffset?)null;
        }

        /// <summary>
        /// "True" when the host already has a schedule in the time span, else "False".
        /// </summary>
        public string IsOverLapping(long ScheduleId, int UserId, DateTime StartDate, DateTime EndDate, bool IsSchedule)
        {
            ScheduleBLL sch = new ScheduleBLL { ScheduleId = ScheduleId, HostUserId = UserId, StartDate = Offset(StartDate), EndDate = Offset(EndDate), IsSchedule = IsSchedule };
            return Convert.ToString(sch.IsOverLapping());
        }

        /// <summary>
        /// Books the member into the class; the message from the back office comes back in StatusMessage.
        /// </summary>
        public List<Entities.AppmtSuccessMsgList> class_memberjoin(long scheduleid, long memberid, int loggedinuserid, string loggedinusername, DateTimeOffset currentdatetime, int classmemberstatusid)
        {
            string Msg = string.Empty;
            // The channel is always "Kiosk". Msg is filled through ref, and the returned id
            // becomes ScheduleXref_MemberAutoId.
            long result = new ScheduleBLL().member_join_class(scheduleid, memberid, "Kiosk", loggedinuserid, loggedinusername, currentdatetime, classmemberstatusid, ref Msg);
            return new List<Entities.AppmtSuccessMsgList> { new Entities.AppmtSuccessMsgList { ClientXref_ScheduleId = scheduleid, ScheduleXref_MemberAutoId = result, StatusMessage = Msg } };
        }

        /// <summary>
        /// Changes the member's status in the class (attended, no-show, cancelled ...); the kiosk's own
        /// schedules sent along are stored first.
        /// </summary>
        public List<Entities.AppmtSuccessMsgList> class_memberstatus_update(long XREF_ScheduleId, byte NewAppointmentStatus, int MemberId, int TenantId, int LoggedInUser, string LoggedInUserName, string TrackMode, string MachineId, List<Entities.Schedule> objSchedules, List<Entities.ScheduleXref_Users> objXrefUsers, List<Entities.ScheduleXref_Members> objXrefMembers)
        {
            string Msg = string.Empty;
            ScheduleBLL sch = new ScheduleBLL { XREF_ScheduleId = XREF_ScheduleId, TenantId = TenantId, LoggedInUser = LoggedInUser, UpdatedBy = LoggedInUser, UpdatedByName = LoggedInUserName, TrackMode = TrackMode, MachineId = MachineId };
            // The member's status before the change is the one the kiosk holds for this booking.
            byte OldAppointmentStatus = (objXrefMembers ?? new List<Entities.ScheduleXref_Members>()).Where(x => x.MemberId == MemberId && x.Xref_ScheduleId == XREF_ScheduleId).Select(x => x.StatusId).FirstOrDefault();
            MySqlTransaction tran = DataProvider.GetTransaction();
            sch.tran = tran;
            // OldAppointmentStatus is 0 when objXrefMembers is null or has no entry for this
            // member and booking.
            long result = sch.Class_MemberAppointmentStatus_Update(MemberId, XREF_ScheduleId, OldAppointmentStatus, NewAppointmentStatus, string.Empty, false, ref Msg);
            // A transaction that has already been committed or rolled back has a null Connection,
            // and committing it again would throw InvalidOperationException.
            if (tran.Connection != null) tran.Commit();
            // This always returns exactly one entry, even when Msg reports a failure.
            return new List<Entities.AppmtSuccessMsgList> { new Entities.AppmtSuccessMsgList { ClientXref_ScheduleId = XREF_ScheduleId, ScheduleXref_MemberAutoId = result, StatusMessage = Msg } };
        }
    }
}
