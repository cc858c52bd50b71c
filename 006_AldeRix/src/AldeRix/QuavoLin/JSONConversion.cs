using System;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Turns a value read from a data reader, a data row or a JSON request into the typed field
    /// it fills. A null or DBNull value gives the type's empty value (0, false, ""), and no date.
    /// </summary>
    public static class JSONConversion
    {
        private static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value;
        }

        /// <summary>
        /// A date gives its day (dd-MMM-yyyy), which the API joins with a time of day ("hh:mm tt").
        /// </summary>
        public static string assignString(object value)
        {
            return IsEmpty(value) ? "" : value is DateTime ? ((DateTime)value).ToString("dd-MMM-yyyy") : Convert.ToString(value);
        }

        public static int assignInt(object value)
        {
            return IsEmpty(value) ? 0 : Convert.ToInt32(value);
        }

        public static long assignLong(object value)
        {
            return IsEmpty(value) ? 0 : Convert.ToInt64(value);
        }

        public static short assignShort(object value)
        {
            return IsEmpty(value) ? (short)0 : Convert.ToInt16(value);
        }

        public static byte assignByte(object value)
        {
            return IsEmpty(value) ? (byte)0 : Convert.ToByte(value);
        }

        public static bool assignBool(object value)
        {
            return IsEmpty(value) ? false : Convert.ToBoolean(value);
        }

        public static DateTime? assignDateTime(object value)
        {
            return IsEmpty(value) ? (DateTime?)null : Convert.ToDateTime(value);
        }
    }
}
