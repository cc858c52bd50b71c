namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Status codes stored with appointments and member products.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Status of a member in an appointment or class (same codes as ScheduleStatus).
        /// </summary>
        public static class AppointmentStatus
        {
            public const byte Booked = (byte)ScheduleStatus.NO_ACTION;
            public const byte Attended = (byte)ScheduleStatus.ATTENDED;
            public const byte Cancelled = (byte)ScheduleStatus.CANCELLED;
            public const byte NoShow = (byte)ScheduleStatus.NO_SHOW;
            public const byte Confirmed = (byte)ScheduleStatus.CONFIRMED;
            public const byte Waitlist = (byte)ScheduleStatus.WAITLIST;
            public const byte Hold = (byte)ScheduleStatus.HOLD;
        }

        /// <summary>
        /// Status of the member's product that a session is taken from (same codes as MemberProductStatus).
        /// </summary>
        public static class ClientProduct
        {
            public const byte Active = (byte)MemberProductStatus.Active;
            public const byte FrezeeStart = (byte)MemberProductStatus.InFreeze;
            public const byte FrezeeEnd = (byte)MemberProductStatus.AdvanceFreeze;
            public const byte CanceledEnd = (byte)MemberProductStatus.EndOfSession;
            public const byte Renewed = (byte)MemberProductStatus.UPGRADED;
        }
    }
}
