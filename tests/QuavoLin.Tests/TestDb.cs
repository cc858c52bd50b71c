using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.SessionState;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;

namespace QuavoLin.Tests
{
    /// <summary>
    /// Runs a test's own SQL on the tests' database: the named values (name, value, name, value ...)
    /// and the positional ones as @p0, @p1 ...
    /// </summary>
    static class TestDb
    {
        public static object Scalar(string sql, IList<object> values, params object[] named)
        {
            using (MySqlConnection c = DataProvider.GetConnection())
            {
                c.Open();
                MySqlCommand cmd = new MySqlCommand(sql, c);
                for (int i = 0; i < named.Length; i += 2) cmd.Parameters.AddWithValue((string)named[i], named[i + 1]);
                for (int i = 0; values != null && i < values.Count; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// The web front end's request for the page, with an empty session for the test to fill. Under
        /// Mono the web configuration needs the application's path to fall back to this host's App.config.
        /// </summary>
        public static void WebRequest(string url)
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new HttpRequest("", url, ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        }
    }
}
