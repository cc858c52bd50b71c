using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a mail a kiosk asks the service to send.
    /// </summary>
    [DataContract]
    public class WPFEmailer
    {
        [DataMember]
        public string ToAddress { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }
    }
}
