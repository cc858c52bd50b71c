using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for a kiosk's machine configuration under a tenant.
    /// </summary>
    [DataContract]
    public class Ac_AuthMachineTenantConfig
    {
        /// <summary>
        /// No Order is set, so members go on the wire in ordinal name order. Reordering or adding
        /// properties here does not shift anything positionally.
        /// </summary>
        [DataMember]
        public int MachineId { get; set; }

        [DataMember]
        public int TenantId { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public string MachineKey { get; set; }

        [DataMember]
        public string TenantName { get; set; }

        [DataMember]
        public string FriendlyName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string MACAddress { get; set; }

        [DataMember]
        public string IPAddress { get; set; }

        [DataMember]
        public string HostUrl { get; set; }

        [DataMember]
        public int ModelId { get; set; }

        [DataMember]
        public string ModelName { get; set; }

        /// <summary>
        /// An int here. The user and enrollment contracts carry AuthGroupid, with different casing,
        /// as a short, so a value above 32767 does not fit there.
        /// </summary>
        [DataMember]
        public int AuthGroupId { get; set; }

        [DataMember]
        public string AuthGroupName { get; set; }

        [DataMember]
        public string ReaderType { get; set; }

        [DataMember]
        public string SoftwareVersion { get; set; }

        [DataMember]
        public string DBVersion { get; set; }

        [DataMember]
        public string ScreenOptions { get; set; }

        [DataMember]
        public string Localization { get; set; }

        [DataMember]
        public string Appointment_Attendance { get; set; }

        [DataMember]
        public string SecurityLevel { get; set; }

        [DataMember]
        public string RegistrationSecurityLevel { get; set; }

        [DataMember]
        public string VerificationMode { get; set; }

        [DataMember]
        public string SupportiveProductType { get; set; }

        [DataMember]
        public int DefaultProductType { get; set; }

        /// <summary>
        /// Status, Used and the other bool flags read as false when absent, the same as a sent
        /// false.
        /// </summary>
        [DataMember]
        public bool Status { get; set; }

        [DataMember]
        public bool Used { get; set; }

        [DataMember]
        public bool EditableShiftTiming { get; set; }

        [DataMember]
        public bool MultipleMembershipPopup { get; set; }

        [DataMember]
        public bool ShowContainer { get; set; }

        [DataMember]
        public DateTime? FirstStartDate { get; set; }

        [DataMember]
        public DateTime? LastUsedDate { get; set; }

        [DataMember]
        public string TenantImagePath { get; set; }

        /// <summary>
        /// TenantImage travels as base64. It is written as nil when null, independently of
        /// TenantImagePath.
        /// </summary>
        [DataMember]
        public byte[] TenantImage { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public int UpdatedBy { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public DateTime? UpdatedDate { get; set; }
    }
}
