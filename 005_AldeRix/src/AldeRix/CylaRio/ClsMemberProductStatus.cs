/*
 * Product status codes from 0 to 8 as const ints. As consts, their values are compiled into each
 * caller that uses them.
 */
namespace AldeRix.CylaRio
{
   public class ClsMemberProductStatus
    {
        public const int IN_ACTIVE = 0;
        public const int ACTIVE = 1;
        public const int TRANSFERED = 2;
        public const int FREEZED = 3;
        public const int UPGRADED = 4;
        public const int EXPIRED = 5;
        public const int SUSPENDED = 6;
        public const int CANCELLED = 7;
        public const int ERRONEOUS = 8;
    }
}
