using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;

namespace AccessControl_V2_Controller.Common
{
    /// <summary>
    /// Shared helpers over the kiosk's local database (AccessControl_V2.mdb under DB\ of the
    /// DatabaseDirectory setting, or of the start-up folder when the setting is empty).
    /// </summary>
    public static class Common
    {
        public enum VerificatinoMode
        {
            OnetoOne,
            OnetoGroup,
            OnetoN,
            Both,
            VERIFICATION,
            IDENTIFICATION,
            VERIFY,
            IDENTIFY,
            ONETOONE,
            OneToOne,
            OneToMany
        }

        /// <summary>AuthGroupId picked at the login menu.</summary>
        public static int AuthGroupId;

        private static DateTime estimateStart;

        public static OleDbConnection getOleDbConnection()
        {
            string dbPath = ConfigurationManager.AppSettings["DatabaseDirectory"];
            if (string.IsNullOrEmpty(dbPath))
                dbPath = System.Windows.Forms.Application.StartupPath;
            return new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbPath + "\\DB\\AccessControl_V2.mdb;Jet OLEDB:Database Password=YOUR_DB_PASSWORD");
        }

        /// <summary>The rows the query gives, or null when it fails (callers test for null).</summary>
        public static DataTable oleDbExecuteDataSet(string sql, OleDbParameter[] parameters = null)
        {
            DataTable dt = new DataTable();
            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    using (OleDbCommand cmd = new OleDbCommand(sql, conn))
                    {
                        if (parameters != null) cmd.Parameters.AddRange(parameters);
                        using (OleDbDataAdapter da = new OleDbDataAdapter(cmd))
                        {
                            da.Fill(dt);
                        }
                        cmd.Parameters.Clear();
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return dt;
        }

        /// <summary>An open reader that closes its connection when it is closed, or null when the query fails.</summary>
        public static OleDbDataReader oleDbExecuteReader(string sql, OleDbParameter[] parameters)
        {
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                if (parameters != null) cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                conn.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Remaining time for a task of total items of which done are finished, at the rate seen
        /// since the first call of the task (done = 0).
        /// </summary>
        public static string TaskEstimateTime(int total, int done)
        {
            if (done <= 0 || estimateStart == DateTime.MinValue)
            {
                estimateStart = DateTime.Now;
                return "Estimating time remaining..";
            }
            double perItem = (DateTime.Now - estimateStart).TotalSeconds / done;
            TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, total - done) * perItem);
            return "Estimated time remaining : " + left.ToString(@"hh\:mm\:ss");
        }

        /// <summary>True when the registration id is already enrolled (a template is stored) as a member or a user.</summary>
        public static bool getMemberRegisrationStatus(string RegistrationId)
        {
            OleDbParameter[] para = { new OleDbParameter("@MemberEnrollmentKey", RegistrationId), new OleDbParameter("@EmployeeEnrollmentKey", RegistrationId) };
            DataTable dt = oleDbExecuteDataSet("SELECT MemberId FROM Ac_MemberEnrollment WHERE MemberEnrollmentKey = ? AND Template IS NOT NULL UNION ALL SELECT UserId FROM Ac_Users WHERE EmployeeEnrollmentKey = ? AND Template IS NOT NULL", para);
            return dt.Rows.Count > 0;
        }
    }
}
