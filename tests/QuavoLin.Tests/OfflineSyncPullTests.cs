using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// OfflineBillingBLL's pull side on MariaDB, called as a till's sync calls it: what the till's
    /// tenant has written since the last event the till saw, and the record of each table's last
    /// sync. Each instance works on a tenant of its own (23.70M-23.85M), which it removes afterwards.
    /// </summary>
    public class OfflineSyncPullTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public OfflineSyncPullTests()
        {
            // Each instance draws its own tenant, so classes running in parallel do not share
            // rows. Random is not thread-safe, hence the lock on the shared instance.
            lock (rnd) tenant = 23700000 + rnd.Next(150000);
            Sql("INSERT INTO tenant (tent_tenantId, tent_Name, tent_CompanyId) VALUES (@t, 'Till club', @t)");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name, prty_tenantid) VALUES (@t, 'Gym', @t)");
            Sql("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost) VALUES (@t, 'Monthly', @t, @t, 100), (@t + 1, 'Yearly', @t, @t, 1000)");
            Sql("INSERT INTO AccessTemplate (companyId, templateName) VALUES (@t, 'Front desk')");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (5, @t, 1)");
            // The EventId is taken from the sequence here, as the pull filters on it.
            Sql("INSERT INTO Ac_Users (TenantId, UserId, UserName, EventId) VALUES (@t, 5, 'desk', NEXTVAL(ac_eventid_seq))");
            Sql("INSERT INTO gym_billingproductadditionalpaymentgroup (bpapg_tenantid, bpapg_name) VALUES (@t, 'Lockers')");
            Sql("INSERT INTO gym_billingproductadditionalpayment (bpap_tenantId, bpap_name) VALUES (@t, 'Locker')");
            Sql("INSERT INTO gym_Parameters (PRM_TenantID, PRM_Class, PRM_Value) VALUES (@t, 'Currency', 'INR')");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName) VALUES (@t, @t, 'Asha')");
            Sql("INSERT INTO gym_paymenttype (pt_tenantid, pt_name) VALUES (@t, 'Cash'), (@t, 'Card')");
        }

        public void Dispose()
        {
            foreach (string del in new[] {
                "DELETE FROM tenant WHERE tent_tenantId = @t", "DELETE FROM gym_producttype WHERE prty_Id = @t",
                "DELETE FROM gym_product WHERE prod_tenantid = @t", "DELETE FROM AccessTemplate WHERE companyId = @t",
                "DELETE FROM UserTenantAccessLink WHERE utal_tenantId = @t", "DELETE FROM Ac_Users WHERE TenantId = @t",
                "DELETE FROM gym_billingproductadditionalpaymentgroup WHERE bpapg_tenantid = @t",
                "DELETE FROM gym_billingproductadditionalpayment WHERE bpap_tenantId = @t", "DELETE FROM gym_Parameters WHERE PRM_TenantID = @t",
                "DELETE FROM gym_memberCommon WHERE meco_tenantId = @t", "DELETE FROM gym_paymenttype WHERE pt_tenantid = @t",
                "DELETE FROM offline_lastsynced WHERE ols_tenantid = @t" })
                Sql(del);
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        Dictionary<string, object> Since(long eventid) { return new Dictionary<string, object> { { "tenantid", tenant }, { "eventid", eventid } }; }

        [Fact]
        public void Pull_GivesTheTenantsRowsSinceTheLastSyncedEvent()
        {
            Dictionary<string, object> table = new Dictionary<string, object> { { "tenantid", tenant }, { "tablename", "products" } };
            // With no sync recorded for the table, the last event is 0.
            Assert.Equal(0L, OfflineBillingBLL.Get_LastSyncedEventID(table));

            DataTable products = OfflineBillingBLL.Products_sync_pull(Since(0)).Tables[0];
            Assert.Equal(new[] { "Monthly", "Yearly" }, products.Rows.Cast<DataRow>().Select(r => (string)r["prod_name"]).ToArray());
            // Counts the rows each pull gives from event 0.
            Func<Func<IDictionary<string, object>, DataSet>, int> count = pull => pull(Since(0)).Tables[0].Rows.Count;
            Assert.Equal(1, count(OfflineBillingBLL.ProductType_sync_pull));
            Assert.Equal(1, count(OfflineBillingBLL.UserTenantAccessLink_sync_pull));
            Assert.Equal(1, count(OfflineBillingBLL.UserAccessTemplate_sync_pull));
            Assert.Equal(1, count(OfflineBillingBLL.ACUsers_sync_pull));
            Assert.Equal(1, count(OfflineBillingBLL.BPAddPaymentmst_sync_pull));
            Assert.Equal(1, count(OfflineBillingBLL.BPAddPaymentGroupmst_sync_pull));
            Assert.Equal(1, count(OfflineBillingBLL.GymParameters_sync_pull));
            Assert.Equal("Asha", OfflineBillingBLL.GymMemberCommon_sync_pull(Since(0)).Tables[0].Rows[0]["meco_FirstName"]);
            // Both payment types come back.
            Assert.Equal(2, count(OfflineBillingBLL.PaymentType_sync_pull));

            // The till records what it got; a later pull brings only what changed since.
            long last = products.Rows.Cast<DataRow>().Max(r => Convert.ToInt64(r["EventId"]));
            table["eventid"] = last;
            // The client's max id is stored alongside the event and read back separately.
            table["maxid"] = 40;
            Assert.Equal(last, OfflineBillingBLL.Update_LastSyncedEventID(table));
            Assert.Equal(last, OfflineBillingBLL.Get_LastSyncedEventID(table));
            Assert.Equal(40L, OfflineBillingBLL.Get_LastSyncedClientMaxID(table));
            Assert.Empty(OfflineBillingBLL.Products_sync_pull(Since(last)).Tables[0].Rows);
            // Updating the row moves it past the recorded event, so exactly this product is pulled
            // again.
            Sql("UPDATE gym_product SET prod_basecost = 1100 WHERE prod_Id = @t + 1");
            DataRow changed = (DataRow)Assert.Single(OfflineBillingBLL.Products_sync_pull(Since(last)).Tables[0].Rows);
            Assert.Equal(1100m, Convert.ToDecimal(changed["prod_basecost"]));
            // Another tenant gets none of these rows, even from event 0.
            Assert.Empty(OfflineBillingBLL.Products_sync_pull(new Dictionary<string, object> { { "tenantid", tenant + 1 }, { "eventid", 0 } }).Tables[0].Rows);
        }
    }
}
