using System.Configuration;
using System.Security;

namespace AuthCrend
{
    /// <summary>
    /// The service account the WCF client presents as its Windows credential, read from the
    /// appSettings keys ServiceAccountUser and ServiceAccountPassword of the host's App.config.
    /// </summary>
    public static class Credintialsinfo
    {
        public static string ToNUSecure()
        {
            return ConfigurationManager.AppSettings["ServiceAccountUser"] ?? string.Empty;
        }

        public static SecureString ToPSecure()
        {
            SecureString secure = new SecureString();
            foreach (char c in ConfigurationManager.AppSettings["ServiceAccountPassword"] ?? string.Empty)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }
    }
}
