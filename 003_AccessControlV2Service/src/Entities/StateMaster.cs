/*
 * Holds one state row as a data contract. Stma_CountryCode is a plain int that nothing here links
 * to a CountryMaster, and the two nullable dates serialize as null when unset.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace AccessControl_V2_Service.Entities
{
    [DataContract]
    public class StateMaster
    {
        [DataMember]
        public int Stma_StateCode { get; set; }

        [DataMember]
        public string Stma_StateName { get; set; }

        [DataMember]
        public int Stma_CountryCode { get; set; }

        [DataMember]
        public DateTime? Stma_CreatedDate { get; set; }

        [DataMember]
        public DateTime? Stma_UpdatedDate { get; set; }

        [DataMember]
        public long EventId { get; set; }
        [DataMember]
        public string Sync_Type { get; set; }
    }
}
