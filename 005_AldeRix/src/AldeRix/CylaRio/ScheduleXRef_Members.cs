/*
 * Links a member to a schedule entry, with the schedule's own fields repeated, usage and no-show
 * counters, attendance tracking data and member and user contact details. Each contact and detail
 * string from Userdept to Member_Validate starts as an empty string, not null, so code can read
 * them without a null check. The other reference fields start null and the value fields start at
 * their defaults.
 */
using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// Members
    /// </summary>
    public class ScheduleXRef_Members
    {
        /// <summary>
        /// Three ids: the link's own long, a non-nullable long for the schedule link, and a
        /// nullable ScheduleId that can be unset.
        /// </summary>
        public long ScheduleXref_MemberId;
        public long Xref_ScheduleId;
        public Nullable<long> ScheduleId;
        public int MemberId;
        public Nullable<DateTimeOffset> StartDate;
        public Nullable<DateTimeOffset> EndDate;
        public int PurposeId;
        public string PurposeName;
        public int TenantId;
        public string TenantName;
        /// <summary>
        /// A byte, so a status value has to fit in 0 to 255.
        /// </summary>
        public byte StatusId;
        public int UpdatedBy;
        public Nullable<DateTimeOffset> UpdatedDate;
        public string Reason;
        public int MemberProductInfoId;
        public bool ExtMember;
        /// <summary>
        /// The counters are shorts, so each is limited to 32767.
        /// </summary>
        public short UnChargeablenoShow;
        public bool Used;
        public short TotalUsed;
        public short TotalBooked;
        public short TotalNoShow;
        public bool IsLatest;
        public bool Commission;
        public short TotalExtMember;

        public string MemberName;        
        public string UpdatedByName;
        public string ClientRep;
        /// <summary>
        /// The only nullable int among the member fields; null here means no client rep was set.
        /// </summary>
        public int? ClientRepId;
        public string TrackMode;
        public string AttendanceType;
        public string MachineId;
        public Nullable<DateTimeOffset> MachineTime;
        public Nullable<DateTimeOffset> ServerTime;
        public string TimeType;
        public Nullable<int> MachineTimeVerifiedBy;
        public Nullable<DateTime> VerifiedTime;
        public string VerifiedComments;
        public string ClassSubtype;
        public Nullable<int> ClassSubId;
        public string Description;
        public string vGuid;
        /// <summary>
        /// Capacity values use the same nullable short type as in Schedule, with their own _edited
        /// copies.
        /// </summary>
        public Nullable<short> MAXCapacity;
        public Nullable<short> MAXWaitList;
        public string RecordType;
        public bool IsRecurring;
        public string SessionNature;
        public string ClassStatus;
        public Nullable<short> MAXCapacity_edited;
        public Nullable<short> MAXWaitList_edited;
        /// <summary>
        /// These strings start as empty strings, not null, so string calls on a new instance do not
        /// throw.
        /// </summary>
        public string Userdept = "";
        public string UserEmailid = "";
        public string UserMobileno = "";
        public string UserBirthdate = "";
        public string UserImagepath = "";
        public string MemberClienttype = "";
        public string MemberBirthdate = "";
        public string MemberShowbirthdayicon = "";
        public string MemberRegid = "";
        public string MemberOfficetelno = "";
        public string MemberHomeno = "";
        public string MemberMobileno = "";
        public string MemberSecondmobileno = "";
        public string MemberEmailaddress = "";
        public string MemberGender = "";
        public string MemberImagepath = "";
        public string MemberAge = "";
        public string MemberEnrollmentkey = "";
        public string MemberEnrollmentkey_new = "";
        public string MemberCenterid = "";
        public string MemberCenterlocation = "";
        public string MemberCentername = "";
        public string Member_Validate = "";
        /// <summary>
        /// Plain ints that start at 0, named like the matching fields in Schedule.
        /// </summary>
        public int Device;
        public int Mobile;
        public int Web;
        public int Before;
    }
}
