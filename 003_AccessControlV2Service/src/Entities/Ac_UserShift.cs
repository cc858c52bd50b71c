using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a staff user's shift on a day.
    /// </summary>
    [DataContract]
    public class Ac_UserShift
    {
        /// <summary>
        /// These lowercase-first names are the wire names, so renaming userShiftId, centerid or
        /// userID breaks callers. userShiftDate reads as null when absent.
        /// </summary>
        [DataMember]
        public long userShiftId { get; set; }

        [DataMember]
        public string shiftId { get; set; }

        [DataMember]
        public string shiftName { get; set; }

        [DataMember]
        public DateTime? userShiftDate { get; set; }

        [DataMember]
        public int userID { get; set; }

        [DataMember]
        public string type { get; set; }

        [DataMember]
        public string comments { get; set; }

        [DataMember]
        public int centerid { get; set; }

        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }
    }
}
