using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a member's product that access is verified against.
    /// </summary>
    [DataContract]
    public class Ac_AccessVerification
    {
        /// <summary>
        /// Names are wire names, so AccessVerficationCustomerId, TimingsTo1 and falseMessage must
        /// keep their exact form.
        /// </summary>
        [DataMember]
        public long AccessVerficationCustomerId { get; set; }

        [DataMember]
        public int Tenantid { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int MemberID { get; set; }

        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public string ClubName { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        /// <summary>
        /// ValidFrom and ValidTo are nullable. Absent or nil values read as null, not as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? ValidFrom { get; set; }

        [DataMember]
        public DateTime? ValidTo { get; set; }

        [DataMember]
        public int ProductType { get; set; }

        [DataMember]
        public string ProductTypeName { get; set; }

        [DataMember]
        public string SessionType { get; set; }

        /// <summary>
        /// Status is a string here, unlike the bool Status in most other contracts in this
        /// namespace.
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public int MemberProductInfoId { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public DateTime? Updateddate { get; set; }

        /// <summary>
        /// The five from/to pairs are plain strings. The serializer does not check their format,
        /// and a missing slot arrives null.
        /// </summary>
        [DataMember]
        public string TimingFrom1 { get; set; }

        [DataMember]
        public string TimingsTo1 { get; set; }

        [DataMember]
        public string TimingFrom2 { get; set; }

        [DataMember]
        public string TimingsTo2 { get; set; }

        [DataMember]
        public string TimingFrom3 { get; set; }

        [DataMember]
        public string TimingsTo3 { get; set; }

        [DataMember]
        public string TimingFrom4 { get; set; }

        [DataMember]
        public string TimingsTo4 { get; set; }

        [DataMember]
        public string TimingFrom5 { get; set; }

        [DataMember]
        public string TimingsTo5 { get; set; }

        /// <summary>
        /// The day and session counts default to 0 when absent, the same as a real count of 0.
        /// </summary>
        [DataMember]
        public int UseableDays { get; set; }

        [DataMember]
        public int UsedDays { get; set; }

        [DataMember]
        public int ReciprocityUsableDays { get; set; }

        [DataMember]
        public int ReciprocityUsedDays { get; set; }

        [DataMember]
        public int SessionDuration { get; set; }

        [DataMember]
        public int NoOfSessions { get; set; }

        [DataMember]
        public int SessionOwnerId { get; set; }

        [DataMember]
        public string SessionOwnerName { get; set; }

        [DataMember]
        public int Max_Freezing_day { get; set; }

        [DataMember]
        public int Min_Freezing_day { get; set; }

        [DataMember]
        public int BasePrty1 { get; set; }

        [DataMember]
        public int BasePrty2 { get; set; }

        [DataMember]
        public int BasePrty3 { get; set; }

        [DataMember]
        public string falseMessage { get; set; }

        [DataMember]
        public long EventId { get; set; }
    }
}
