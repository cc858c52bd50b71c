using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a member enrolled on kiosks, with the member's templates.
    /// </summary>
    [DataContract]
    public class Ac_MemberEnrollment
    {
        /// <summary>
        /// Names are wire names, case included. createdby, updatedby, createddate and cardnumber
        /// must keep their lowercase form.
        /// </summary>
        [DataMember]
        public long MemberEnrollmentID { get; set; }

        [DataMember]
        public int Tenantid { get; set; }

        [DataMember]
        public int MemberId { get; set; }

        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public string MemberImagePath { get; set; }

        [DataMember]
        public byte[] MemberImage { get; set; }

        /// <summary>
        /// A short, so the group id must lie in -32768..32767.
        /// </summary>
        [DataMember]
        public short AuthGroupid { get; set; }

        /// <summary>
        /// Each template array and MemberImage travel as base64. Null arrays are written as nil.
        /// </summary>
        [DataMember]
        public byte[] Template { get; set; }

        [DataMember]
        public byte[] Template2 { get; set; }

        [DataMember]
        public byte[] Template3 { get; set; }

        [DataMember]
        public int RegistrationToTenantid { get; set; }

        [DataMember]
        public string MemberEnrollmentKey { get; set; }

        /// <summary>
        /// A string here, while the staff contract carries its _new key as an int and the member
        /// search carries its key as a long.
        /// </summary>
        [DataMember]
        public string MemberEnrollmentKey_new { get; set; }

        [DataMember]
        public string cardnumber { get; set; }

        [DataMember]
        public DateTime? RegistrationDateTime { get; set; }

        [DataMember]
        public DateTime? AnniversaryDate { get; set; }

        [DataMember]
        public DateTime? BirthDate { get; set; }

        [DataMember]
        public int createdby { get; set; }

        [DataMember]
        public int updatedby { get; set; }

        [DataMember]
        public DateTime? createddate { get; set; }

        [DataMember]
        public DateTime? updateddate { get; set; }

        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public string MemberType { get; set; }

        [DataMember]
        public string ClientRepName { get; set; }

        [DataMember]
        public int ClientRepId { get; set; }

        [DataMember]
        public string ReferredByName { get; set; }

        [DataMember]
        public int ReferredById { get; set; }

        [DataMember]
        public string OfficeTelNo { get; set; }

        [DataMember]
        public string HomeNo { get; set; }

        [DataMember]
        public string MobileNo { get; set; }

        [DataMember]
        public string SecondMobileNo { get; set; }

        [DataMember]
        public string SecondLandLineNo { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string PersonalizedMessage { get; set; }

        [DataMember]
        public string MedicalAlert { get; set; }

        [DataMember]
        public string GeneralInfo { get; set; }

        [DataMember]
        public string Gender { get; set; }

        [DataMember]
        public string Meco_Status { get; set; }

        /// <summary>
        /// A double, so binary fractions apply: 0.1 plus 0.2 gives 0.30000000000000004, not 0.3.
        /// </summary>
        [DataMember]
        public double Balance_Due { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }
    }
}
