using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a schedule purpose (class or appointment type).
    /// </summary>
    [DataContract]
    public class Schedule_Purpose
    {
        /// <summary>
        /// Members carry no Name or Order, so property names are the wire names and are serialized
        /// in alphabetical order. Renaming a property breaks peers built against the old name.
        /// </summary>
        [DataMember]
        public int PurposeId { get; set; }

        [DataMember]
        public string PurposeName { get; set; }

        [DataMember]
        public string PurposeDescription { get; set; }

        /// <summary>
        /// PurposeStatus is a plain bool, so a member missing from the message arrives as false.
        /// </summary>
        [DataMember]
        public bool PurposeStatus { get; set; }

        [DataMember]
        public string DarkColor { get; set; }

        [DataMember]
        public string LightColor { get; set; }

        [DataMember]
        public string SessionType { get; set; }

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
