/*
 * Holds one country row as a data contract in which every property serializes. Coma_Status is a
 * non-nullable bool, so a record that never sets it goes out as false, while the two dates can be
 * null.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace AccessControl_V2_Service.Entities
{
    [DataContract]
    public class CountryMaster
    {
        [DataMember]
        public int Coma_Id { get; set; }

        [DataMember]
        public string Coma_Name { get; set; }

        [DataMember]
        public bool Coma_Status { get; set; }

        [DataMember]
        public string Coma_StdCode { get; set; }

        [DataMember]
        public DateTime? Coma_CreatedDate { get; set; }

        [DataMember]
        public DateTime? Coma_UpdatedDate { get; set; }

        [DataMember]
        public string Coma_Nationality { get; set; }

        [DataMember]
        public long EventId { get; set; }
        [DataMember]
        public string Sync_Type { get; set; }
    }
}
