/*
 * Holds report scheduling and request data as public fields: repeat rules, schedule time and end
 * date, a stored procedure name with XML parameters, requester details and display settings.
 * Nullable types mark optional numbers and times. Followup creates one of these in its
 * constructor.
 */
using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    ///     Summary description for ReportQueue
    /// </summary>
    public class ReportQueue
    {
        public string Repeats;
        public Nullable<int> RepeatsEvery;
        public string RepeatWeekDay;
        /// <summary>
        /// A nullable TimeSpan, so a time of day can be set apart from ScheduleEndDate or left
        /// null.
        /// </summary>
        public Nullable<TimeSpan> ScheduleTime;
        public Nullable<System.DateTime> ScheduleEndDate;
        public string AccesstemplateID;
        public string UserID;
        public string ScheduleSpName;
        /// <summary>
        /// The parameters are kept as one string, so any XML inside is neither checked nor parsed
        /// here.
        /// </summary>
        public string ScheduleParameters_XML;
        public Nullable<DateTime> RequestDate;
        public Nullable<int> RequestedBy;
        public string CenterID;
        public string UniqueParameterID;
        public Nullable<int> RequestType;
        /// <summary>
        /// A single string, even though the name is plural; a list of several ids has to be packed
        /// into it.
        /// </summary>
        public string TenantIDs;
        public Nullable<int> DsTableIndex;
        public string DisplayColumns;
        public string ReportName;
    }
}
