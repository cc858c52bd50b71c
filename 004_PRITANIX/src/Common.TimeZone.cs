using System;

namespace PRITANIX
{
    /// <summary>
    /// The tenant's time zone as QuavoLin asks it of PRITANIX.Common; the work is TimeZoneConverter's.
    /// </summary>
    public partial class Common
    {
        public static string GetTenantTimeZone(int tenantid)
        {
            return NORROFEN.TimeZoneConverter.GetTenantTimeZone(tenantid);
        }

        public static DateTimeOffset GetCurrentTimeByTimeZone(string timezonename)
        {
            return NORROFEN.TimeZoneConverter.GetCurrentTimeByTimeZone(timezonename);
        }
    }
}
