using System;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// IntegerationBLL (006) on MariaDB: a tenant's API setting saved with a generated key, its Fitternity
    /// listing enabled, updated and read, the integrations listed, and the API disabled and enabled again.
    /// Each test works on a tenant and an integration type of its own.
    /// </summary>
    public class IntegerationBLLTests : IDisposable
    {
        readonly int tenant, type;
        static readonly Random rnd = new Random();

        public IntegerationBLLTests()
        {
            // Random is not thread-safe and test classes can run in parallel, so the draw is taken
            // under a lock. Each instance gets a tenant from 24500000 to 24599999.
            lock (rnd) tenant = 24500000 + rnd.Next(100000);
            // The integration type reuses the tenant number, so its type row is as distinct as the
            // tenant and the same @t parameter can remove it in Dispose.
            type = tenant;
            Sql("INSERT INTO API_IntegerationType (ID, Name) VALUES (@t, 'Fitternity')");
        }

        public void Dispose()
        {
            // Rows that point at the type are removed first: the listing, then the configuration,
            // then the type row itself.
            Sql("DELETE FROM API_Fitternity WHERE Tenantid = @t");
            Sql("DELETE FROM API_TenantConfiguration WHERE Tenantid = @t");
            Sql("DELETE FROM API_IntegerationType WHERE ID = @t");
        }

        void Sql(string sql) { TestDb.Scalar(sql, null, "@t", tenant); }

        /// <summary>
        /// Single throws when this tenant's type is missing or appears twice, so every read also
        /// checks that the list holds exactly one row for it.
        /// </summary>
        DataRow Listed() { return IntegerationBLL.getallintegerationBLL(tenant).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["IntegerationTypeID"]) == type); }

        static T InTransaction<T>(Func<MySqlTransaction, T> work)
        {
            // Commit is reached only when the work returns. An exception disposes the transaction
            // uncommitted, which rolls it back.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                T result = work(tran);
                tran.Commit();
                return result;
            }
        }

        [Fact]
        public void ApiKey_PartnerListing_AndEnableDisable()
        {
            // Before any setting is saved, the type is still listed for the tenant, with no
            // configuration id.
            Assert.True(Listed()["API_TenantConfigurationID"] is DBNull);
            string key = null;
            Assert.Equal(1, InTransaction(tran => IntegerationBLL.SavesettingtenantintegerationBLL(new APITenantCongig
                { CompanyID = 7, Tenantid = tenant, Status = true, IntegerationTypeID = type, CreatedDate = DateTime.Now, Createdby = 3 }, tran, ref key)));
            // The generated key is 32 upper-case hexadecimal characters.
            Assert.Matches("^[0-9A-F]{32}$", key);
            DataRow setting = Listed();
            Assert.Equal(key, setting["AuthenticationKey"]);
            int config = Convert.ToInt32(setting["API_TenantConfigurationID"]);

            InTransaction(tran => IntegerationBLL.EnableandsaveFitternityBLL(new FitternityIntegeration
            {
                Tenantid = tenant, Companyid = 7, API_TenantConfigurationID = config, API_IntegerationTypeID = type, Status = true,
                CreateEnquiry = true, CreateBill = false, Purposeid = 4, PurposeName = "Trial", CreateAppointment = false, Createdby = 3, CreatedDate = DateTime.Now
            }, tran));
            int fitternity = Convert.ToInt32(Listed()["FitternityID"]);
            InTransaction(tran => IntegerationBLL.updatefitternityBLL(new FitternityIntegeration
                { ID = fitternity, CreateEnquiry = true, CreateBill = true, Purposeid = 5, PurposeName = "Class", CreateAppointment = true, Updatedby = 4, UpdatedDate = DateTime.Now }, tran));
            DataRow listing = IntegerationBLL.getfitternityDataBLL(fitternity).Rows[0];
            Assert.Equal("Class", listing["PurposeName"]);
            Assert.Equal(new[] { 1, 1, 1 }, new[] { listing["CreateEnquiry"], listing["CreateBill"], listing["CreateAppointment"] }.Select(Convert.ToInt32));

            // Disabling returns 2 here, and both the configuration's and the listing's status read
            // 0 afterwards.
            Assert.Equal(2, InTransaction(tran => IntegerationBLL.EnableDisableAPIIntegerationBLL(config, tenant, fitternity, 7, type, "Asia/Kolkata", 4, "disable", tran)));
            Assert.Equal(new[] { 0, 0 }, new[] { Listed()["Status"], Listed()["FitternityStatus"] }.Select(Convert.ToInt32));
            InTransaction(tran => IntegerationBLL.EnableDisableAPIIntegerationBLL(config, tenant, fitternity, 7, type, "Asia/Kolkata", 4, "enable", tran));
            Assert.Equal(new[] { 1, 1 }, new[] { Listed()["Status"], Listed()["FitternityStatus"] }.Select(Convert.ToInt32));

            string again = null;
            InTransaction(tran => IntegerationBLL.SavesettingtenantintegerationBLL(new APITenantCongig
                { CompanyID = 7, Tenantid = tenant, Status = true, IntegerationTypeID = type, CreatedDate = DateTime.Now, Createdby = 3 }, tran, ref again));
            // Saving the setting again for the same tenant and type issues a new key but keeps the
            // configuration row's id.
            Assert.NotEqual(key, again);
            Assert.Equal(again, Listed()["AuthenticationKey"]);
            Assert.Equal(config, Convert.ToInt32(Listed()["API_TenantConfigurationID"]));
        }
    }
}
