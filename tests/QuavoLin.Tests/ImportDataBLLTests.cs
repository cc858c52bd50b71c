using System;
using System.Data;
using System.Linq;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// ImportDataBLL's member export batch on MariaDB, run as the back-office export page runs it: open a
    /// batch, read the parties created in a period, then the other interface rows of those members, close
    /// the batch. Each test class instance uses members of its own created on days of their own.
    /// </summary>
    public class ImportDataBLLTests : IDisposable
    {
        readonly int a, b, c, user;
        readonly DateTime day;
        static readonly Random rnd = new Random();

        public ImportDataBLLTests()
        {
            // Member ids fall in 1,000,000,000-1,099,999,999; b and c add 100M and 200M, still
            // below int.MaxValue. Creation days fall in 1950-1991.
            lock (rnd) { a = 1000000000 + rnd.Next(100000000); day = new DateTime(1950, 1, 1).AddDays(rnd.Next(15000)); }
            // user = a so the batch's CreatedBy lets Dispose find it.
            b = a + 100000000; c = a + 200000000; user = a;
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_addrLocatoin, meco_addrCity, meco_CreatedDate) VALUES " +
                "(@a, 1, 'Ann', 'Export', '1 Main St', 'Dubai', @d1), (@b, 1, 'Bob', 'Export', '2 Side St', 'Doha', @d2), " +
                "(@c, 1, 'Cy', 'Later', '3 Far Rd', 'Muscat', @d3)");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_memberCommon WHERE meco_Commonid IN (@a, @b, @c)");
            Sql("DELETE FROM hz_imp_batch WHERE CreatedBy = @a");
        }

        /// <summary>
        /// a is created at 10:00 on day, b at 23:00 the next day, c five days later. A period of
        /// day to day+1 must take in all of day+1 to include b.
        /// </summary>
        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@a", a, "@b", b, "@c", c, "@d1", day.AddHours(10), "@d2", day.AddDays(1).AddHours(23), "@d3", day.AddDays(5)); }

        void Sql(string sql) { Scalar(sql); }

        [Fact]
        public void ExportBatch_ReadsThePeriodsMembersAndClosesTheBatch()
        {
            DataTable parties, locations;
            int batch;
            // The batch row and every read share one transaction.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                batch = ImportDataBLL.CreateBatchID(tran, user);
                parties = ImportDataBLL.get_hz_imp_parties_t_data(tran, day, day.AddDays(1), batch);
                // bindMemberID fills the static dt_memberid, whose column name has no spaces,
                // unlike the export's column.
                ImportDataBLL.bindMemberID(parties);
                string members = string.Join(",", ImportDataBLL.dt_memberid.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["PartyOriginalSystemReference"])));
                locations = ImportDataBLL.get_hz_imp_locations_t_data(tran, day, day.AddDays(1), batch, members);
                // One batch row closed.
                Assert.Equal(1, ImportDataBLL.UpdateBatchID(tran, batch));
                tran.Commit();
            }

            Assert.True(batch > 0);
            Assert.Equal(new[] { a, b }, parties.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["Party Original System Reference"])));
            Assert.Equal(batch, Convert.ToInt32(parties.Rows[0]["Batch ID"]));
            Assert.Equal("Ann", parties.Rows[0]["Person First Name"]);
            Assert.Equal(new[] { "Dubai", "Doha" }, locations.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["City"])));
            Assert.Equal("Closed", Scalar("SELECT Status FROM hz_imp_batch WHERE CreatedBy = @a"));
        }

        [Fact]
        public void MemberReads_ReturnOnlyTheListedMembersOfThePeriod()
        {
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                int batch = ImportDataBLL.CreateBatchID(tran, user);
                string members = a + "," + c;  // c was created after the period
                Func<DateTime, DateTime, int, string, DataTable>[] reads = {
                    (f, t, bt, m) => ImportDataBLL.get_hz_imp_partysites_t_data(tran, f, t, bt, m),
                    (f, t, bt, m) => ImportDataBLL.get_hz_imp_partysiteuses_t_data(tran, f, t, bt, m),
                    (f, t, bt, m) => ImportDataBLL.get_hz_imp_accounts_t_data(tran, f, t, bt, m),
                    (f, t, bt, m) => ImportDataBLL.get_hz_imp_acctsites_t_data(tran, f, t, bt, m),
                    (f, t, bt, m) => ImportDataBLL.get_hz_imp_acctsiteuses_t_data(tran, f, t, bt, m),
                    (f, t, bt, m) => ImportDataBLL.get_hz_imp_locations_t_data(tran, f, t, bt, m),
                    (f, t, bt, m) => ImportDataBLL.get_ra_customer_profiles_int_all_data(tran, f, t, bt, m) };
                foreach (var read in reads)
                {
                    // Each read returns only a: c falls outside the period and b is not listed.
                    // The second column starts with the member id.
                    DataRow row = Assert.Single(read(day, day.AddDays(1), batch, members).Rows.Cast<DataRow>());
                    Assert.StartsWith(Convert.ToString(a), Convert.ToString(row[1]));
                }
                Assert.Equal("Ann Export", ImportDataBLL.get_hz_imp_accounts_t_data(tran, day, day.AddDays(1), batch, members).Rows[0]["Account Name"]);
                // Rolled back, so no batch row remains.
                tran.Rollback();
            }
        }
    }
}
