using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a palm duplicate match found on a kiosk.
    /// </summary>
    [DataContract]
    public class Ac_PalmMatchingDetails
    {
        /// <summary>
        /// Listed in ordinal name order. With no Order set, the serializer writes them in that
        /// order regardless of the listing.
        /// </summary>
        [DataMember]
        public int AutoId { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public string MatchingMemberName { get; set; }

        [DataMember]
        public int MatchingMemberid { get; set; }

        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public int Memberid { get; set; }

        [DataMember]
        public string RecordType { get; set; }

        [DataMember]
        public int Tenantid { get; set; }
    }
}
