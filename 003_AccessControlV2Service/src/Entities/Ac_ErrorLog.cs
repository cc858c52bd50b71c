using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for an error a kiosk logged.
    /// </summary>
    [DataContract]
    public class Ac_ErrorLog
    {
        /// <summary>
        /// Listed in ordinal name order, which is the order the serializer writes them in because
        /// no Order is set.
        /// </summary>
        [DataMember]
        public DateTime? Erlo_CreatedDate { get; set; }

        [DataMember]
        public string Erlo_ErrorMessage { get; set; }

        [DataMember]
        public string Erlo_ExceptionCategory { get; set; }

        [DataMember]
        public int Erlo_Id { get; set; }

        [DataMember]
        public int Erlo_MachineId { get; set; }

        [DataMember]
        public string Erlo_SoftwareVersion { get; set; }

        [DataMember]
        public int Erlo_TenantId { get; set; }

        [DataMember]
        public DateTime? TZ_Erlo_CreatedDate { get; set; }
    }
}
