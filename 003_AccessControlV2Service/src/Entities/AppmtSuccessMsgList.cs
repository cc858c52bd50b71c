using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Status of one schedule sent by a kiosk, keyed by the kiosk's schedule id.
    /// </summary>
    [DataContract]
    public class AppmtSuccessMsgList
    {
        [DataMember]
        public long ClientXref_ScheduleId { get; set; }

        [DataMember]
        public long ScheduleXref_MemberAutoId { get; set; }

        [DataMember]
        public long ScheduleXref_UserAutoId { get; set; }

        [DataMember]
        public string StatusMessage { get; set; }
    }
}
