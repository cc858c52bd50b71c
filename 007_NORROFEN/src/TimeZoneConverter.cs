/*
 * Converts times between the server clock, UTC and named Windows time zones, and reads tenant or
 * company zone names from the database. Zone names come from GetTenantTimeZone or
 * GetCompanyTimeZone and are passed to the conversion methods. An unknown name makes
 * FindSystemTimeZoneById throw.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
    public class TimeZoneConverter
    {
        /// <summary>
        /// Server clock time, not a tenant's time.
        /// </summary>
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
            // DateTime.Now gets the server's offset first. ConvertTime then keeps the same instant
            // and changes the offset; at 10:00 UTC, India Standard Time gives 15:30 +05:30.
            return TimeZoneInfo.ConvertTime(new DateTimeOffset(DateTime.Now), destinationTimeZone);
        }


        public static DateTimeOffset SwitchOffset(DateTimeOffset dto, string timezonename)
        {
            TimeZoneInfo destinationTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezonename);
            return TimeZoneInfo.ConvertTime(dto, destinationTimeZone);
        }

        /// <summary>
        /// Uses the zone's offset at the given time, so daylight saving is honoured. For a zone
        /// with base offset +01:00, a summer time is stamped with the daylight value.
        /// </summary>
        public static DateTimeOffset ToDateTimeOffset(DateTime dt, string timezonename)
        {
            TimeZoneInfo currentTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezonename);

            // Reset to Unspecified because DateTimeOffset rejects a Local or Utc kind whose offset
            // differs from the zone's.
            dt = DateTime.SpecifyKind(dt, DateTimeKind.Unspecified);
            TimeSpan offset = currentTimeZone.GetUtcOffset(dt);
            return new DateTimeOffset(dt, offset);
        }

        public static string GetTenantTimeZone(int tenantid)
        {
            string _query = "";

            string tenanttimezone = "";
            // A null column falls back to India Standard Time. A missing tenant row returns an
            // empty string.
            _query = "select ifnull(tent_Timezone,'India Standard Time') as tent_Timezone from tenant where tent_tenantId =" + tenantid;
            System.Data.DataTable _dtTenantTimezone = new System.Data.DataTable();
            _dtTenantTimezone = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), System.Data.CommandType.Text, _query).Tables[0];
            if (_dtTenantTimezone.Rows.Count > 0)
            {
                tenanttimezone = Convert.ToString( _dtTenantTimezone.Rows[0]["tent_Timezone"]);
            }

            return tenanttimezone;
        }

        public static string GetCompanyTimeZone(int companyid)
        {
            string companytimezone = "";
            System.Data.DataTable _dtCompany = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Company_GetSingle", new MySqlParameter("@comp_companyID", companyid)).Tables[0];
            if (_dtCompany.Rows.Count > 0)
            {
                // A DBNull value converts to an empty string, which ConvertTimeByTimeZone treats
                // as no conversion.
                companytimezone = Convert.ToString(_dtCompany.Rows[0]["comp_Timezone"]);
            }
            return companytimezone;
        }

        /// <summary>
        /// Reads a date/time text as the given zone's local time and returns it in UTC as
        /// "yyyy-MM-dd HH:mm:ss"; an empty text stays empty.
        /// </summary>
        public static string ConvertToUtcDateTime(string localdatetime, string timezonename)
        {
            if (string.IsNullOrEmpty(localdatetime))
            {
                return "";
            }
            // Convert.ToDateTime parses with the current culture. Unspecified kind lets
            // ConvertTimeToUtc read the value as the named zone's time, so 10:00 in India Standard
            // Time becomes 04:30.
            DateTime dt = DateTime.SpecifyKind(Convert.ToDateTime(localdatetime), DateTimeKind.Unspecified);
            return TimeZoneInfo.ConvertTimeToUtc(dt, TimeZoneInfo.FindSystemTimeZoneById(timezonename)).ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static DateTimeOffset ConvertTimeByTimeZone(string timezonename, DateTime ObjPriDate)
        {
            // An empty or blank name returns ObjPriDate, read by its Kind. A null name throws
            // on Trim.
            if (timezonename.Trim() == "")
            {
                return new DateTimeOffset(ObjPriDate);
            }
            else
            {
                TimeZoneInfo destinationTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timezonename);
                // A value of kind Utc starts at offset zero, and any other kind starts at the
                // server's offset, before conversion.
                return TimeZoneInfo.ConvertTime(new DateTimeOffset(ObjPriDate), destinationTimeZone);
            }
        }

    }
}
