using System;
using System.Configuration;
using MySql.Data.MySqlClient;

namespace PRITANIX.Tests
{
    /// <summary>
    /// The club, mail and SMS tests' own SQL (values as @p0, @p1 ...) and their tenants, picked in
    /// the range 20000000-20999999 so that they never meet another test class's rows.
    /// </summary>
    static class ClubTestDb
    {
        private static readonly Random random = new Random();

        public static object Scalar(string sql, params object[] values)
        {
            return BillingTestDb.Scalar(sql, values);
        }

        /// <summary>Runs the calls in one transaction, committed, as the pages do.</summary>
        public static T InTransaction<T>(Func<MySqlTransaction, T> calls)
        {
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionInfo"]))
            {
                con.Open();
                MySqlTransaction trans = con.BeginTransaction();
                T result = calls(trans);
                trans.Commit();
                return result;
            }
        }

        /// <summary>
        /// A club of its own company (company id = tenant id), with its e-mail address; the ids up to
        /// tenant + 9 are the test's own for its other clubs, users, members and stock.
        /// </summary>
        public static int NewTenant()
        {
            int tenant;
            lock (random) tenant = random.Next(2000000, 2100000) * 10;
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency, tent_CompanyId, tent_emailid) VALUES (@p0, 'Test club', 'UTC', 'INR', @p0, @p1)",
                tenant, "club" + tenant + "@example.com");
            return tenant;
        }
    }
}
