using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// CampaignBLL's job on MariaDB: the campaigns a member is eligible for when buying (used by billing and
    /// by the web shop's catalogue). Each test works on a tenant of its own.
    /// </summary>
    public class CampaignBLLTests : IDisposable
    {
        readonly int tenant, member;
        static readonly Random rnd = new Random();

        public CampaignBLLTests()
        {
            lock (rnd) tenant = 600000 + rnd.Next(300000);
            member = tenant;
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_Gender, meco_DateOfBirth, meco_Type, meco_clienttype) VALUES (@t, @t, 'Ann', 'F', @p0, 'Member', 'corporate~Acme')",
                DateTime.Today.AddYears(-25).AddDays(-1));
        }

        public void Dispose()
        {
            Sql("DELETE cp FROM gym_campaignproduct cp JOIN gym_campaign c ON c.Camp_CampaignId = cp.cp_CampaignId WHERE c.Camp_TenantId = @t");
            Sql("DELETE FROM gym_campaign WHERE Camp_TenantId = @t");
            Sql("DELETE FROM gym_billing WHERE Bill_TenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            Sql("DELETE FROM gym_membersurvey WHERE MemberID = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
        }

        void Sql(string sql, params object[] values) { TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>A campaign running from yesterday to tomorrow with the given rule columns set.</summary>
        void Campaign(string name, string rules = "", int fromDays = -1, int toDays = 1)
        {
            Sql("INSERT INTO gym_campaign SET Camp_TenantId = @t, Camp_Name = @p0, Camp_Status = 1, Camp_StartDate = @p1, Camp_EndDate = @p2" + rules,
                name, DateTime.Today.AddDays(fromDays), DateTime.Today.AddDays(toDays));
        }

        Dictionary<string, int> Eligible(int userId = 0)
        {
            DataTable dt = CampaignBLL.FunGetElligibleCampaigns(DateTime.Today, userId, member, tenant, null, tenant);
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (DataRow dr in dt.Rows) result.Add(Convert.ToString(dr["Camp_Name"]), Convert.ToInt32(dr["IsValid"]));
            return result;
        }

        [Fact]
        public void EligibleCampaigns_RunningOnes_EligibleFirst()
        {
            Campaign("Men only", ", gender = 'M'");
            Campaign("Ladies", ", gender = 'F', minage = 18, maxage = 30");
            Campaign("Over", "", -10, -1);
            Campaign("Next month", "", 30, 60);

            DataTable dt = CampaignBLL.FunGetElligibleCampaigns(DateTime.Today, 0, member, tenant, null, tenant);

            Assert.Equal(new[] { "Ladies", "Men only" }, new[] { dt.Rows[0]["Camp_Name"], dt.Rows[1]["Camp_Name"] });
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(0, Convert.ToInt32(dt.Rows[0]["IsValid"]));
            Assert.Equal(1, Convert.ToInt32(dt.Rows[1]["IsValid"]));
        }

        [Fact]
        public void EligibleCampaigns_CheckMemberHistoryDocumentsAndClientType()
        {
            Sql("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount) VALUES (@t, @t, 3000)");
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ProdType, Mepi_ActivationDate) VALUES (@t, @t, 1, 2, @p0)", DateTime.Today.AddDays(-100));
            Sql("INSERT INTO gym_membersurvey (MemberID, SurveyID) VALUES (@t, 7)");
            Campaign("Loyal", ", CustomerType = 'Member', NoOfBills = 1, MinRevenue = 1000, MaxRevenue = 5000, ProductType = 2, MinMemberSince = 90, MaxMemberSince = 365");
            Campaign("Two bills", ", CustomerType = 'Member', NoOfBills = 2");
            Campaign("Trial only", ", CustomerType = 'Trial'");
            Campaign("Old members", ", ProductType = 2, MinMemberSince = 365, MaxMemberSince = 999");
            Campaign("Other product", ", ProductType = 3, MinMemberSince = 1, MaxMemberSince = 999");
            Campaign("Big spenders", ", MinRevenue = 5000, MaxRevenue = 99999");
            Campaign("Docs", ", RequiredDocs = '5,7'");
            Campaign("Docs missing", ", RequiredDocs = '5,6'");
            Campaign("Acme staff", ", clienttype = 'Corporate', clienttypecorporate = 'Foo,acme'");
            Campaign("Walk-ins", ", clienttype = 'Individual'");
            Campaign("Sold by 5", ", CanBeSoldBy = '5,6'");

            Dictionary<string, int> valid = Eligible();
            Assert.Equal(0, valid["Loyal"]);
            Assert.Equal(1, valid["Two bills"]);
            Assert.Equal(1, valid["Trial only"]);
            Assert.Equal(1, valid["Old members"]);
            Assert.Equal(1, valid["Other product"]);
            Assert.Equal(1, valid["Big spenders"]);
            Assert.Equal(0, valid["Docs"]);
            Assert.Equal(1, valid["Docs missing"]);
            Assert.Equal(0, valid["Acme staff"]);
            Assert.Equal(1, valid["Walk-ins"]);

            Assert.False(Eligible(7).ContainsKey("Sold by 5"));
            Assert.True(Eligible(5).ContainsKey("Sold by 5"));
        }
    
        [Fact]
        public void CampaignSearch_FiltersOnNameStatusAndOfferedProduct()
        {
            Campaign("Summer gym", ", Camp_Type = 'Discount'");
            Campaign("Summer pool", ", Camp_Type = 'Discount'");
            Campaign("Winter gym", ", Camp_Type = 'Discount'");
            Sql("UPDATE gym_campaign SET Camp_Status = 0 WHERE Camp_TenantId = @t AND Camp_Name = 'Winter gym'");
            Sql("INSERT INTO gym_campaignproduct (cp_CampaignId, cp_ProductId, cp_Price) SELECT c.Camp_CampaignId, 77, 500 FROM gym_campaign c WHERE c.Camp_TenantId = @t AND c.Camp_Name LIKE '%gym'");

            Func<DataTable, string> names = dt => string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["Camp_Name"]));
            Assert.Equal("Summer pool,Summer gym", names(CampaignBLL.getCampaignSearch_New(tenant.ToString(), "Discount", "Summer", null, null, null, null, "1", "search")));
            Assert.Equal("Summer gym", names(CampaignBLL.getCampaignSearch_New(tenant.ToString(), null, null, null, "5,77", null, "", "1", "search")));
            Assert.Equal("Winter gym", names(CampaignBLL.getCampaignSearch_New(tenant.ToString(), null, "gym", null, null, null, null, "0", "search")));
        }

        [Fact]
        public void EligibilityRequestLookup_GivesItsConnectionBack()
        {
            Func<long> open = () => Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE DB = DATABASE()", null));
            CampaignBLL.FunGetEligibleCampaignForMemberRequest(tenant, null);
            long before = open();
            for (int i = 0; i < 5; i++) CampaignBLL.FunGetEligibleCampaignForMemberRequest(tenant, null);
            Assert.Equal(before, open());
        }
    }
}
