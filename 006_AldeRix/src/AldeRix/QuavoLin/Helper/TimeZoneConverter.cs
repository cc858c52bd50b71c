/*
 * Converts times between the server clock, UTC and named system time zones, and reads a tenant's
 * time zone name. Zone names go through TimeZoneInfo.FindSystemTimeZoneById, which throws for an
 * unknown id. ToDateTimeOffset treats a clock time as local to a zone, while ConvertTime-based
 * methods move one instant into another zone's offset.
 */
using AldeRix.VelneVik;
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
namespace AldeRix.QuavoLin.Helper
{
    public class TimeZoneConverter
    {
       
        public static DateTime GetLocalTime()
        {
            return DateTime.Now;
        }

        public static DateTime GetLocalTimeByUTC()
        {
            return DateTime.Now.ToUniversalTime();
        }

        public static DateTimeOffset GetCurrentTimeByTimeZone(string timezonename)
        {

            TimeZoneInfo destinationTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezonename);
            // Takes the server's current instant and gives it the named zone's offset.
            return TimeZoneInfo.ConvertTime(new DateTimeOffset(DateTime.Now), destinationTimeZone);
           

        }

        public static DateTimeOffset SwitchOffset(DateTimeOffset dto, string timezonename)
        {
            TimeZoneInfo destinationTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezonename);
            // The instant stays the same and only the offset and clock reading change.
            return TimeZoneInfo.ConvertTime(dto, destinationTimeZone);
        }

        public static DateTimeOffset ToDateTimeOffset(DateTime dt, string timezonename)
        {
            // The offset is taken for the given time in that zone, so daylight saving is honoured.
            TimeZoneInfo sourceTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezonename);
            // Unspecified kind lets the DateTimeOffset constructor accept any offset; a Local or
            // Utc kind with a different offset would throw.
            dt = DateTime.SpecifyKind(dt, DateTimeKind.Unspecified);
            TimeSpan offset = sourceTimeZone.GetUtcOffset(dt);
            return new DateTimeOffset(dt, offset);
        }
        
        /// <summary>
        /// Returns the tenant's zone name, 'India Standard Time' when the column is null, or an
        /// empty string when no tenant row matches.
        /// </summary>
        public static string GetTenantTimeZone(int tenantid)
        {
            string str = "";
            string timezoneName = "";
            str = "select ifnull(tent_Timezone,'India Standard Time') as tent_Timezone from tenant where tent_tenantId = @tenantid";
            DataTable dtTent = new DataTable();
            dtTent = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), CommandType.Text, str, new SqlParameter("@tenantid", tenantid)).Tables[0];
            if (dtTent.Rows.Count > 0)
            {
                timezoneName = Convert.ToString(dtTent.Rows[0]["tent_Timezone"]);
            }

            return timezoneName;

        }

        public static DateTimeOffset ConvertTimeByTimeZone(string timezonename,DateTime ObjPriDate)
        {
            // An empty zone name returns ObjPriDate, read by its Kind; a null name
            // throws here.
            if (timezonename.Trim() == "")
            {
                return new DateTimeOffset(ObjPriDate);
            }
            TimeZoneInfo destinationTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezonename);
            return TimeZoneInfo.ConvertTime(new DateTimeOffset(ObjPriDate), destinationTimeZone);
        }
    }
}
