using System;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// CouponCode on MariaDB: a coupon saved as the coupon screen saves it (master, codes, products and packages,
    /// brands and centres), its status, the prefix and category checks, members and values. Each test works on
    /// a tenant (and company) of its own (22.30M-22.35M; members up to 22.40M).
    /// </summary>
    public class CouponCodeTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public CouponCodeTests()
        {
            // Tenants fall in 22,300,000-22,349,999 and each test's second tenant is 50,000
            // higher, so the two ranges never meet. Random is not thread-safe, so it is locked in
            // case test classes run in parallel.
            lock (rnd) tenant = 22300000 + rnd.Next(50000);
            Sql("INSERT INTO tenant (tent_tenantId, tent_CompanyId, tent_Name, tent_CategoryId) VALUES (@t, @t, 'Ladies club', 1), (@t + 50000, @t, 'Kids club', 2)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo) VALUES (@t, @t, 'Ann', 'Lee', '97000'), (@t + 50000, @t, 'Bob', 'Ray', '98000')");
            // Ids are tenant × 10 + 1 and + 2, at most 223,499,992, which fits in an int. Type 3
            // is the one asked for at the end.
            Sql("INSERT INTO gym_product (prod_Id, prod_tenantid, prod_name, prod_type, prod_basecost) VALUES (@t * 10 + 1, @t, 'Gym 1M', 2, 1000), (@t * 10 + 2, @t, 'PT 10', 3, 800)");
            Sql("INSERT INTO gym_package (pack_packageid, pack_tenantid, pack_name, pack_Total) VALUES (@t * 10 + 1, @t, 'Gym and PT', 1600)");
        }

        public void Dispose()
        {
            // Code, item, brand and centre rows are reached only through their master's CompanyId,
            // so they must go before the master rows are deleted.
            Sql("DELETE k FROM gym_couponcode k JOIN gym_couponmaster c ON c.CouponId = k.CouponId WHERE c.CompanyId = @t");
            Sql("DELETE x FROM gym_couponproductpackage x JOIN gym_couponmaster c ON c.CouponId = x.CouponId WHERE c.CompanyId = @t");
            Sql("DELETE x FROM gym_couponbrand x JOIN gym_couponmaster c ON c.CouponId = x.CouponId WHERE c.CompanyId = @t");
            Sql("DELETE x FROM gym_couponbrandcenter x JOIN gym_couponmaster c ON c.CouponId = x.CouponId WHERE c.CompanyId = @t");
            Sql("DELETE FROM gym_couponmaster WHERE CompanyId = @t");
            Sql("DELETE FROM gym_product WHERE prod_tenantid = @t");
            Sql("DELETE FROM gym_package WHERE pack_tenantid = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM CategoryGroup WHERE CompanyId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId IN (@t, @t + 50000)");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        [Fact]
        public void Coupon_SavedWithCodesProductsBrandsAndCentres_StatusChecksAndValues()
        {
            // Prefix and category carry the tenant, so both checks start with no match.
            string prefix = "P" + tenant, category = "Cat" + tenant;
            Assert.Equal(0, CouponCode.CheckCouponPrefixIsPresent(prefix).Rows.Count);
            Assert.Equal(0, CouponCode.CheckCouponCategoryIsPresent(category).Rows.Count);

            DataTable members = CouponCode.GetMembers("Ann", tenant);
            Assert.Equal(tenant, Convert.ToInt32(members.Rows.Cast<DataRow>().Single()["MemberId"]));
            // Bob is found by his mobile number, Ann by her first name.
            Assert.Single(CouponCode.GetMembers("98000", tenant).Rows);

            int id = CouponCode.InsertCouponCodeMaster(new CouponCodeEntity
            {
                companyid = tenant, tenantid = tenant, CreatedBy = 5, CouponType = "Discount", CouponSubType = "Unique", CouponCode = "",
                AssignTo = 1, Description = "Spring", NoOfTimes = 1, Prefix = prefix, Category = category, StartDate = DateTime.Today,
                EndDate = DateTime.Today.AddDays(30), DiscountType = "Flat", Status = true, Value = 250m, ApplyFor = "Membership"
            });
            Assert.True(id > 0);
            CouponCode.InsertCouponCodeList("[{\"CouponId\":" + id + ",\"Code\":\"" + prefix + "-1\",\"MemberId\":" + tenant + "},{\"CouponId\":" + id + ",\"Code\":\"" + prefix + "-2\",\"MemberId\":0,\"Value\":300}]");
            // Each row names either a product or a package, with the other id 0.
            CouponCode.InsertProductPackage("[{\"CouponId\":" + id + ",\"TenantId\":" + tenant + ",\"ProductId\":" + (tenant * 10 + 1) + ",\"PackageId\":0},{\"CouponId\":" + id + ",\"TenantId\":" + tenant + ",\"ProductId\":0,\"PackageId\":" + (tenant * 10 + 1) + "}]");
            CouponCode.InsertCouponBrand("[{\"CouponId\":" + id + ",\"BrandId\":3}]");
            CouponCode.InsertCouponBrandCenter("[{\"CouponId\":" + id + ",\"BrandId\":3,\"CenterId\":" + tenant + "}]");

            // A second coupon of the same prefix or category is refused by these checks.
            Assert.Equal(id, Convert.ToInt32(CouponCode.CheckCouponPrefixIsPresent(prefix).Rows[0]["CouponId"]));
            Assert.Equal(id, Convert.ToInt32(CouponCode.CheckCouponCategoryIsPresent(category).Rows[0]["CouponId"]));
            Assert.Contains(category, CouponCode.GetCouponCategoryList().Rows.Cast<DataRow>().Select(r => (string)r["Category"]));

            DataSet items = CouponCode.GetCouponProductPackageList(id);
            // Table 0 holds the products, table 1 the packages.
            Assert.Equal("Gym 1M", items.Tables[0].Rows.Cast<DataRow>().Single()["prod_name"]);
            Assert.Equal("Gym and PT", items.Tables[1].Rows.Cast<DataRow>().Single()["pack_name"]);
            Assert.Equal(tenant, Convert.ToInt32(Sql("SELECT CenterId FROM gym_couponbrandcenter WHERE CouponId = @p0 AND BrandId = 3", id)));

            DataTable values = CouponCode.GetAllCouponValue(id);
            // The first code has no value of its own and shows the master's 250.00. The second has
            // no member, so its name is empty and two spaces remain, e.g. "P22300001-2  300.00".
            Assert.Equal(prefix + "-1 Ann Lee 250.00;" + prefix + "-2  300.00", string.Join(";", values.Rows.Cast<DataRow>().Select(r => r["Code"] + " " + r["MemberName"] + " " + r["Value"])));

            // Status is set through both the int and the bool method and read back from the value
            // rows.
            CouponCode.UpdateCouponStatus(id, 0);
            Assert.Equal(0, Convert.ToInt32(CouponCode.GetAllCouponValue(id).Rows[0]["Status"]));
            CouponCode.EditCouponStatus(id, true);
            Assert.Equal(1, Convert.ToInt32(CouponCode.GetAllCouponValue(id).Rows[0]["Status"]));

            // 'Old' is inactive (Status 0), so of these two only 'Women' should come back.
            Sql("INSERT INTO CategoryGroup (GroupName, GroupCategories, GroupGender, Status, CompanyId) VALUES ('Women', '[{\"categoryID\":1,\"level\":1}]', 'F', 1, @t), ('Old', '[]', 'M', 0, @t)");
            DataRow[] groups = CouponCode.GetCategoryGroups(tenant.ToString()).Rows.Cast<DataRow>().Where(r => Convert.ToString(r["GroupName"]) == "Women" || Convert.ToString(r["GroupName"]) == "Old").ToArray();
            Assert.Equal("Women", groups.Single()["GroupName"]);
            // The group's category 1 matches only 'Ladies club'; 'Kids club' is category 2.
            Assert.Equal("Ladies club", CouponCode.GetCentersByCategoryGroup("[{\"GroupID\":" + groups[0]["GroupID"] + "}]").Rows.Cast<DataRow>().Single()["tent_Name"]);

            Assert.Equal("PT 10", CouponCode.GetProductByTypeAndCenters(3, "1," + tenant).Rows.Cast<DataRow>().Single()["prod_name"]);
            Assert.Equal("Gym and PT", CouponCode.GetPackagesByTenant(tenant).Rows.Cast<DataRow>().Single()["pack_name"]);
        }
    }
}
