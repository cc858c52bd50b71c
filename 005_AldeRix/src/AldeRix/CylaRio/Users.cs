/*
 * Holds a user account record: company and user ids, names, logon details, status flags, role,
 * audit dates, contact and preference strings, and a few upload and export values. Most members
 * are public fields, and the last three are auto-properties. Nullable types mark optional ids and
 * flags, while the DateTimeOffset, DateTime and short members start at their defaults.
 */
using System;

namespace AldeRix.CylaRio
{
    public class Users
    {
        public Nullable<int> user_companyId;
        public Nullable<int> user_userId;
        public string user_FirstName;
        public string user_lastName;
        public string user_logon;
        public string user_password;
        public string user_emailid;
        public Nullable<bool> user_status;
        public Nullable<bool> user_Notification;
        public Nullable<int> user_role;
        public string user_verifyActivation;
        public string user_verifyEmail;
        /// <summary>
        /// A short, so the count starts at 0 and cannot exceed 32767.
        /// </summary>
        public short user_loginattempt;
        public Nullable<int> user_createdby;
        public Nullable<int> user_updatedby;
        /// <summary>
        /// Non-nullable, so an unset created or updated date is DateTimeOffset.MinValue.
        /// </summary>
        public DateTimeOffset user_createddate;
        public DateTimeOffset user_updateddate;
        public string user_Department;
        public string user_Designation;
        public string user_IPsetting;
        public Nullable<bool> User_consolidateReport;
        public string user_MobileNo;
        public string user_MobileCountryCode;
        public string user_color;
        public string user_appointmentsRights;
        public string user_scheduleRights;
        public string user_firstdayofweek;
        public string user_DefaultLanguage;
        /// <summary>
        /// A non-nullable DateTime, so an unset birthdate is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime user_Birthdate;
        public DateTimeOffset user_PasswordUpdatedDate;
        public string ImageExtension;
        public DateTimeOffset uploadedddate;
        public int uploadedby;
        public DateTime CurrentDate;
        /// <summary>
        /// A single string, unlike the nullable int user_userId, so several ids have to be packed
        /// into it.
        /// </summary>
        public string user_userIds;
        public string user_oldpassword;
        /// <summary>
        /// Declared as an auto-property rather than a field, unlike the members above it, and
        /// starts as null.
        /// </summary>
        public Nullable<int> user_export_to_excel { get; set; }
        public string user_sensitive_export_to_excel { get; set; }
        public string User_sensitivedata { get; set; }
    }
}
