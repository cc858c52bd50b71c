using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for one sync event of a kiosk table.
    /// </summary>
    [DataContract]
    public class Ac_Sync
    {
        /// <summary>
        /// Listed in ordinal name order, the order the serializer uses without Order. Sync_Id is an
        /// int while EventId is a long.
        /// </summary>
        [DataMember]
        public DateTime? CurrentSync { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public DateTime? MachineTime { get; set; }

        [DataMember]
        public DateTime? ServerTime { get; set; }

        [DataMember]
        public DateTime? Sync_For_Date { get; set; }

        [DataMember]
        public int Sync_Id { get; set; }

        [DataMember]
        public DateTime? Sync_On_Date { get; set; }

        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public int TenantId { get; set; }
    }
}
