using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a staff punch on a shift.
    /// </summary>
    [DataContract]
    public class Ac_UserShiftTimeStamp
    {
        /// <summary>
        /// Listed in ordinal order. All capitalised names come before subShiftID, timeInOut and the
        /// other lowercase ones, matching serializer output.
        /// </summary>
        [DataMember]
        public int CenterId { get; set; }

        [DataMember]
        public string CenterName { get; set; }

        [DataMember]
        public string EarlyComments { get; set; }

        [DataMember]
        public string EarlyReason { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public string LateComments { get; set; }

        [DataMember]
        public string LateReason { get; set; }

        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public DateTime? MachineTime { get; set; }

        /// <summary>
        /// A long here, while the member time stamp contract uses an int for the same name.
        /// </summary>
        [DataMember]
        public long MachineTimeVerifiedby { get; set; }

        [DataMember]
        public DateTime? ServerTime { get; set; }

        [DataMember]
        public string ShiftId { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }

        [DataMember]
        public DateTime? TZ_UserShiftTimeStamp { get; set; }

        [DataMember]
        public string TimeType { get; set; }

        /// <summary>
        /// UserId is a string here but an int in the staff time stamp contract. No numeric check
        /// happens on deserialization.
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public DateTime? UserShiftDate { get; set; }

        [DataMember]
        public DateTime? UserShiftTimeStamp { get; set; }

        [DataMember]
        public string VerifiedComments { get; set; }

        [DataMember]
        public DateTime? VerifiedTime { get; set; }

        [DataMember]
        public string subShiftID { get; set; }

        [DataMember]
        public string subShiftName { get; set; }

        [DataMember]
        public string timeInOut { get; set; }

        [DataMember]
        public long userShiftID { get; set; }

        [DataMember]
        public long userShiftTimeStampAutoId { get; set; }
    }
}
