using System;
using System.Configuration;
using System.Data;
using System.ServiceModel;
using AccessControl_V2_Controller.AccessControlService;
using MySql.Data.MySqlClient;
using Xunit;

namespace AccessControlServiceTests
{
    /// <summary>
    /// Opens the service as its host program does and registers a tenant with an active kiosk under
    /// ids unique to this run; kiosks call it through 002's proxy client over net.tcp. Its mails go to the
    /// SMTP stand-in (stubs/Smtp).
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public readonly ServiceHost Host;
        /// <summary>
        /// Ticks modulo 100000 puts the tenant between 700000 and 799999, e.g. ticks ending 12345
        /// give 712345. Tests derive more tenants (+1, +2) and user ids (TenantId * 10 + n) from
        /// it, so this is kept well below int range.
        /// </summary>
        public readonly int TenantId = 700000 + (int)(DateTime.Now.Ticks % 100000);
        public readonly string MachineKey = Guid.NewGuid().ToString("N");
        public readonly int MachineId;
        public readonly SmtpStandIn.SmtpRecorder Smtp = new SmtpStandIn.SmtpRecorder(Convert.ToInt32(ConfigurationManager.AppSettings["SmtpPort"]), System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ac-service-mails"));

        public ServiceFixture()
        {
            Host = AccessControl_V2_Service.Host.Program.Open();
            // LAST_INSERT_ID is per connection, and Scalar opens a new connection on every call,
            // so the insert and the select must stay in one command.
            MachineId = Convert.ToInt32(Scalar("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, MachineKey, TenantName, AuthGroupId, Status) VALUES (@p0, @p1, 'Club', 1, 1); SELECT LAST_INSERT_ID();", TenantId, MachineKey));
        }

        /// <summary>
        /// A duplex client needs an InstanceContext even when the test ignores pushes, so a fresh
        /// Recorder is used when none is passed.
        /// </summary>
        public Ac_AccessControlServiceClient Client(object callback = null)
        {
            // The message size limit is raised so that batches of hundreds of members with
            // templates are not rejected by the default limit.
            return new Ac_AccessControlServiceClient(new InstanceContext(callback ?? new Recorder()), new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue },
                new EndpointAddress(ConfigurationManager.AppSettings["ServiceAddress"]));
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionInfo"]))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                // Values bind by position as @p0, @p1 and so on, so the SQL must use exactly those
                // names.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        public static DataTable Rows(string sql, params object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionInfo"]))
            {
                // The connection is not opened here: Fill opens it and closes it again when it
                // finds it closed.
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                DataTable dt = new DataTable();
                new MySqlDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }

        public void Dispose()
        {
            Host.Close();
            Smtp.Stop();
        }
    }

    /// <summary>
    /// Every class in the "service" collection shares one fixture, so one host, tenant and SMTP
    /// recorder per run. xUnit runs the classes of a collection one after another.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
}
