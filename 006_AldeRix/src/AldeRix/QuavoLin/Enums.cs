/*
 * Shared enumerations for result codes, class events, member product and schedule states, and
 * approval settings.
 */
namespace AldeRix.QuavoLin
{
    public enum ErrorCodes
    {
        Failure,
        Success,
        Invalid_Username_or_password,
        InActive_User,
        Blocked_by_IP
    }

    public enum EventIdentifier
    {
        WaitListToConfirmed,
        ClassCancelled,
        TrainerChanged,
        ClassTimeChanged,
        FriendJoinClass,
        FriendLeaveClass
    }

    public enum EventNotifyTo
    {
        Member,
        User,
        MemberAndUser
    }

    public enum MemberProductStatus
    {
        IN_ACTIVE,
        ACTIVE,
        TRANSFERED,
        FREEZED,
        UPGRADED,
        EXPIRED,
        SUSPENDED,
        CANCELLED,
        ERRONEOUS,
        AdvanceFreeze,
        EndOfSession,
        /// <summary>
        /// Active and InFreeze are aliases: Active equals ACTIVE (1) and InFreeze equals FREEZED
        /// (3), counting from IN_ACTIVE = 0.
        /// </summary>
        Active = ACTIVE,
        InFreeze = FREEZED
    }

    public enum ScheduleStatus
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named status.
        /// </summary>
        NO_ACTION = 1,
        ATTENDED = 2,
        CANCELLED = 3,
        NO_SHOW = 4,
        CONFIRMED = 5,
        WAITLIST = 6,
        HOLD = 7
    }

    public enum EnumAppointmentStatus
    {
        /// <summary>
        /// Values copy ScheduleStatus, so ATTENDED is 2 and Cancelled is 3.
        /// </summary>
        ATTENDED = ScheduleStatus.ATTENDED,
        Cancelled = ScheduleStatus.CANCELLED
    }

    public enum eApprovalType
    {
        order,
        all,
        any
    }

    public enum eAttributeName
    {
        discount,
        backdated,
        campaign
    }
}
