using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a freeze period of a member's product.
    /// </summary>
    [DataContract]
    public class MemberProduct_Freeze
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int CustomerId { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        /// <summary>
        /// Both freeze dates are nullable and read as null when absent.
        /// </summary>
        [DataMember]
        public DateTime? FreezFromDate { get; set; }

        [DataMember]
        public DateTime? FreezToDate { get; set; }

        [DataMember]
        public int UpdatedBy { get; set; }

        [DataMember]
        public DateTime? Updateddate { get; set; }

        [DataMember]
        public int PackageId { get; set; }

        [DataMember]
        public int CampaginId { get; set; }

        [DataMember]
        public int tenantId { get; set; }

        /// <summary>
        /// Status is a string here, not a bool.
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// Comments and Comment are two distinct wire members. A value sent under one name never
        /// fills the other.
        /// </summary>
        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public string GroupPaymentId { get; set; }

        [DataMember]
        public int MemberProductInfoId { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public long EventId { get; set; }
    }
}
