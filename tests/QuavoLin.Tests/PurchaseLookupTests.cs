using System;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006 purchase's look-ups on MariaDB as the purchase page calls them: the memberships on sale,
    /// the taxes, the contract group name check and the key fob stock. Each instance works on a
    /// tenant of its own (23.5M-23.7M), which it removes afterwards.
    /// </summary>
    public class PurchaseLookupTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public PurchaseLookupTests()
        {
            // Each instance draws a tenant in 23,500,000-23,699,999; the product type, package and
            // first product share that id.
            lock (rnd) tenant = 23500000 + rnd.Next(200000);
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@t, 'Gym')");
            // Monthly at 100 is shown on the website and Yearly at 1000 is not.
            Sql(@"INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays, prod_showonwebsite) VALUES
                (@t, 'Monthly', @t, @t, 100, 30, 1), (@t + 1, 'Yearly', @t, @t, 1000, 365, 0)");
            // Duo holds Monthly at 90 instead of its 100 base cost.
            Sql("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid, pack_Total, pack_showonwebsite) VALUES (@t, 'Duo', @t, 150, 1)");
            Sql("INSERT INTO gym_packageproduct (pack_packageid, prod_Id, Price) VALUES (@t, @t, 90)");
        }

        public void Dispose()
        {
            foreach (string del in new[] {
                "DELETE FROM gym_packageproduct WHERE pack_packageid = @t", "DELETE FROM gym_package WHERE pack_tenantid = @t",
                "DELETE FROM gym_product WHERE prod_tenantid = @t", "DELETE FROM gym_producttype WHERE prty_Id = @t",
                "DELETE FROM gym_tax WHERE companyid = @t",
                "DELETE FROM Stock_Record_Details WHERE CenterId = @t", "DELETE FROM gym_billingproductadditionalpayment WHERE bpap_tenantId = @t" })
                Sql(del);
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        [Fact]
        public void Memberships_ListThePackagesAndProductsOnSale()
        {
            DataTable all = purchase.GetMemberships(tenant, "", null, 0, false, DateTime.Now, 0, "").Tables[0];
            // The package row comes first with its price for Monthly (90), then the two products
            // with no package name.
            Assert.Equal(new[] { "Duo/90.00", "/100.00", "/1000.00" }, all.Rows.Cast<DataRow>()
                .Select(r => r["pack_Name"] + "/" + Convert.ToDecimal(r["prod_basecost"]).ToString("0.00")).ToArray());
            Assert.Equal(2, purchase.GetMemberships(tenant, tenant.ToString(), null, 0, false, DateTime.Now, 0, "1").Tables[0].Rows.Count);
            // The offline list holds all three rows for the tenant's own center and none for
            // another center.
            Assert.Equal(3, purchase.GetMemberships_Offline(tenant, tenant.ToString()).Tables[0].Rows.Count);
            Assert.Empty(purchase.GetMemberships_Offline(tenant, (tenant + 1).ToString()).Tables[0].Rows);
        }

        [Fact]
        public void Taxes_AndKeyFobStock()
        {
            // CGST has no tenant, SGST is this tenant's and X belongs to another tenant, which the
            // lookup leaves out.
            Sql("INSERT INTO gym_tax (companyid, tenantid, name, percent, taxtype) VALUES (@t, NULL, 'CGST', 9, 'CGST'), (@t, @t, 'SGST', 9, 'SGST'), (@t, @t + 1, 'X', 1, 'X')");
            DataTable taxes = purchase.GetTaxDetails(tenant, tenant).Tables[0];
            Assert.Equal(new[] { "CGST", "SGST" }, taxes.Rows.Cast<DataRow>().Select(r => (string)r["name"]).ToArray());

            // LAST_INSERT_ID in the same batch returns the key fob's new id.
            int fob = Convert.ToInt32(Sql("INSERT INTO gym_billingproductadditionalpayment (bpap_tenantId, bpap_name) VALUES (@t, 'Key fob'); SELECT LAST_INSERT_ID()"));
            Sql(@"INSERT INTO Stock_Record_Details (CenterId, RecordType, StockId, AssignedStock, GivenStock, ReturnStock, CreatedDate) VALUES
                (@t, 'Inward', @p0, 10, 0, 0, '2026-01-01'), (@t, 'Outward', @p0, 0, 1, 0, '2026-02-01'), (@t, 'Outward', @p0, 0, 1, 0, '2026-03-01')", fob);
            DataRow stock = (DataRow)Assert.Single(purchase.FunGetStockByKeyFobID("2026-02-15", tenant, fob.ToString()).Rows);
            // At 15 Feb, 10 assigned − 1 given in February = 9; the March issue comes later and is
            // not counted.
            Assert.Equal(9m, Convert.ToDecimal(stock["AvailableStock"]));
            // Another center sees no stock for the same fob.
            Assert.Empty(purchase.FunGetStockByKeyFobID("2026-02-15", tenant + 1, fob.ToString()).Rows);
        }

        /// <summary>
        /// Three 10-day memberships of one type bought together by a member who holds none of that type
        /// (FunGetSlotForOverlappingProduct_MUltipleProductType): they follow one another from the start date.
        /// </summary>
        [Fact]
        public void Slots_OfThreeMembershipsOfOneType_FollowOneAnother()
        {
            DataTable products = new DataTable();
            products.Columns.Add("prod_productid", typeof(int));
            products.Columns.Add("producttype", typeof(int));
            products.Columns.Add("prod_ValidDays", typeof(int));
            for (int i = 0; i < 3; i++)
                products.Rows.Add(tenant + i, tenant, 10);

            // The far end date leaves no limit on the slots; only the 1 Jan start matters.
            DataTable slots = purchase.FunGetSlotForOverlappingProduct_MUltipleProductType(products, tenant, tenant, tenant.ToString(), "2026-01-01", "3000-12-30");

            // Each 10-day membership starts the day after the previous one ends: days 1-10, 11-20
            // and 21-30.
            Assert.Equal(new[] { "01 Jan-10 Jan", "11 Jan-20 Jan", "21 Jan-30 Jan" }, slots.Rows.Cast<DataRow>()
                .Select(r => Convert.ToDateTime(r["NewActivationDate"]).ToString("dd MMM") + "-" + Convert.ToDateTime(r["NewExpiryDate"]).ToString("dd MMM")).ToArray());
        }
    }
}
