/*
 * Holds one schedule as a data contract that carries its linked member and user rows as arrays. It
 * also carries lookup text such as purpose, tenant, room and creator names beside their ids. Every
 * property is a DataMember. The nullable ones can travel as null, and the plain bool, int and long
 * ones fall back to false or zero when unset. Nothing in the type keeps ids and names, or dates
 * and their string forms, consistent with each other.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace AccessControl_V2_Service.Entities
{
    [DataContract]
    public class Schedule
    {
        [DataMember]
        public long ClientXref_ScheduleId { get; set; }

        [DataMember]
        public long XREF_ScheduleId { get; set; }

        /// <summary>
        /// Unlike the two long ids above, this id is nullable, so a schedule can be sent without
        /// one. The other two then still serialize as 0.
        /// </summary>
        [DataMember]
        public long? ScheduleId { get; set; }

        [DataMember]
        public int? HostUserId { get; set; }

        [DataMember]
        public int? PurposeId { get; set; }

        [DataMember]
        public string PurposeName { get; set; }

        /// <summary>
        /// StartDate and StartDateString are independent properties. Setting one does not fill the
        /// other, so a receiver may see a date with a null string or the reverse.
        /// </summary>
        [DataMember]
        public DateTime? StartDate { get; set; }

        [DataMember]
        public DateTime? EndDate { get; set; }

        [DataMember]
        public string StartDateString { get; set; }

        [DataMember]
        public string EndDateString { get; set; }

        [DataMember]
        public bool? IsSchedule { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public DateTime? UpdatedDate { get; set; }

        [DataMember]
        public string CreatedDateString { get; set; }

        [DataMember]
        public string UpdatedDateString { get; set; }
        [DataMember]
        public int? CreatedBy { get; set; }

        [DataMember]
        public int? UpdatedBy { get; set; }

        [DataMember]
        public bool? IsAllDay { get; set; }
        [DataMember]
        public string Comments { get; set; }
        [DataMember]
        public int? CompanyId { get; set; }

        [DataMember]
        public bool? IsMember { get; set; }
        [DataMember]
        public int? TenantId { get; set; }
        [DataMember]
        public string TenantName { get; set; }
        [DataMember]
        public long? ParentId { get; set; }

        [DataMember]
        public string guid { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string CancellationReason { get; set; }
        [DataMember]
        public int? RoomId { get; set; }
        [DataMember]
        public string RoomName { get; set; }
        [DataMember]
        public string CreatedByName { get; set; }
        [DataMember]
        public string UpdatedByName { get; set; }
        [DataMember]
        public string Color { get; set; }
        /// <summary>
        /// Because this is a plain bool, an unset schedule serializes as not overlapping rather
        /// than as unknown.
        /// </summary>
        [DataMember]
        public bool IsOverlapping { get; set; }
        [DataMember]
        public string PurposeDescription { get; set; }
        [DataMember]
        public bool? PurposeStatus { get; set; }

        /// <summary>
        /// These arrays start as null and are never filled here, so readers must handle null as
        /// well as an empty array.
        /// </summary>
        [DataMember]
        public ScheduleXref_Members[] Xref_Members { get; set; }
        [DataMember]
        public ScheduleXref_Users[] Xref_Users { get; set; }

        [DataMember]
        public long EventId { get; set; }
        [DataMember]
        public string Sync_Type { get; set; }
        #region "Added For Grip Admin"

        [DataMember]
        public string TrackMode { get; set; }
        [DataMember]
        public string MachineId { get; set; }
        [DataMember]
        public DateTime? MachineTime { get; set; }
        [DataMember]
        public DateTime? ServerTime { get; set; }

        [DataMember]
        public string TimeType { get; set; }
        /// <summary>
        /// This is a plain int, so 0 is sent when no verifier is set, whereas the verified time
        /// next to it can be null.
        /// </summary>
        [DataMember]
        public int MachineTimeVerifiedby { get; set; }
        [DataMember]
        public DateTime? VerifiedTime { get; set; }
        [DataMember]
        public string VerifiedComments { get; set; }
        [DataMember]
        public string ClassSubtype { get; set; }
        [DataMember]
        public int? ClassSubId { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string vGuid { get; set; }
        /// <summary>
        /// A short holds values from -32768 to 32767, so larger capacities cannot be stored here.
        /// Null means no value was given.
        /// </summary>
        [DataMember]
        public short? MAXCapacity { get; set; }
        [DataMember]
        public short? MAXWaitList { get; set; }
        [DataMember]
        public string RecordType { get; set; }
        [DataMember]
        public bool IsRecurring { get; set; }
        [DataMember]
        public string SessionNature { get; set; }
        [DataMember]
        public string ClassStatus { get; set; }
        [DataMember]
        public string StatusMsg { get; set; }

        #endregion

    }
}
