/*
 * Holds one city row as a data contract in which every property is a DataMember, so all of them
 * serialize. The state and country codes are plain ints, and nothing here checks them against
 * StateMaster or CountryMaster.
 */
using System;
using System.Runtime.Serialization;
using System.Web;

namespace AccessControl_V2_Service.Entities
{
    [DataContract]
    public class CityMaster
    {
        [DataMember]
        public int Cima_CityCode { get; set; }

        [DataMember]
        public string Cima_CityName { get; set; }

        [DataMember]
        public int Cima_StateCode { get; set; }

        [DataMember]
        public int Cima_CountryCode { get; set; }
        [DataMember]
        public string Cima_City_StdCode { get; set; }
        [DataMember]
        public DateTime? Cima_CreatedDate { get; set; }

        [DataMember]
        public DateTime? Cima_UpdatedDate { get; set; }

        [DataMember]
        public long EventId { get; set; }
        [DataMember]
        public string Sync_Type { get; set; }
    }
}
