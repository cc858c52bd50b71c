/*
 * Holds one member's link to a schedule, carrying the schedule id and the member id together with
 * usage counters and status. It is the element type of Schedule.Xref_Members and repeats many
 * schedule-level properties, such as purpose, tenant and time tracking, on each row. Every
 * property serializes. Most numbers here are non-nullable, so unset values go out as zero or false
 * rather than null.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace AccessControl_V2_Service.Entities
{
    [DataContract]
    public class ScheduleXref_Members
    {
        [DataMember]
        public long ID { get; set; }

        [DataMember]
        public long ScheduleXref_MemberId { get; set; }

        [DataMember]
        public long Xref_ScheduleId { get; set; }

        /// <summary>
        /// This ScheduleId is a plain long, while Schedule.ScheduleId is nullable. A row built from
        /// a schedule without an id therefore has to carry 0 here.
        /// </summary>
        [DataMember]
        public long ScheduleId { get; set; }

        [DataMember]
        public int MemberId { get; set; }

        [DataMember]
        public DateTime? StartDate { get; set; }

        [DataMember]
        public DateTime? EndDate { get; set; }

        [DataMember]
        public int PurposeId { get; set; }

        [DataMember]
        public string PurposeName { get; set; }

        [DataMember]
        public int TenantId { get; set; }

        [DataMember]
        public string TenantName { get; set; }

        /// <summary>
        /// StatusId is a byte, so only values 0 to 255 fit.
        /// </summary>
        [DataMember]
        public byte StatusId { get; set; }

        [DataMember]
        public int UpdatedBy { get; set; }

        [DataMember]
        public DateTime? UpdatedDate { get; set; }

        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        public int MemberProductInfoId { get; set; }

        /// <summary>
        /// These counters are shorts, which cap at 32767. Nothing here checks that used plus
        /// no-show counts stay within the booked count.
        /// </summary>
        [DataMember]
        public short UnChargeablenoShow { get; set; }

        [DataMember]
        public bool Used { get; set; }

        [DataMember]
        public short TotalUsed { get; set; }

        [DataMember]
        public short TotalBooked { get; set; }

        [DataMember]
        public short TotalNoShow { get; set; }

        [DataMember]
        public bool IsLatest { get; set; }

        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public string UpdatedByName { get; set; }

        [DataMember]
        public string ClientRep { get; set; }
        /// <summary>
        /// The rep's name and id are set independently. The id is nullable but the name is a plain
        /// string, so either one can be present without the other.
        /// </summary>
        [DataMember]
        public int? ClientRepId { get; set; }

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
        /// <summary>
        /// This repeats the owning schedule's ClientXref_ScheduleId on every member row, so each
        /// row can be read on its own.
        /// </summary>
        [DataMember]
        public long ClientXref_ScheduleId { get; set; }
        [DataMember]
        public string StatusMsg { get; set; }

        #endregion
    }
}
