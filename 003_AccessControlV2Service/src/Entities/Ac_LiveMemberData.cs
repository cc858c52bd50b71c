using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a member's live product and access window.
    /// </summary>
    [DataContract]
    public class Ac_LiveMemberData
    {
        /// <summary>
        /// Listed in ordinal name order, uppercase before lowercase, as the serializer emits them.
        /// EventID is an int here while other contracts use a long EventId, so values beyond
        /// 2147483647 do not fit.
        /// </summary>
        [DataMember]
        public int EventID { get; set; }

        [DataMember]
        public int GroupOrder { get; set; }

        [DataMember]
        public int MemberProductinfoid { get; set; }

        [DataMember]
        public int Memberid { get; set; }

        [DataMember]
        public string Membername { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public string ProductTypeName { get; set; }

        [DataMember]
        public int ProductTypeid { get; set; }

        /// <summary>
        /// STATUS and StatusId are separate members, a string and an int, and each is sent
        /// independently.
        /// </summary>
        [DataMember]
        public string STATUS { get; set; }

        [DataMember]
        public string SessionType { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        /// <summary>
        /// A null Template is written as nil, not as an empty array.
        /// </summary>
        [DataMember]
        public byte[] Template { get; set; }

        [DataMember]
        public string TimingFrom1 { get; set; }

        [DataMember]
        public string TimingFrom2 { get; set; }

        [DataMember]
        public string TimingFrom3 { get; set; }

        [DataMember]
        public string TimingFrom4 { get; set; }

        [DataMember]
        public string TimingFrom5 { get; set; }

        [DataMember]
        public string TimingsTo1 { get; set; }

        [DataMember]
        public string TimingsTo2 { get; set; }

        [DataMember]
        public string TimingsTo3 { get; set; }

        [DataMember]
        public string TimingsTo4 { get; set; }

        [DataMember]
        public string TimingsTo5 { get; set; }

        [DataMember]
        public int UseableDays { get; set; }

        [DataMember]
        public int UsedDays { get; set; }

        [DataMember]
        public DateTime? ValidFrom { get; set; }

        [DataMember]
        public DateTime? ValidTo { get; set; }
    }
}
