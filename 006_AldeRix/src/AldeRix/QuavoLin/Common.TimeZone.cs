using System;
using AldeRix.QuavoLin.Helper;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// The tenant's time zone as the other pieces ask it of Common; the work is TimeZoneConverter's.
    /// </summary>
    public partial class Common
    {
        public static string GetTenantTimeZone(int tenantid)
        {
            return TimeZoneConverter.GetTenantTimeZone(tenantid);
        }

        public static DateTimeOffset GetCurrentTimeByTimeZone(string timezonename)
        {
            return TimeZoneConverter.GetCurrentTimeByTimeZone(timezonename);
        }
    }
}
