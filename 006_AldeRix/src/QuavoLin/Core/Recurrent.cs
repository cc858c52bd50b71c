/*
 * Expands a start date, an end date and a time of day into a list of occurrence times spaced a
 * fixed number of days apart.
 */
using System;
using System.Collections.Generic;

namespace QuavoLin.Core
{
    class Recurrent
    {
        public string Type { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TimeSpan Time { get; set; }
        public int Recreateafter { get; set; }
        public List<DateTime> Daily()
        {
            List<DateTime> Recurrentdate=new  List<DateTime>();
            double days=0;
            int maxdays=0;
            // This is the number of whole days between the dates, and an EndDate before StartDate
            // gives an empty list. For example, 10 days with Recreateafter 3 gives offsets 0, 3, 6
            // and 9.
            maxdays = (EndDate - StartDate).Days;
            while(days<=maxdays) 
            {
                // Only the hours, minutes and seconds of Time are added, so any day part of it is
                // ignored.
                Recurrentdate.Add(StartDate.AddDays(days).AddHours(Time.Hours).AddMinutes(Time.Minutes).AddSeconds(Time.Seconds));
                // A step of zero or less could never advance, so only the start occurrence is
                // returned.
                if (Recreateafter <= 0)
                    break;
                days = days + Recreateafter;
            }
            return Recurrentdate;
        }
    }
}
