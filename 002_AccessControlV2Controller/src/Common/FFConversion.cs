using System;

namespace AccessControl_V2_Controller.Common
{
    /// <summary>Reads a database value into a field; DBNull and null give the type's default.</summary>
    public static class FFConversion
    {
        private static bool IsNull(object value)
        {
            // DBNull.Value is a single shared instance, so comparing references finds it.
            return value == null || value == DBNull.Value;
        }

        public static bool AssignBool(object value) { return IsNull(value) ? false : Convert.ToBoolean(value); }
        public static byte AssignByte(object value) { return IsNull(value) ? (byte)0 : Convert.ToByte(value); }
        /// <summary>
        /// An empty string also gives null, because Convert.ToDateTime throws FormatException on
        /// it. Any other text it cannot parse still throws.
        /// </summary>
        public static DateTime? AssignDateTime(object value) { return IsNull(value) || Convert.ToString(value) == "" ? (DateTime?)null : Convert.ToDateTime(value); }
        public static double AssignDouble(object value) { return IsNull(value) ? 0 : Convert.ToDouble(value); }
        public static int AssignInt(object value) { return IsNull(value) ? 0 : Convert.ToInt32(value); }
        public static long AssignLong(object value) { return IsNull(value) ? 0 : Convert.ToInt64(value); }
        public static short AssignShort(object value) { return IsNull(value) ? (short)0 : Convert.ToInt16(value); }
        public static string AssignString(object value) { return IsNull(value) ? string.Empty : Convert.ToString(value); }
    }
}
