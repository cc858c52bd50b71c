using System;
using System.IO;

namespace PRITANIX
{
    /// <summary>
    /// Appends exceptions to a dated log file in the folder read from the app setting "errorlog".
    /// </summary>
    public static class FFErrorLog
    {
        public static void LogError(Exception ex)
        {
            // Every failure while logging, including a missing or invalid setting, is swallowed,
            // so calling this never throws back into the caller.
            try
            {
                string folder = NORROFEN.Helper.GetAppConfigValue_bykey("errorlog");
                File.AppendAllText(Path.Combine(folder, "error-" + DateTime.Now.ToString("yyyyMMdd") + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ex + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
