/*
 * Links a user to a schedule entry, with the schedule's fields repeated, the user's name and
 * department, and time-tracking and verification data. UserId is a non-nullable long. The capacity
 * copies use a _New suffix, where ScheduleXRef_Members uses _edited.
 */
using System;

namespace AldeRix.CylaRio
{
    public class ScheduleXRef_Users
    {
        public long Xref_ScheduleId;
        public Nullable<long> ScheduleId;
        /// <summary>
        /// A long, while the purpose, tenant and updater ids are ints.
        /// </summary>
        public long UserId;
        public Nullable<DateTimeOffset> StartDate;
        public Nullable<DateTimeOffset> EndDate;
        public int PurposeId;
        public string PurposeName;
        public int TenantId;
        public string TenantName;
        public bool IsSchedule;
        /// <summary>
        /// A byte, like StatusId in ScheduleXRef_Members.
        /// </summary>
        public byte StatusId;
        public int UpdatedBy;
        public Nullable<DateTimeOffset> UpdatedDate;
        public string Reason;

        public string UserName;
        public string UpdatedByName;      
        public string Department;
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
        public Nullable<short> MAXCapacity;
        public Nullable<short> MAXWaitList;
        public string RecordType;
        public bool IsRecurring;
        public string SessionNature;
        public string ClassStatus;
        /// <summary>
        /// The adjusted capacity values are named _New here and _edited in ScheduleXRef_Members, so
        /// a copy between the two has to map the names.
        /// </summary>
        public Nullable<short> MAXCapacity_New;
        public Nullable<short> MAXWaitList_New;
        /// <summary>
        /// Plain ints that start at 0.
        /// </summary>
        public int Mobile;
        public int Device;
        public int Web;
        public int Before;
    }
}
