namespace AccessControl_V2.Entity
{
    /// <summary>A row of today's appointments panel.</summary>
    public class Appointments
    {
        public string Name { get; set; }
        public string Purpose { get; set; }
        public string Appointmentwith { get; set; }
        public string Time { get; set; }
        public string Room { get; set; }
        public string Color { get; set; }
        public string Status { get; set; }
        public string IsComplete { get; set; }
        public string MemberProfileRedirect { get; set; }
    }

    /// <summary>A row of today's staff attendance panel.</summary>
    public class StaffAttendance
    {
        public string Name { get; set; }
        public string ShiftName { get; set; }
        public string TimeIn { get; set; }
        public string TimeOut { get; set; }
    }

    /// <summary>A row of today's member check-in panel.</summary>
    public class MemberAttendance
    {
        public string Name { get; set; }
        public string ImagePath { get; set; }
        public string Time { get; set; }
        public string MembershipAllow { get; set; }
        public string NotAllowedReason { get; set; }
        public string Membership { get; set; }
        public string MemberProfileRedirect { get; set; }
    }

    /// <summary>A row of the error log page.</summary>
    public class ErrorLogs
    {
        public int ErrorId { get; set; }
        public string CreatedDate { get; set; }
        public string ErrorMessage { get; set; }
        public string MachineId { get; set; }
        public string SoftwareVersion { get; set; }
        public string ExceptionCategory { get; set; }
    }

    /// <summary>One of a staff member's last five shift punches.</summary>
    public class StaffAttendFiveRecords
    {
        public string AttendenceDate { get; set; }
        public string ShiftTiming { get; set; }
        public string ShiftInOut { get; set; }
        public string InOutTime { get; set; }
        public string CenterName { get; set; }
        public string Status { get; set; }
    }

    /// <summary>A membership row of the member detail shown to staff.</summary>
    public class MembershipInformation
    {
        public string MembershipName { get; set; }
        public string PurchasedAt { get; set; }
        public string ActivationDate { get; set; }
        public string ExpiryDate { get; set; }
        public string SessionOwner { get; set; }
        public string MembershipStatus { get; set; }
        public string ProductType { get; set; }
        public string SessionType { get; set; }
        public string IsAccess { get; set; }
    }

    /// <summary>
    /// A member or user (staff) as the kiosk shows them; RecordType is "Member" or "User", and
    /// ClientID stays null when the registration id is found nowhere.
    /// </summary>
    public class CustomerInformation
    {
        public string ClientID { get; set; }
        public string RecordType { get; set; }
        public string RegistrationId { get; set; }
        public string TenantId { get; set; }
        public string MemberName { get; set; }
        public string MemberImagePath { get; set; }
        public string MemberAge { get; set; }
        public string Gender { get; set; }
        public string BirthDate { get; set; }
        public string MembershipType { get; set; }
        public string ClientRep { get; set; }
        public string ReferredBy { get; set; }
        public string UserDepartment { get; set; }
        public string BalanceDue { get; set; }
        public string TeleContact1 { get; set; }
        public string TeleContact2 { get; set; }
        public string TeleContact3 { get; set; }
        public string MobContact1 { get; set; }
        public string MobContact2 { get; set; }
        public string EmailContact { get; set; }
        public string GeneralInfo { get; set; }
        public string PersonlizedMessage { get; set; }
        public string MedicalAlert { get; set; }
        public string VisitDateTime { get; set; }
        public bool IsAccess { get; set; }
    }
}
