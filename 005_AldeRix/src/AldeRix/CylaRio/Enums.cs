/*
 * Integer enums for contract statuses and types, daily and measurement goal kinds, and profile
 * record status and type. Each enum has its own numbering, so Distance is 3 in both goal enums
 * without any link between them.
 */
namespace AldeRix.CylaRio
{
    public enum ContractStatuses : int
    {
        /// <summary>
        /// Only Active has an explicit value; the others count up from it, so Canceled=2,
        /// Expired=3, WriteOff=4, Frozen=5, Inactive=6, Transfer=7, Deleted=8.
        /// </summary>
        Active = 1,
        Canceled,
        Expired,
        WriteOff,
        Frozen,
        Inactive,
        Transfer,
        Deleted
    }

    public enum ContractTypes : int
    {
        Invalid = 0,
        Dues = 1,
        Tanning = 2,
        PersonalTraining = 3,
        GroupExercise = 4,
        TrialMembership = 5,
        TrialTanning = 6,
        ComplimentaryMembership = 7,
        ComplimentaryTanning = 8,
        Concessions = 9,
        PPVMembership = 10,
        PPVTanning = 11,
        Coaching = 12,
        Massage = 13,
        SmallGroupTraining = 14,
        TrialCoaching = 15,
        AHDues = 16
    }

    public enum DailyGoalTypes : int
    {
        Name = 1,
        Steps = 2,
        Distance = 3,
        CaloriesBurned = 4,
        CaloriesEaten = 5,
        GymVisits = 6,
        ActiveMinutes = 7,
    }

    public enum MeasurementGoalTypes : int
    {
        Weight = 1,
        Reps = 2,
        Distance = 3,
        Duration = 4,
        Measurement = 5,
    }

    public enum ProfileRecordStatus : int
    {
        /// <summary>
        /// Enquiry and Trial are negative, and no member has the value 4, so casting 4 to this enum
        /// yields an unnamed value that Enum.IsDefined reports as false.
        /// </summary>
        Enquiry = -1,
        Trial = -2,
        InActive = 0,
        Active = 1,
        Transfered = 2,
        Freezed = 3,
        Expired = 5,
        Suspended = 6,
        Cancelled = 7,
        Erroneous = 8,
        Terminated = 9
    }

    public enum ProfileRecordType : int
    {
        /// <summary>
        /// Values count up from 1: Trial=2, Member=3, ExMember=4.
        /// </summary>
        Enquiry = 1,
        Trial,
        Member,
        ExMember
    }
}
