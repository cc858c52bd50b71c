using AldeRix.QuavoLin;

namespace AldeRix.AldeRixBLL
{
    /// <summary>
    /// Shared business-logic helpers.
    /// </summary>
    public partial class BAL
    {
        /// <summary>
        /// Shows messages in the user's language (the UI culture of this thread) and returns that language.
        /// </summary>
        public static string getUserLanguage(string UserLanguage)
        {
            Common.getUserLanguage(UserLanguage);
            return UserLanguage;
        }
    }
}
