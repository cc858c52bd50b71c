using System.Threading;

namespace AldeRix.QuavoLin
{
    public partial class Common
    {
        /// <summary>
        /// The language messages are shown in: the UI culture set by getUserLanguage (for example "ar-SA").
        /// </summary>
        public static string setUserLanguage()
        {
            return Thread.CurrentThread.CurrentUICulture.Name;
        }
    }
}
