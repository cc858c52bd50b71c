using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using AldeRix.QuavoLin.Helper;
using Xunit;
using static QuavoLin.Tests.TestDb;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's centre and company jobs on MariaDB: a company (id = first club) with two clubs, a user who reaches
    /// the first and an inactive second, and three members.
    /// </summary>
    public class CentresCompanyTests : IDisposable
    {
        const int tenant = 21000200, tenant2 = 21000201, user = 21000202;

        public CentresCompanyTests()
        {
            // Clears rows a run that stopped early left behind, since the ids are fixed.
            Dispose();
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name) VALUES (@t, 'Fit Co')");
            // Beta has no timezone, no account manager and status 0; the user manages Alpha only.
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId, tent_Timezone, tent_City, tent_AccountManager, tent_status) VALUES " +
                "(@t, 'Alpha Club', @t, 'Asia/Muscat', 'Muscat', @t + 2, 1), (@t + 1, 'Beta Club', @t, NULL, 'Sohar', NULL, 0)");
            Sql("INSERT INTO Users (UserId, UserName, CompanyId, user_status) VALUES (@t + 2, 'Ann Lee', @t, 1)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 2, @t, 1), (@t + 2, @t + 1, 1)");
            // All three are named Hart; Hal is Beta's member, Adam an enquiry.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_Type) VALUES " +
                "(@t, @t, 'Zoe', 'Hart', '9100000001', 'Member'), (@t + 1, @t, 'Adam', 'Hart', '9100000002', 'Enquiry'), (@t + 2, @t + 1, 'Hal', 'Hart', '9100000003', 'Member')");
        }

        public void Dispose()
        {
            Sql("DELETE FROM MembershipTemplateAccess WHERE TenantId IN (@t, @t + 1)");
            Sql("DELETE FROM MembershipTemplate WHERE CompanyId = @t");
            Sql("DELETE FROM gym_Parameters WHERE PRM_TenantID = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId IN (@t, @t + 1)");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_userId = @t + 2");
            Sql("DELETE FROM Users WHERE UserId = @t + 2");
            Sql("DELETE FROM tenant WHERE tent_tenantId IN (@t, @t + 1)");
            Sql("DELETE FROM Company WHERE comp_CompanyId = @t");
        }

        static void Sql(string sql) { TestDb.Scalar(sql, null, "@t", tenant); }

        [Fact]
        public void QuickSearch_FindsTheUsersMembersByNameOrMobile_SortedAndPaged()
        {
            // Empty TenantId searches every club the user reaches; by name the three are Adam,
            // Hal, Zoe, so row index 1 with one row gives Hal, while TotalRows still counts all 3.
            var odata = new Dictionary<string, object> { { "TenantId", "" }, { "UserId", user }, { "ColumnName", "" }, { "ColumnValue", "Hart" },
                { "SortColumn", "" }, { "SortOrder", "" }, { "StartRowIndex", 1 }, { "MaximumRows", 1 } };
            DataSet ds = new CenterHeaderBLL().QuickSearch_Filter(odata);
            Assert.Equal(new[] { "Hal Hart" }, Col(ds.Tables[0], "meco_Name"));
            Assert.Equal(3, Convert.ToInt32(ds.Tables[1].Rows[0]["TotalRows"]));

            // MaximumRows 0 does not cap the result at zero rows, as this and the next assert
            // show.
            odata["TenantId"] = tenant; odata["ColumnName"] = "meco_MobileNo"; odata["ColumnValue"] = "0002"; odata["StartRowIndex"] = 0; odata["MaximumRows"] = 0;
            Assert.Equal(new[] { "Adam Hart" }, Col(new CenterHeaderBLL().QuickSearch_Filter_revised(odata).Tables[0], "meco_Name"));
            odata["ColumnValue"] = ""; odata["SortOrder"] = "DESC";
            // With TenantId set to Alpha, Hal drops out; DESC puts Zoe first.
            Assert.Equal(new[] { "Zoe Hart", "Adam Hart" }, Col(new CenterHeaderBLL().QuickSearch_Filter_Inner(odata).Tables[0], "meco_Name"));
        }

        [Fact]
        public void CentreSelection_GivesTheClubsTheUserReaches_ByFilterAndStatus()
        {
            // "-1" leaves account manager, country, city, location and club unfiltered.
            var odata = new Dictionary<string, object> { { "companyid", tenant }, { "userId", user }, { "tenantid", -1 }, { "Company_Status", "" }, { "Tenant_Status", "" },
                { "pagesorting", "DESC" }, { "pagemode", "" }, { "PageIndex", 1 }, { "PageSize", 10 }, { "Purpose", "" },
                { "AccountManager", "-1" }, { "Country", "-1" }, { "City", "-1" }, { "Location", "-1" } };
            CenterSelection cs = new CenterSelection();
            Assert.Equal(new[] { "Beta Club", "Alpha Club" }, Col(cs.CenterSearch_GetAccountManager(odata).Tables[0], "tent_TenantName"));
            Assert.Equal(new[] { "Alpha Club", "Beta Club" }, Col(cs.UsersCenter_GetAll(odata).Tables[0], "tent_TenantName"));
            // Status "1" drops Beta, which was inserted with status 0.
            odata["Tenant_Status"] = "1";
            Assert.Equal(new[] { "Alpha Club" }, Col(cs.UsersCenter_GetAll(odata).Tables[0], "tent_TenantName"));
            // The account manager goes as the user id in text; only Alpha has one.
            odata["Tenant_Status"] = ""; odata["AccountManager"] = Convert.ToString(user);
            Assert.Equal(new[] { "Alpha Club" }, Col(cs.CenterSearch_GetAccountManager(odata).Tables[0], "tent_TenantName"));
            odata["AccountManager"] = "-1"; odata["tenantid"] = tenant2;
            Assert.Equal(new[] { "Beta Club" }, Col(cs.CenterSearch_MCR(odata).Tables[0], "tent_TenantName"));
        }

        [Fact]
        public void ClubAccess_GivesTheCompanysClubsOfTheUser()
        {
            // The inactive Beta is still listed by this call.
            DataTable dt = new CentralizedClub().UserClubAccess(new Dictionary<string, object> { { "userid", user }, { "userstatus", "1" }, { "tenantId", tenant } });
            Assert.Equal(new[] { "Alpha Club", "Beta Club" }, Col(dt, "tent_TenantName"));

            // With company status "1" and no company id, only Alpha comes back.
            var odata = new Dictionary<string, object> { { "companyid", null }, { "userid", user }, { "tenantstatus", "" }, { "companystatus", "1" } };
            Assert.Equal(new[] { "Alpha Club" }, Col(new Company().UserClubAccess(odata), "tent_TenantName"));
        }

        [Fact]
        public void MembershipTemplates_AndTheirAccessByClubAndCompany()
        {
            // Gold has two active options; Old is an inactive otp row, status 0.
            Sql("INSERT INTO MembershipTemplate (TemplateId, CompanyId, TemplateName, OptionName, OptionValue, status) VALUES " +
                "(@t, @t, 'Gold', 'otp', 'yes', 1), (@t + 1, @t, 'Gold', 'freeze', 'yes', 1), (@t + 2, @t, 'Old', 'otp', 'no', 0)");
            Sql("INSERT INTO MembershipTemplateAccess (TemplateId, TenantId) VALUES (@t, @t), (@t + 1, @t)");

            // Gold's options come back sorted by name.
            Assert.Equal(new[] { "freeze", "otp" }, Col(Company.FunGetMembershipTemplates("Gold", tenant, null, " "), "OptionName"));
            // Status 0 with option "otp" picks Old's "no", not Gold's "yes".
            Assert.Equal(new[] { "no" }, Col(Company.FunGetMembershipTemplates(null, tenant, 0, "otp"), "OptionValue"));
            Assert.Equal(new[] { "yes" }, Col(Company.FunGetMembershipTemplateAccess(tenant, "otp"), "OptionValue"));
            // Beta has no MembershipTemplateAccess row, so it gets nothing.
            Assert.Empty(Company.FunGetMembershipTemplateAccess(tenant2, "otp").Rows);
            Assert.Equal(new[] { "yes" }, Col(Company.FunGetMembershipTemplateAccess_CompanyLevel(tenant, "otp"), "OptionValue"));
        }

        [Fact]
        public void Tenants_ParametersAndTheClubsTime()
        {
            Assert.Equal(new[] { "Alpha Club" }, Col(TenantBLL_MELLANIA.Gym_Tenant_GetAll(0, "Alp", tenant, null), "tent_TenantName"));
            Assert.Equal(new[] { "Alpha Club", "Beta Club" }, Col(TenantBLL_MELLANIA.Gym_Tenant_GetAll(0, null, tenant, null), "tent_TenantName"));

            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_TEXT, PRM_Value, PRM_TenantID, prm_Status) VALUES ('Source', 'Walk-in', 'W', @t, 'Active')");
            Gym_ParametersBLL p = new Gym_ParametersBLL();
            p.Prm_Class = "Source"; p.Prm_Tenantid = tenant;
            using (var r = p.Gym_Global_Variables_Get())
            {
                Assert.True(r.Read());
                Assert.Equal("W", r["prm_value"]);
            }

            // Beta's NULL timezone falls back to India Standard Time.
            Assert.Equal("Asia/Muscat", TimeZoneConverter.GetTenantTimeZone(tenant));
            Assert.Equal("India Standard Time", TimeZoneConverter.GetTenantTimeZone(tenant2));
            // Muscat is UTC+4 with no daylight saving, so the offset holds all year.
            Assert.Equal(TimeSpan.FromHours(4), TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(tenant)).Offset);
        }
    }
}
