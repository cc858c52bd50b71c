using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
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

        /// <summary>A procedure's parameters as the page builds them: name, value, name, value ...</summary>
        public static MySqlParameter[] P(params object[] nameValue)
        {
            var p = new MySqlParameter[nameValue.Length / 2];
            for (int i = 0; i < p.Length; i++) p[i] = new MySqlParameter((string)nameValue[2 * i], nameValue[2 * i + 1]);
            return p;
        }

        /// <summary>The web host's part: its bin folder, where the SMS plug-ins (GripSMS.dll) are, is the domain's private path.</summary>
        public static void PlugInsInBin()
        {
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
        }

        /// <summary>One column of a table's rows, as text.</summary>
        public static string[] Col(DataTable dt, string col) { return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[col])).ToArray(); }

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

        /// <summary>A one-off class of the club's "Yoga" (45 minutes from start) hosted by its admin, as the schedule page saves it.</summary>
        public static long CreateClass(int tenant, int admin, int purpose, DateTime start, short capacity)
        {
            ScheduleBLL b = new ScheduleBLL();
            b.TenantId = tenant; b.TenantName = "Alpha Club"; b.CompanyId = tenant; b.LoggedInUser = admin; b.LoggedInUserName = "ann";
            b.isapirequest = true; b.UserLanguage = "en-US"; b.TrackMode = "web";
            b.ScheduleId = -1; b.HostUserId = admin; b.PurposeId = purpose; b.PurposeName = "Yoga";
            b.StartDate = start; b.EndDate = start.AddMinutes(45); b.IsSchedule = true; b.IsAllDay = false; b.IsMember = true;
            b.CreatedBy = admin; b.CreatedDate = DateTime.Now; b.RecordType = "Class"; b.MAXCapacity = capacity; b.MAXWaitList = 0; b.ClassStatus = "";
            b.vGuid = Guid.NewGuid().ToString(); b.CommisionCalculationMode = "fixed";
            using (b.tran = DataProvider.GetTransaction())
            {
                long xref = b.Schedule_Insert();
                b.ScheduleUsers = new[] { new ScheduleXRef_Users { Xref_ScheduleId = xref, ScheduleId = b.ScheduleId, UserId = admin, StatusId = 1,
                    PurposeId = purpose, PurposeName = "Yoga", TenantId = tenant, TenantName = "Alpha Club", StartDate = b.StartDate, EndDate = b.EndDate,
                    UpdatedBy = admin, UpdatedDate = DateTime.Now, vGuid = b.vGuid, MAXCapacity = capacity, MAXWaitList = 0, RecordType = "Class", ClassStatus = "" } };
                b.ScheduleXRef_Users_Insert();
                b.tran.Commit();
                return xref;
            }
        }
    }
}
