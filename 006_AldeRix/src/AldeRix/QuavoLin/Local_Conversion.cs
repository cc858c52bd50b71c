using System;

namespace AldeRix.QuavoLin
{
    public partial class Local_Conversion
    {
        /// <summary>
        /// Formats a parseable date string as dd-MMM-yyyy, so "2020-03-05" becomes "05-Mar-2020".
        /// Null or empty gives an empty string, and an unparseable value throws FormatException.
        /// </summary>
        public static string DateOut(string str)
        {
            return string.IsNullOrEmpty(str) ? string.Empty : DateTime.Parse(str).ToString("dd-MMM-yyyy");
        }
    }
}
