/*
 * Holds one user's link to a schedule and is the element type of Schedule.Xref_Users. It mirrors
 * ScheduleXref_Members but carries a long UserId with user name and department in place of member
 * usage counters. Every property serializes, and unset non-nullable values go out as zero or
 * false.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace AccessControl_V2_Service.Entities
{
    [DataContract]
    public class ScheduleXref_Users
    {
        [DataMember]
        public long ID { get; set; }

        [DataMember]
        public long ScheduleXref_UserId { get; set; }

        [DataMember]
        public long Xref_ScheduleId { get; set; }

        [DataMember]
        public long ScheduleId { get; set; }

        /// <summary>
        /// UserId is a long, while MemberId on the member row is an int, so user ids above int
        /// range fit only here.
        /// </summary>
        [DataMember]
        public long UserId { get; set; }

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
        /// Here IsSchedule is a plain bool, unlike the nullable one on Schedule, so an unset value
        /// arrives as false.
        /// </summary>
        [DataMember]
        public bool IsSchedule { get; set; }

        /// <summary>
        /// As on member rows, StatusId is a byte limited to 0 to 255.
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
        public string UserName { get; set; }

        [DataMember]
        public string UpdatedByName { get; set; }

        [DataMember]
        public string Department { get; set; }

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
        /// This repeats the owning schedule's ClientXref_ScheduleId on each user row.
        /// </summary>
        [DataMember]
        public long ClientXref_ScheduleId { get; set; }
        [DataMember]
        public string StatusMsg { get; set; }

        #endregion
    }
}
