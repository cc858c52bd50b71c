using System;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// IntegerationBLL on MariaDB: disabling an API integration changes only the tenant it is given. Works on two tenants of its own.
    /// </summary>
    public class IntegrationTenantScopeTests : IDisposable
    {
        readonly int tenant, other;
        static readonly Random rnd = new Random();

        public IntegrationTenantScopeTests()
        {
            // The tenant is a multiple of 10 from 30500000, so the neighbouring "other" tenant
            // (ending in 1) can never be another instance's tenant.
            lock (rnd) tenant = 30500000 + rnd.Next(90000) * 10;
            other = tenant + 1;
        }

        public void Dispose()
        {
            Sql("DELETE FROM API_Fitternity WHERE Tenantid IN (@t, @t + 1)");
            Sql("DELETE FROM API_TenantConfiguration WHERE Tenantid IN (@t, @t + 1)");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        [Fact]
        public void DisableEnable_LeavesAnotherTenantsIntegration()
        {
            // Both rows belong to the other tenant (@t + 1), not to the one passed to the call
            // below.
            int config = Convert.ToInt32(Sql("INSERT INTO API_TenantConfiguration (Tenantid, IntegerationTypeID, Status) VALUES (@t + 1, 4, 1); SELECT LAST_INSERT_ID()"));
            int listing = Convert.ToInt32(Sql("INSERT INTO API_Fitternity (Tenantid, API_TenantConfigurationID, Status) VALUES (@t + 1, @p0, 1); SELECT LAST_INSERT_ID()", config));

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // Ids of another tenant's rows, given with this tenant, change nothing and return
                // 0.
                Assert.Equal(0, IntegerationBLL.EnableDisableAPIIntegerationBLL(config, tenant, listing, 7, 4, "Asia/Kolkata", 4, "disable", tran));
                tran.Commit();
            }
            // Both statuses are still 1, so their sum is 2.
            Assert.Equal(2L, Convert.ToInt64(Sql("SELECT SUM(Status) FROM (SELECT Status FROM API_TenantConfiguration WHERE ID = @p0 UNION ALL SELECT Status FROM API_Fitternity WHERE ID = @p1) s", config, listing)));
        }
    }
}
