using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a staff user with the templates enrolled on kiosks.
    /// </summary>
    [DataContract]
    public class AC_Users
    {
        /// <summary>
        /// Each property name is its wire name, case included. Renaming password, cardnumber,
        /// shiftId or Emailid breaks any caller that sends the old name.
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public int TenantId { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Logon { get; set; }

        [DataMember]
        public string Emailid { get; set; }

        [DataMember]
        public string password { get; set; }

        [DataMember]
        public bool Status { get; set; }

        [DataMember]
        public string AccessTemplateRights { get; set; }

        [DataMember]
        public bool Notification { get; set; }

        [DataMember]
        public int Role { get; set; }

        [DataMember]
        public string Department { get; set; }

        [DataMember]
        public string Designation { get; set; }

        [DataMember]
        public string IPsetting { get; set; }

        [DataMember]
        public string MobileNo { get; set; }

        [DataMember]
        public string MobileCountryCode { get; set; }

        [DataMember]
        public string DefaultLanguage { get; set; }

        [DataMember]
        public DateTime? Birthdate { get; set; }

        [DataMember]
        public DateTime? PasswordUpdatedDate { get; set; }

        /// <summary>
        /// Template, Template2 and Template3 travel as base64 in XML. A null array is written as
        /// nil, not as an empty array.
        /// </summary>
        [DataMember]
        public byte[] Template { get; set; }

        [DataMember]
        public byte[] Template2 { get; set; }

        [DataMember]
        public byte[] Template3 { get; set; }

        [DataMember]
        public byte[] EmployeeImage { get; set; }

        [DataMember]
        public string EmployeeEnrollmentKey { get; set; }

        [DataMember]
        public int TemplateUpdatedby { get; set; }

        [DataMember]
        public int TemplateUpdatedby2 { get; set; }

        [DataMember]
        public int TemplateUpdatedby3 { get; set; }

        [DataMember]
        public DateTime? TemplateUpdateddate { get; set; }

        [DataMember]
        public DateTime? TemplateUpdateddate2 { get; set; }

        [DataMember]
        public DateTime? TemplateUpdateddate3 { get; set; }

        [DataMember]
        public string EmployeeImagePath { get; set; }

        /// <summary>
        /// A short, so the group id must lie in -32768..32767. The machine configuration contract
        /// carries AuthGroupId as an int.
        /// </summary>
        [DataMember]
        public short AuthGroupid { get; set; }

        [DataMember]
        public int RegistrationToTenantid { get; set; }

        [DataMember]
        public DateTime? RegistrationDateTime { get; set; }

        /// <summary>
        /// An int here, while the enrollment contract carries MemberEnrollmentKey_new as a string
        /// and the member search carries its key as a long.
        /// </summary>
        [DataMember]
        public int EmployeeEnrollmentKey_new { get; set; }

        [DataMember]
        public string Privilege { get; set; }

        [DataMember]
        public string cardnumber { get; set; }

        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public int Createdby { get; set; }

        [DataMember]
        public int Updatedby { get; set; }

        [DataMember]
        public DateTime? Createddate { get; set; }

        [DataMember]
        public DateTime? Updateddate { get; set; }

        [DataMember]
        public int TemplateClearedBy { get; set; }

        [DataMember]
        public DateTime? TemplateClearedDate { get; set; }

        /// <summary>
        /// The TZ_ members are separate from RegistrationDateTime, Createddate and Updateddate.
        /// Serialization never fills one from another.
        /// </summary>
        [DataMember]
        public DateTime? TZ_RegistrationDateTime { get; set; }

        [DataMember]
        public DateTime? TZ_CreatedDate { get; set; }

        [DataMember]
        public DateTime? TZ_UpdatedDate { get; set; }

        /// <summary>
        /// shiftId and subShiftID differ in casing. The sender must match each name exactly or the
        /// value is dropped.
        /// </summary>
        [DataMember]
        public string shiftId { get; set; }

        [DataMember]
        public string shiftName { get; set; }

        [DataMember]
        public string subShiftID { get; set; }

        [DataMember]
        public string subShiftName { get; set; }

        [DataMember]
        public long EventId { get; set; }

        [DataMember]
        public string Sync_Type { get; set; }
    }
}
