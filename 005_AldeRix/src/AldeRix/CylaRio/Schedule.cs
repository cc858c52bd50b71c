/*
 * Defines a schedule entry as public fields, plus a Purposes type for entries in its purposes
 * array. A Schedule can nest child Schedule entries and hold arrays of linked ScheduleXRef_Users
 * and ScheduleXRef_Members. Several dates come both as a nullable DateTimeOffset and as a separate
 * string, and the class does not keep the two in step. There is no constructor, so each array is
 * null until assigned.
 */
using System;

namespace AldeRix.CylaRio
{
    public class Schedule
    {
        #region Properties

        /// <summary>
        /// XREF_ScheduleId is a non-nullable long and starts at 0, while ScheduleId is nullable and
        /// starts null.
        /// </summary>
        public long XREF_ScheduleId;
        public Nullable<long> ScheduleId;
        public Nullable<int> HostUserId;
        public Nullable<int> PurposeId;
        public string PurposeName;
        /// <summary>
        /// StartDate and EndDate sit beside StartDateString and EndDateString; setting one does not
        /// change the other.
        /// </summary>
        public Nullable<DateTimeOffset> StartDate;
        public Nullable<DateTimeOffset> EndDate;
        public string StartDateString;
        public string EndDateString;
        public Nullable<bool> IsSchedule;
        public Nullable<DateTimeOffset> CreatedDate;
        public Nullable<DateTimeOffset> UpdatedDate;
        public string CreatedDateString;
        public string UpdatedDateString;
        public Nullable<int> CreatedBy;
        public Nullable<int> UpdatedBy;
        public Nullable<bool> IsAllDay;
        public string Comments;
        public Nullable<int> CompanyId;
        public Nullable<bool> IsMember;
        public Nullable<int> TenantId;
        public Nullable<int> BillAtId;
        public string TenantName;
        public Nullable<long> ParentId;
        public string guid;
        public string Title;
        public string CancellationReason;
        public Nullable<int> RoomId;
        public string RoomName;
        /// <summary>
        /// The overlap settings are strings, while IsOverlapping is a plain bool that starts false.
        /// </summary>
        public string AllowTrainerOverlapping;
        public string AllowRoomOverlapping;
        public string CreatedByName;
        public string UpdatedByName;
        public string Color;
        public bool IsOverlapping;
        public string PurposeDescription;
        public Nullable<bool> PurposeStatus;
        public string TrackMode;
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
        /// Nullable shorts, so capacity can be unset, and set values run from -32768 to 32767.
        /// </summary>
        public Nullable<short> MAXCapacity;
        public Nullable<short> MAXWaitList;
        public string RecordType;
        public bool IsRecurring;
        public string SessionNature;
        public string ClassStatus;
        public string MemberStatus;
        public string UserStatus;
        public string RepeatSummary;
        /// <summary>
        /// Edited copies kept beside MAXCapacity and MAXWaitList; neither pair updates the other.
        /// </summary>
        public Nullable<short> MAXCapacity_edited;
        public Nullable<short> MAXWaitList_edited;
        public string Repeat_Summary;
        /// <summary>
        /// Each array is null until assigned, so code reading them must check for null before
        /// looping.
        /// </summary>
        public Schedule[] Schedules;
        public ScheduleXRef_Users[] ScheduleUsers;
        public ScheduleXRef_Members[] ScheduleMembers;
        public string CommisionCalculationMode;
        public string CommisionCalcMode;
        /// <summary>
        /// CancelOnOrBefore is text, while CancelOnOrBefore_Value is a long that starts at 0.
        /// </summary>
        public string CancelOnOrBefore;
        public bool IsClassRoomCompulsory;
        /// <summary>
        /// The booking counts and the Mobile, Device, Web and Before values are plain ints that
        /// start at 0 when not set.
        /// </summary>
        public int BookingWithDevice;
        public int BookingWithWeb;
        public int BookingWithMobile;
        public int BookingMinuteBefore;
        public int Mobile;
        public int Device;
        public int Web;
        public int Before;
        public long CancelOnOrBefore_Value;
        public bool cancelledinrestrictperiod;
        public int StartRowIndex;
        /// <summary>
        /// Holds Purposes entries and is null until assigned.
        /// </summary>
        public Purposes[] purposes;

        #endregion

    }
    /// <summary>
    /// Plain public fields: an int id that starts at 0 and strings that start null.
    /// </summary>
    public class Purposes
    {
        public int Id;
        public string name;
        public string description;
        public string status;
        public string iconpath;
        public string darkcolor;
        public string lightcolor;
    }
}
