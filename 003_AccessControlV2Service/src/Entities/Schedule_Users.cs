using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a staff user who can host schedules.
    /// </summary>
    [DataContract]
    public class Schedule_Users
    {
        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string User_Department { get; set; }

        [DataMember]
        public string User_Designation { get; set; }

        /// <summary>
        /// The enrollment key travels twice: as a string here and as an int in
        /// User_EmployeeEnrollmentKey_new. The two are independent properties, so setting one does
        /// not change the other.
        /// </summary>
        [DataMember]
        public string User_EmployeeEnrollmentKey { get; set; }

        [DataMember]
        public int User_EmployeeEnrollmentKey_new { get; set; }

        [DataMember]
        public bool User_Status { get; set; }

        [DataMember]
        public bool Can_Take_Appointment { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }
    }
}
