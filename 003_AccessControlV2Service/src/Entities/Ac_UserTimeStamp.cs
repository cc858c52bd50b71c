using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a staff access time stamp.
    /// </summary>
    [DataContract]
    public class Ac_UserTimeStamp
    {
        /// <summary>
        /// Listed in ordinal name order, the serializer's order when no Order is set.
        /// </summary>
        [DataMember]
        public bool AccessStatus { get; set; }

        [DataMember]
        public string AccessStatusReason { get; set; }

        [DataMember]
        public int AuthMachineType { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public DateTime? Createddate { get; set; }

        [DataMember]
        public long EventId { get; set; }

        /// <summary>
        /// In and Out are separate bools. The contract lets both be true or both be false, and each
        /// reads as false when absent.
        /// </summary>
        [DataMember]
        public bool In { get; set; }

        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public DateTime? MachineTime { get; set; }

        [DataMember]
        public long MachineTimeVerifiedby { get; set; }

        [DataMember]
        public bool Out { get; set; }

        [DataMember]
        public DateTime? ServerTime { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }

        [DataMember]
        public DateTime? TZ_CreatedDate { get; set; }

        [DataMember]
        public DateTime? TZ_TimeStamp { get; set; }

        [DataMember]
        public DateTime? TimeStamp { get; set; }

        [DataMember]
        public int TimeStampTenantid { get; set; }

        [DataMember]
        public string TimeType { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public int UserTenantId { get; set; }

        /// <summary>
        /// A long, while UserId and UserTenantId are ints.
        /// </summary>
        [DataMember]
        public long UserTimeStampId { get; set; }

        [DataMember]
        public string VerifiedComments { get; set; }

        [DataMember]
        public DateTime? VerifiedTime { get; set; }
    }
}
