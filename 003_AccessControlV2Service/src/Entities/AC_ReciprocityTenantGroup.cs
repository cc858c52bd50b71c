using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a club of the tenant's reciprocity group.
    /// </summary>
    [DataContract]
    public class AC_ReciprocityTenantGroup
    {
        /// <summary>
        /// No Order is set on any member, so the serializer writes them in ordinal name order. The
        /// listing order here has no effect on the wire.
        /// </summary>
        [DataMember]
        public int ReciprocityId { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public int TenantId { get; set; }

        [DataMember]
        public string TenantName { get; set; }

        /// <summary>
        /// CompanyId, CountryId, StateId and CityId read as 0 when absent. That is the same as a
        /// sent 0.
        /// </summary>
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int CountryId { get; set; }

        [DataMember]
        public int StateId { get; set; }

        [DataMember]
        public int CityId { get; set; }

        [DataMember]
        public string SupportiveProductType { get; set; }

        [DataMember]
        public bool Status { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public DateTime? UpdatedDate { get; set; }

        [DataMember]
        public long EventId { get; set; }
    }
}
