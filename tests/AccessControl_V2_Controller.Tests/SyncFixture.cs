using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Transactions;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using MySql.Data.MySqlClient;
using Xunit;

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>
    /// The service (003) opened in-process by its host program at ServiceAddress (a port of 127.0.0.1
    /// that only these tests use; the kiosk's client endpoint names it too), and a tenant with a
    /// machine key of its own on MariaDB.
    /// The kiosk is registered as 001 tenants_setup leaves it (ApplicationVariables).
    /// </summary>
    public class Server : IDisposable
    {
        public ServiceHost Host;
        public readonly SmtpStandIn.SmtpRecorder Smtp = new SmtpStandIn.SmtpRecorder(Convert.ToInt32(ConfigurationManager.AppSettings["SmtpPort"]), Path.Combine(Path.GetTempPath(), "ac-kiosk-mails"));
        public readonly int TenantId = 800000 + (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond % 100000);
        public readonly string MachineKey = Guid.NewGuid().ToString("N");
        public readonly int MachineId;

        public Server()
        {
            // Opened on a thread of its own, as the host program does on its main thread: under Mono,
            // opening a net.tcp host or client leaves an ambient transaction on the opening thread,
            // which the MySQL connections opened there afterwards would enlist in.
            Thread opener = new Thread(() => Host = AccessControl_V2_Service.Host.Program.Open());
            opener.Start();
            opener.Join();

            MachineId = Convert.ToInt32(Exec("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, CompanyId, MachineKey, TenantName, FriendlyName, AuthGroupId, Status, Used) VALUES (@p0, 1, @p1, 'Club', 'Front desk', 1, 1, 0); SELECT LAST_INSERT_ID();", TenantId, MachineKey));
            ApplicationVariables.TenantId = TenantId;
            ApplicationVariables.MachineId = MachineId;
            ApplicationVariables.MachineKey = MachineKey;
            ApplicationVariables.ScreenOption = "No";
            ApplicationVariables.ServerDateTime = DateTime.Now;
        }

        /// <summary>Outside any ambient transaction (see the constructor), so the row is there for the service at once.</summary>
        public static object Exec(string sql, params object[] values)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionInfo"]))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            Host.Close();
            Smtp.Stop();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<Server> { }
}
