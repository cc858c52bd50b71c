using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for an access denial to tell the member about.
    /// </summary>
    [DataContract]
    public class InstantIntimationSent
    {
        [DataMember]
        public string DeniedReason { get; set; }

        [DataMember]
        public long InstantIntimationSentId { get; set; }

        /// <summary>
        /// MemberID and TenantID are strings here. Deserialization does no numeric range check on
        /// them, and an empty string is accepted.
        /// </summary>
        [DataMember]
        public string MemberID { get; set; }

        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public string ProductType { get; set; }

        [DataMember]
        public DateTime? SyncDate { get; set; }

        [DataMember]
        public string TenantID { get; set; }

        [DataMember]
        public string TenantName { get; set; }
    }
}
