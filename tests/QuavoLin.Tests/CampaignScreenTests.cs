using System;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// CampaignBLL's campaign screen (save and update a campaign with its products, packages, centres and photo;
    /// the lists) and its eligible-members report (queue, process, read, cancel) on MariaDB. Each test works on
    /// a tenant of its own (22.0M-22.1M).
    /// </summary>
    public class CampaignScreenTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public CampaignScreenTests()
        {
            // Tenants fall in 22000000-22099999. The extra centre 22100001 and the member ids @t +
            // 100000 and @t + 200000 lie above that range.
            lock (rnd) tenant = 22000000 + rnd.Next(100000);
            // Ids of @t * 10 + n stay within int: at most 220,999,992.
            Sql("INSERT INTO gym_product (prod_Id, prod_tenantid, prod_name, prod_type, prod_basecost) VALUES (@t * 10 + 1, @t, 'Gym 1M', 2, 1000), (@t * 10 + 2, @t, 'Pool 1M', 3, 800)");
            Sql("INSERT INTO gym_package (pack_packageid, pack_tenantid, pack_name, pack_Total) VALUES (@t * 10 + 1, @t, 'Gym and pool', 1600)");
            // GetUserBLL("9", ...) looks up company 9, and the access link makes Seller a user of
            // this centre.
            Sql("INSERT INTO tenant (tent_tenantId, tent_CompanyId) VALUES (@t, 9)");
            Sql("INSERT INTO Users (UserId, UserName) VALUES (@t, 'Seller')");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t, @t, 0)");
        }

        public void Dispose()
        {
            // Rows referencing a campaign, product, user or tenant go before it.
            Sql("DELETE FROM gym_campaigneligiblemember WHERE centerid = @t");
            Sql("DELETE FROM gym_reportrequest WHERE CenterID = @t");
            Sql("DELETE cp FROM gym_campaignproduct cp JOIN gym_campaign c ON c.Camp_CampaignId = cp.cp_CampaignId WHERE c.Camp_TenantId = @t");
            Sql("DELETE ap FROM gym_campaignadditionalpayment ap JOIN gym_campaign c ON c.Camp_CampaignId = ap.cap_CampaignId WHERE c.Camp_TenantId = @t");
            Sql("DELETE FROM gym_campaign WHERE Camp_TenantId = @t");
            Sql("DELETE FROM gym_product WHERE prod_tenantid = @t");
            Sql("DELETE FROM gym_package WHERE pack_tenantid = @t");
            Sql("DELETE FROM gym_billing WHERE Bill_TenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_tenantId = @t");
            Sql("DELETE FROM Users WHERE UserId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>
        /// This takes name/value pairs and builds a single row. The count must be even and no value
        /// may be null, since each value's GetType sets its column type.
        /// </summary>
        static DataTable Table(params object[] namesAndValues)
        {
            DataTable dt = new DataTable();
            for (int i = 0; i < namesAndValues.Length; i += 2) dt.Columns.Add((string)namesAndValues[i], namesAndValues[i + 1].GetType());
            dt.Rows.Add(Enumerable.Range(0, namesAndValues.Length / 2).Select(i => namesAndValues[2 * i + 1]).ToArray());
            return dt;
        }

        DataTable Products(params decimal[] productPackagePrice)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ProductId", typeof(int)); dt.Columns.Add("PackageId", typeof(int)); dt.Columns.Add("Price", typeof(decimal));
            for (int i = 0; i < productPackagePrice.Length; i += 3)
                dt.Rows.Add(tenant * 10 + (int)productPackagePrice[i], productPackagePrice[i + 1] == 0 ? 0 : tenant * 10 + (int)productPackagePrice[i + 1], productPackagePrice[i + 2]);
            return dt;
        }

        [Fact]
        public void CampaignScreen_CreateUpdateAndLists()
        {
            DataTable camp = Table("Camp_TenantId", tenant, "Camp_Name", "Summer", "Camp_Type", "Discount", "Camp_StartDate", DateTime.Today.AddDays(-1),
                "Camp_EndDate", DateTime.Today.AddDays(30), "Camp_Status", 1, "Camp_ShowOnWebsite", 1, "Camp_Centers", tenant + ",22100001",
                "Camp_Photo", "summer.jpg", "gender", "F", "minage", 18, "maxage", 40, "CustomerType", "", "CanBeSoldBy", "5,6", "Camp_CreatedBy", 5);
            DataTable extra = new DataTable();
            extra.Columns.Add("AdditionalPaymentId", typeof(int)); extra.Columns.Add("Price", typeof(decimal));
            extra.Rows.Add(9, 50m);
            int id;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                id = CampaignBLL.Insert_Campaign_New(camp, tran);
                // Three offers: the gym alone at 900, the gym in the package at 700, the pool in
                // the package at 600.
                CampaignBLL.InsertCampaignContractDetails(tran, Products(1, 0, 900, 1, 1, 700, 2, 1, 600), extra, id, tenant);
                tran.Commit();
            }
            Assert.True(id > 0);

            // User 5 is in CanBeSoldBy '5,6' and sees all three offers; user 7 sees none.
            DataTable offers = CampaignBLL.GetCampaignDetails_byCampaignId(tenant, id, "5");
            Assert.Equal("Gym 1M:900.00,Gym 1M:700.00,Pool 1M:600.00", string.Join(",", offers.Rows.Cast<DataRow>().Select(r => r["ProductName"] + ":" + r["CampaignPrice"])));
            Assert.Equal("Gym and pool", offers.Rows[1]["PackageName"]);
            Assert.Equal(0, CampaignBLL.GetCampaignDetails_byCampaignId(tenant, id, "7").Rows.Count);
            Assert.Equal(50m, Convert.ToDecimal(Sql("SELECT cap_Price FROM gym_campaignadditionalpayment WHERE cap_CampaignId = @p0", id)));

            DataSet running = CampaignBLL.GetCampaignBLL(tenant, null, "6");
            Assert.Equal("Summer", running.Tables[0].Rows[0]["Camp_Name"]);
            // The second table holds the campaign's three offer rows.
            Assert.Equal(3, running.Tables[1].Rows.Count);

            // Update: the new name, dates and centres, and only the pool product, now at 500.
            DataTable upd = Table("Camp_CampaignId", id, "Camp_TenantId", tenant, "Camp_Name", "Summer 2", "Camp_Type", "Discount",
                "Camp_StartDate", DateTime.Today.AddDays(1), "Camp_EndDate", DateTime.Today.AddDays(60), "Camp_Status", 1, "Camp_ShowOnWebsite", 0,
                "Camp_Centers", tenant.ToString(), "Camp_Photo", "summer2.jpg", "gender", "", "minage", 0, "maxage", 0, "CustomerType", "Member",
                "CanBeSoldBy", "", "Camp_UpdatedBy", 6);
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // Update returns the affected row count: 1 for the one campaign.
                Assert.Equal(1, CampaignBLL.Update_Campaign_New(upd, tran));
                // The delete also clears the additional payment, as the count of 0 below shows.
                // The null passes no extra payments to re-insert.
                CampaignBLL.CampaignContractLinkDelete(tran, new[] { new MySqlParameter("@CampaignID", id), new MySqlParameter("@TenantID", tenant) });
                CampaignBLL.InsertCampaignContractDetails(tran, Products(2, 0, 500), null, id, tenant);
                tran.Commit();
            }
            DataTable list = CampaignBLL.GetAll_Campaign_New(new[] { new MySqlParameter("@TenantID", tenant), new MySqlParameter("@Status", 1) });
            Assert.Equal(1, list.Rows.Count);
            Assert.Equal(new object[] { "Summer 2", tenant.ToString(), "summer2.jpg" }, new[] { list.Rows[0]["Camp_Name"], list.Rows[0]["Camp_Centers"], list.Rows[0]["Camp_Photo"] });
            // CanBeSoldBy is now empty, and user 7 sees the offer.
            Assert.Equal("Pool 1M:500.00", string.Join(",", CampaignBLL.GetCampaignDetails_byCampaignId(tenant, id, "7").Rows.Cast<DataRow>().Select(r => r["ProductName"] + ":" + r["CampaignPrice"])));
            Assert.Equal(0L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM gym_campaignadditionalpayment WHERE cap_CampaignId = @p0", id)));
            // The start date moved to tomorrow, so the campaign is no longer running.
            Assert.Equal(0, CampaignBLL.GetCampaignBLL(tenant, id.ToString(), null).Tables[0].Rows.Count);

            Assert.Equal("Seller", CampaignBLL.GetUserBLL("9", tenant.ToString()).Rows.Cast<DataRow>().Single()["UserName"]);
            DataTable items = CampaignBLL.GetAll_Product_New(new[] { new MySqlParameter("@TenantID", tenant) });
            // Products come before packages.
            Assert.Equal("product:Gym 1M,product:Pool 1M,package:Gym and pool", string.Join(",", items.Rows.Cast<DataRow>().Select(r => r["ItemType"] + ":" + r["Name"])));
        }

        [Fact]
        public void EligibleMembersReport_QueueProcessReadAndCancel()
        {
            DateTime dob = DateTime.Today.AddYears(-30);
            // Only Ann passes every rule: Bob fails on gender, and Cat is an Enquiry with no bill.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_Gender, meco_DateOfBirth, meco_Type, meco_MobileNo, meco_HostuserID) VALUES " +
                "(@t, @t, 'Ann', 'One', 'F', @p0, 'Member', '91111', '5'), (@t + 100000, @t, 'Bob', 'Two', 'M', @p0, 'Member', '92222', '5'), (@t + 200000, @t, 'Cat', 'Three', 'F', @p0, 'Enquiry', '93333', '6')", dob);
            Sql("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount) VALUES (@t, @t, 2000), (@t, @t + 100000, 2000)");
            Sql("INSERT INTO gym_campaign SET Camp_TenantId = @t, Camp_Name = 'Ladies', Camp_Status = 1, Camp_StartDate = @p0, Camp_EndDate = @p1, gender = 'F', CustomerType = 'Member', NoOfBills = 1",
                DateTime.Today, DateTime.Today.AddDays(10));
            int campaign = Convert.ToInt32(Sql("SELECT Camp_CampaignId FROM gym_campaign WHERE Camp_TenantId = @t"));
            string xml = "<report>@predefprm<campaignid>" + campaign + "</campaignid></report>";

            // Two identical requests are made. The second is cancelled, so only the first stays
            // queued.
            int request = CampaignBLL.FunSaveEligibleCampaignForMemberRequestInsert(DateTime.Now, 5, tenant, xml, 1);
            int other = CampaignBLL.FunSaveEligibleCampaignForMemberRequestInsert(DateTime.Now, 5, tenant, xml, 1);
            CampaignBLL.FunCancelReportRequest(other);
            DataTable queued = CampaignBLL.FunGetCampaignRequests(0, tenant, campaign, null);
            Assert.Equal(request, Convert.ToInt32(queued.Rows.Cast<DataRow>().Single()["RequestID"]));
            Assert.Equal(campaign.ToString(), queued.Rows[0]["CampaignID"]);

            CampaignBLL.FunProcessEligibleCampaignForMemberRequest(tenant);

            DataTable members = CampaignBLL.FunGetGeneratedEligibleMembeForCampaign(request, 0, null);
            Assert.Equal("Ann One 91111 Member 5", string.Join(";", members.Rows.Cast<DataRow>().Select(r => r["firstname"] + " " + r["lastname"] + " " + r["mobile"] + " " + r["clienttype"] + " " + r["clientrep"])));
            Assert.Equal(tenant, Convert.ToInt32(members.Rows[0]["memberid"]));
            // After processing, status 0 is empty, status 1 holds the processed request and status
            // 2 the cancelled one.
            Assert.Equal(0, CampaignBLL.FunGetCampaignRequests(0, tenant, campaign, null).Rows.Count);
            Assert.Equal(request, Convert.ToInt32(CampaignBLL.FunGetCampaignRequests(1, tenant, campaign, xml).Rows[0]["RequestID"]));
            Assert.Equal(other, Convert.ToInt32(CampaignBLL.FunGetCampaignRequests(2, tenant, campaign, null).Rows[0]["RequestID"]));
        }
    

        [Fact]
        public void ValidateCampaign_CollectsEveryRuleTheMemberFails()
        {
            // Ann, female and 50, fails gender, age 18-30 and the document rule of 'Young men',
            // but meets 'Members'.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_Gender, meco_DateOfBirth, meco_Type) VALUES (@t, @t, 'Ann', 'F', @p0, 'Member')", DateTime.Today.AddYears(-50));
            Sql("INSERT INTO gym_campaign SET Camp_TenantId = @t, Camp_Name = 'Young men', Camp_Status = 1, Camp_StartDate = @p0, Camp_EndDate = @p0, gender = 'M', minage = 18, maxage = 30, RequiredDocs = '4'", DateTime.Today);
            Sql("INSERT INTO gym_campaign SET Camp_TenantId = @t, Camp_Name = 'Members', Camp_Status = 1, Camp_StartDate = @p0, Camp_EndDate = @p0, CustomerType = 'Member'", DateTime.Today);
            // This campaign has no dates and is stopped, yet Get_Campaign_all_new still lists it.
            Sql("INSERT INTO gym_campaign SET Camp_TenantId = @t, Camp_Name = 'Stopped', Camp_Status = 0");
            DataTable all = CampaignBLL.Get_Campaign_all_new(null, tenant, null);
            Assert.Equal("Young men,Members,Stopped", string.Join(",", all.Rows.Cast<DataRow>().Select(r => r["Camp_Name"])));

            DataTable member = null;
            System.Collections.ArrayList errors = CampaignBLL.FunValidateCampaign(Convert.ToInt32(all.Rows[0]["Camp_CampaignId"]), tenant, tenant, ref member);
            // Errors follow the rule order: gender, age, then documents, the last as a full
            // sentence.
            Assert.Equal(new object[] { "gender", "age", "Insufficient required documents." }, errors.ToArray());
            // The member row comes back through ref.
            Assert.Equal(tenant, Convert.ToInt32(member.Rows[0]["meco_Commonid"]));
            Assert.Empty(CampaignBLL.FunValidateCampaign(Convert.ToInt32(all.Rows[1]["Camp_CampaignId"]), tenant, tenant, ref member));
        }
    }
}
