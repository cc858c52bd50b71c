using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a schedule room.
    /// </summary>
    [DataContract]
    public class Schedule_Room
    {
        /// <summary>
        /// Property names are the wire names. Id and TenantId are non-nullable ints, so a missing
        /// value arrives as 0.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int TenantId { get; set; }

        [DataMember]
        public string RoomName { get; set; }

        [DataMember]
        public string RoomValue { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public int UpdatedBy { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public DateTime? UpdatedDate { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }
    }
}
