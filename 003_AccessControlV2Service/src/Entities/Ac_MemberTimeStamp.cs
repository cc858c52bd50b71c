using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a member's access time stamp.
    /// </summary>
    [DataContract]
    public class Ac_MemberTimeStamp
    {
        [DataMember]
        public long MemberTimeStampID { get; set; }

        [DataMember]
        public int TimeStampTenantid { get; set; }

        [DataMember]
        public int MemberTenantId { get; set; }

        [DataMember]
        public int MemberID { get; set; }

        [DataMember]
        public int AuthMachineType { get; set; }

        [DataMember]
        public int ProductType { get; set; }

        [DataMember]
        public string ProductTypeName { get; set; }

        [DataMember]
        public int ProductID { get; set; }

        /// <summary>
        /// AccessStatus reads as false when absent, so a missing value looks like a denial.
        /// </summary>
        [DataMember]
        public bool AccessStatus { get; set; }

        [DataMember]
        public int MemberProductInfoid { get; set; }

        [DataMember]
        public int AccessVerficationId { get; set; }

        [DataMember]
        public string AccessStatusReason { get; set; }

        [DataMember]
        public DateTime? TimeStamp { get; set; }

        /// <summary>
        /// In and Out are independent bools. The contract lets both be true or both be false.
        /// </summary>
        [DataMember]
        public bool In { get; set; }

        [DataMember]
        public bool Out { get; set; }

        [DataMember]
        public DateTime? Createddate { get; set; }

        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public long EventId { get; set; }

        /// <summary>
        /// MachineTime, ServerTime and TimeStamp are separate nullable members. Serialization never
        /// fills one from another.
        /// </summary>
        [DataMember]
        public DateTime? MachineTime { get; set; }

        [DataMember]
        public DateTime? ServerTime { get; set; }

        [DataMember]
        public string TimeType { get; set; }

        /// <summary>
        /// An int here, while the staff time stamp contracts carry MachineTimeVerifiedby as a long.
        /// </summary>
        [DataMember]
        public int MachineTimeVerifiedby { get; set; }

        [DataMember]
        public DateTime? VerifiedTime { get; set; }

        [DataMember]
        public string VerifiedComments { get; set; }

        [DataMember]
        public string falseMessage { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }
    }
}
