using AldeRix.QuavoLin;

namespace AldeRix.MasterBusinessLogic.Helper
{
    /// <summary>
    /// Helpers of the master pages' business logic.
    /// </summary>
    public partial class MasterBAL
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
