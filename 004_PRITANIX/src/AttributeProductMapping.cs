namespace PRITANIX
{
    public class AttributeProductMapping
    {
        /// <summary>
        /// Status codes of a member's product (mepi_status), as the membership tables hold them.
        /// </summary>
        public enum enmMemberShipStatus
        {
            notconfirmed = 0,
            active = 1,
            transfered = 2,
            freeze = 3,
            upgraded = 4,
            expired = 5,
            suspended = 6,
            cancelled = 7
        }
    }
}
