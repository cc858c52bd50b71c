using System;
using System.Linq;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// BLL_API.Catalog's job on MariaDB: the web shop's products and packages, with the offers of the
    /// campaigns the member is eligible for. Each test works on a tenant (and product ids) of its own.
    /// </summary>
    public class CatalogTests : IDisposable
    {
        /// <summary>
        /// Member and tenant share one id; product and package ids are tenant * 10 + 1..5, so no
        /// two tenants' ids ever meet.
        /// </summary>
        readonly int tenant, member, gym, pool, duo;
        static readonly Random rnd = new Random();

        public CatalogTests()
        {
            // Random is not thread-safe and test classes may run in parallel, hence the lock;
            // tenants fall in 600000..899999.
            lock (rnd) tenant = 600000 + rnd.Next(300000);
            member = tenant; gym = tenant * 10 + 1; pool = tenant * 10 + 2; duo = tenant * 10 + 3;
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_Currency) VALUES (@t, 'UTC', 'INR')");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_Gender, meco_Type) VALUES (@t, @t, 'Ann', 'F', 'Member')");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name, prty_Icon) VALUES (@t, 'Membership', 'gym.png')");
            Sql("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays, prod_noofsessions) VALUES (@p0, 'Gym 1M', @t, @t, 1000, 30, 0), (@p1, 'Pool 1M', @t, @t, 400, 30, 8)", gym, pool);
            Sql("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid, pack_Total) VALUES (@p0, 'Duo', @t, 1200)", duo);
            Sql("INSERT INTO gym_packageproduct (pack_packageid, prod_Id, Price) VALUES (@p0, @p1, 900), (@p0, @p2, 300)", duo, gym, pool);
            int ladies = Campaign("Ladies", "F");
            // A package id of 0 prices the product alone (Gym 800); the Duo rows price its parts
            // inside the package, 700 + 300 = 1000 against pack_Total 1200.
            Sql("INSERT INTO gym_campaignproduct (cp_CampaignId, cp_PackageId, cp_ProductId, cp_Price) VALUES (@p0, 0, @p1, 800), (@p0, @p2, @p1, 700), (@p0, @p2, @p3, 300)", ladies, gym, duo, pool);
            int men = Campaign("Men", "M");
            // Gender M, so the female member never sees this 500 offer; a visitor does.
            Sql("INSERT INTO gym_campaignproduct (cp_CampaignId, cp_PackageId, cp_ProductId, cp_Price) VALUES (@p0, 0, @p1, 500)", men, gym);
        }

        public void Dispose()
        {
            // Campaign products are found through their campaign, so they must go before the
            // campaigns are deleted.
            Sql("DELETE cp FROM gym_campaignproduct cp JOIN gym_campaign c ON c.Camp_CampaignId = cp.cp_CampaignId WHERE c.Camp_TenantId = @t");
            Sql("DELETE FROM gym_campaign WHERE Camp_TenantId = @t");
            Sql("DELETE FROM gym_packageproduct WHERE pack_packageid = @p0", duo);
            Sql("DELETE FROM gym_package WHERE pack_tenantid = @t");
            Sql("DELETE FROM gym_product WHERE prod_tenantid = @t");
            Sql("DELETE FROM gym_producttype WHERE prty_Id = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        int Campaign(string name, string gender)
        {
            // The campaign runs from yesterday to tomorrow, so it is current whenever the test
            // runs.
            Sql("INSERT INTO gym_campaign SET Camp_TenantId = @t, Camp_Name = @p0, Camp_Status = 1, Camp_StartDate = @p1, Camp_EndDate = @p2, Camp_ShowOnWebsite = 1, gender = @p3",
                name, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), gender);
            return Convert.ToInt32(Sql("SELECT Camp_CampaignId FROM gym_campaign WHERE Camp_TenantId = @t AND Camp_Name = @p0", name));
        }

        JObject Shop(int memberId)
        {
            string json = global::QuavoLin.BLL_API.Catalog.GetProdPack(new CylaRio.ENT_API.Catalog { tenantid = tenant, memberid = memberId });
            return JObject.Parse(json);
        }

        static string[] Items(JObject shop, string list)
        {
            // Each item reads "name price/basecost", with " offer" when Isoffer is set, e.g. "Gym
            // 1M 800/1000 offer".
            return shop[list].Select(i => i["name"] + " " + (decimal)i["price"] + "/" + (decimal)i["basecost"] + ((bool)i["Isoffer"] ? " offer" : "")).ToArray();
        }

        [Fact]
        public void GetProdPack_ForMember_OffersOnlyTheCampaignsTheMemberIsEligibleFor()
        {
            JObject shop = Shop(member);

            Assert.Equal("INR", (string)shop["Currency"]);
            Assert.Equal(new[] { "Gym 1M 800/1000 offer", "Gym 1M 1000/1000", "Pool 1M 400/400" }, Items(shop, "Product"));
            Assert.Equal(new[] { "Duo 1000/1200 offer", "Duo 1200/1200" }, Items(shop, "Package"));
            // The offered Duo lists each product at its campaign price against its own base cost.
            Assert.Equal(new[] { "Gym 1M 700/1000", "Pool 1M 300/400" }, shop["Package"][0]["products"].Select(p => p["name"] + " " + (decimal)p["price"] + "/" + (decimal)p["basecost"]).ToArray());
        }

        [Fact]
        public void GetProdPack_ForVisitor_OffersEveryRunningCampaign()
        {
            // Member id 0 is a visitor: both campaigns' Gym offers plus the two plain products
            // make 4.
            string[] products = Items(Shop(0), "Product");

            Assert.Contains("Gym 1M 800/1000 offer", products);
            Assert.Contains("Gym 1M 500/1000 offer", products);
            Assert.Equal(4, products.Length);
        }

        [Fact]
        public void ProdPackCamp_ListsOnlyTheAskedProductType_WithTheCentsOfItsPrice()
        {
            // Towel has another product type and must not appear; Locker's 12.50 checks the cents
            // are kept, not rounded.
            Sql("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays, prod_noofsessions) VALUES (@p0, 'Locker', @t, @t, 12.50, 30, 0), (@p1, 'Towel', @t + 1, @t, 5, 0, 0)", tenant * 10 + 4, tenant * 10 + 5);
            JObject shop = JObject.Parse(new AldeRix.QuavoLin.ProdPackCamp().GetProdPack(tenant, tenant));

            Assert.Equal(new[] { "Gym 1M 1000/1000", "Pool 1M 400/400", "Locker 12.5/12.5" }, Items(shop, "Product"));
        }
    }
}
