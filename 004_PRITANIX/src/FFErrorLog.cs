using Elmah;
using System;

namespace PRITANIX
{
    /// <summary>
    /// Writes exceptions to ELMAH XML error files in the folder read from the app setting
    /// "errorlog".
    /// </summary>
    public static class FFErrorLog
    {
        //Error log
        public static void LogError(Exception ex)
        {
            // Every failure while logging, including a missing or invalid setting, is swallowed,
            // so calling this never throws back into the caller.
            try
            {
                XmlFileErrorLog xml = new XmlFileErrorLog(global::NORROFEN.Helper.GetAppConfigValue_bykey("errorlog"));

                xml.ApplicationName = "AppName";
                xml.Log(new Error(ex));
            }
            catch
            {
            }
        }
    }

}
