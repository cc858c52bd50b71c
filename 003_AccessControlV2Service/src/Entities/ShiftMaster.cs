using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a shift and sub-shift definition.
    /// </summary>
    [DataContract]
    public class ShiftMaster
    {
        [DataMember]
        public int shiftAutoId { get; set; }

        [DataMember]
        public string ShiftId { get; set; }

        [DataMember]
        public string ShiftName { get; set; }

        [DataMember]
        public string SubShiftID { get; set; }

        [DataMember]
        public string SubShiftName { get; set; }

        [DataMember]
        public DateTime? StartTime { get; set; }

        [DataMember]
        public DateTime? EndTime { get; set; }

        [DataMember]
        public int BufferTime { get; set; }

        /// <summary>
        /// IsOpenShift is an int, not a bool like Status, so peers must send a number here.
        /// </summary>
        [DataMember]
        public int IsOpenShift { get; set; }

        [DataMember]
        public bool Status { get; set; }

        /// <summary>
        /// TenantID is a string in this contract, while the other schedule contracts carry int
        /// tenant ids.
        /// </summary>
        [DataMember]
        public string TenantID { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }
    }
}
