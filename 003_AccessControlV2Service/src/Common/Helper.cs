using System;
using System.Text;

namespace AccessControl_V2_Service.Common
{
    /// <summary>
    /// Conversions used when kiosk data is staged for the merge procedures.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Formats a date value as "yyyy-MM-dd HH:mm:ss"; null when there is no date. Same rule as the
        /// back office (AldeRix.QuavoLin.Common.ToDateTime).
        /// </summary>
        public static string ToDateTime(object _datetime)
        {
            return AldeRix.QuavoLin.Common.ToDateTime(_datetime);
        }

        /// <summary>
        /// Writes a template as hexadecimal text, two digits per byte; the merge procedures turn it back
        /// into bytes with UNHEX.
        /// </summary>
        public static string ByteArrayToHexaDecimal(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                hex.AppendFormat("{0:X2}", b);
            }
            return hex.ToString();
        }

        /// <summary>
        /// Formats an optional date as Helper.ToDateTime does.
        /// </summary>
        public static string ToDateTime(this DateTime? _datetime)
        {
            return ToDateTime((object)_datetime);
        }
    }
}
