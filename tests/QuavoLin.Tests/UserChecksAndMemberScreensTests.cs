using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;
using static QuavoLin.Tests.TestDb;
using Common = AldeRix.QuavoLin.Common;
using Users = AldeRix.QuavoLin.Users;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's user checks (forgot password, post key, master log, the login's password) and member screens
    /// (duplicate mobile, masters and nationality drop-downs, revised quick search, home club, card
    /// payment-mode setting) on MariaDB: a company (id = club, 31000200) with a second club, an active user
    /// (t + 5), an inactive one (t + 6) and two members sharing a mobile number.
    /// </summary>
    public class UserChecksAndMemberScreensTests : IDisposable
    {
        /// <summary>
        /// The company id is fixed, so rows left by an earlier run would clash with these inserts.
        /// </summary>
        const int tenant = 31000200, user = tenant + 5;

        public UserChecksAndMemberScreensTests()
        {
            // Clearing first lets the inserts below start from no rows for this company.
            Dispose();
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name) VALUES (@t, 'Fit Co')");
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId, tent_Timezone) VALUES (@t, 'Alpha Club', @t, 'UTC'), (@t + 1, 'Beta Club', @t, 'UTC')");
            // Ann is active with password "Pw1" and Bob is inactive. The login test relies on the
            // capital letter.
            Sql("INSERT INTO Users (UserId, UserName, User_Logon, CompanyId, user_password, user_emailid, user_status) VALUES " +
                "(@t + 5, 'Ann Lee', 'ann', @t, 'Pw1', 'ann@fit.co', 1), (@t + 6, 'Bob Ray', 'bob', @t, 'pw2', 'bob@fit.co', 0)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 5, @t, 1)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_Type) VALUES " +
                "(@t, @t, 'Zoe', 'Hart', '9131000200', 'Member'), (@t + 1, @t, 'Adam', 'Hart', '9131000200', 'Enquiry'), (@t + 2, @t, 'Hal', 'Ray', '9131000202', 'Member')");
            Sql("INSERT INTO gym_Parameters (PRM_TenantID, PRM_Class, PRM_Value, PRM_TEXT, prm_Status) VALUES " +
                "(@t, 'src_enquiry', 'walkin', 'Walk in', 'Active'), (@t, 'occupation', 'doctor', 'Doctor', 'Active'), (@t, 'bloodgrp', 'A+', 'A+', 'Active')");
            // The country with Coma_Status 0 must not appear among the nationalities.
            Sql("INSERT INTO CountryMaster (Coma_Id, Coma_Name, Coma_Status, Coma_Nationality) VALUES (@t, 'Oman', 1, 'Omani-31'), (@t + 1, 'Gone', 0, 'Gone-31')");
        }

        public void Dispose()
        {
            // Another test may have left an HttpContext set, and it must not leak into the next
            // one.
            HttpContext.Current = null;
            foreach (string t in new[] { "UserTimeStamp WHERE companyid = @t", "Users_PostKey WHERE CompanyId = @t", "MasterLog WHERE TenantId = @t",
                "gym_creditdebitsetting WHERE tenantid = @t", "gym_memberproductinfo WHERE Mepi_MemberId = @t", "CountryMaster WHERE Coma_Id IN (@t, @t + 1)",
                "gym_Parameters WHERE PRM_TenantID = @t", "gym_memberCommon WHERE meco_tenantId = @t", "UserTenantAccessLink WHERE utal_userId = @t + 5",
                "Users WHERE CompanyId = @t", "tenant WHERE tent_tenantId IN (@t, @t + 1)", "Company WHERE comp_CompanyId = @t" })
                Sql("DELETE FROM " + t);
        }

        static object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        [Fact]
        public void ForgotPassword_PostKey_AndMasterLog()
        {
            // A match needs both the logon and the email. The inactive user gets no row even with
            // matching details.
            Assert.Equal(new[] { "Ann Lee" }, Col(Users.ValidateUserDetails(P("@companyid", tenant, "@user_Logon", "ann", "@user_emailid", "ann@fit.co")).Tables[0], "UserName"));
            Assert.Empty(Users.ValidateUserDetails(P("@companyid", tenant, "@user_Logon", "ann", "@user_emailid", "bob@fit.co")).Tables[0].Rows);
            Assert.Empty(Users.ValidateUserDetails(P("@companyid", tenant, "@user_Logon", "bob", "@user_emailid", "bob@fit.co")).Tables[0].Rows);

            // A post key is issued only for a user of this company, and it verifies once and only
            // for its own user.
            string key = Convert.ToString(Users.validatePostMethod(P("@userid", user, "@companyid", tenant)).Tables[0].Rows[0]["PostKey"]);
            Assert.Empty(Users.validatePostMethod(P("@userid", user + 1, "@companyid", tenant)).Tables[0].Rows);
            Assert.Empty(Users.verifyPostMethodkey(P("@userid", user + 1, "@postkey", key)).Tables[0].Rows);
            Assert.Single(Users.verifyPostMethodkey(P("@userid", user, "@postkey", key)).Tables[0].Rows);
            Assert.Empty(Users.verifyPostMethodkey(P("@userid", user, "@postkey", key)).Tables[0].Rows);

            // One row is written to the master log.
            Assert.Equal(1, Users.ManageMasterLog(P("@tenantid", tenant, "@userid", user, "@mastername", "gym_Parameters", "@masterid", "7", "@action", "Update", "@details", "occupation")));
            Assert.Equal("gym_Parameters|Update", Sql("SELECT CONCAT(MasterName, '|', Action) FROM MasterLog WHERE TenantId = @t AND UserId = @t + 5"));
        }

        [Fact]
        public void Login_RefusesThePasswordInOtherLetterCase()
        {
            DataTable dt = null;
            ErrorCodes error;
            var odata = new Dictionary<string, object> { { "username", "ann" }, { "companyid", tenant }, { "password", "pw1" }, { "ipaddress", "127.0.0.1" } };
            // The same letters in a different case are refused, so the password check is
            // case-sensitive.
            Assert.False(new Users().Validatelogin(odata, ref dt, out error));
            odata["password"] = "Pw1";
            Assert.True(new Users().Validatelogin(odata, ref dt, out error));
        }

        [Fact]
        public void MemberScreens_DuplicateMobileMastersNationalityQuickSearchHomeClubAndCardSetting()
        {
            // The given member is left out of the duplicate check. Zoe's mobile matches only Adam,
            // while Hal's number is unique.
            Assert.Equal(new[] { "Adam" }, Col(MemberCommonBLL.CheckDuplicateMobileNoChanged(tenant, Convert.ToString(tenant)).Tables[0], "meco_FirstName"));
            Assert.Empty(MemberCommonBLL.CheckDuplicateMobileNoChanged(tenant, Convert.ToString(tenant + 2)).Tables[0].Rows);

            // Only the requested classes come back, ordered by class, not in the order asked.
            Assert.Equal(new[] { "occupation", "src_enquiry" }, Col(new MemberCommonBLL().GetMasters(Convert.ToString(tenant), "src_enquiry, occupation"), "PRM_Class"));
            // Populate_MasterDropDown builds the nationality drop-down from this list, but its "~/" resource
            // path is refused by Mono's HttpContext.GetLocalResourceObject, so the list is read as it reads it.
            string[] nationalities = Col(MemberCommonDAL.nationality_getAll(), "coma_nationality");
            Assert.Contains("Omani-31", nationalities);
            Assert.DoesNotContain("Gone-31", nationalities);

            DataSet found = new CenterHeaderBLL().QuickSearch_Filter_revised_MemberData(P("@TenantId", tenant, "@ColumnName", "meco_MobileNo", "@ColumnValue", "9131000200", "@SortOrder", "DESC"));
            // Only the two members with this mobile match, and DESC puts Zoe Hart before Adam
            // Hart.
            Assert.Equal(new[] { "Zoe Hart", "Adam Hart" }, Col(found.Tables[0], "meco_Name"));

            // With products of these statuses only, the home club is the second club. A status-1
            // product added below at the first club takes over.
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status, Mepi_ExpiryDate) VALUES (@t, @t, 1, 2, '2026-12-31'), (@t + 1, @t, 1, 5, '2026-06-30')");
            using (MySqlConnection con = DataProvider.GetConnection())
                Assert.Equal(tenant + 1, new Common().GethomeclubId(tenant, con));
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status) VALUES (@t, @t, 1, 1)");
            using (MySqlTransaction tran = DataProvider.GetTransaction())
                Assert.Equal(tenant, new Common().GethomeclubId(tenant, tran));

            // The JSON flags map onto the setting's fields. A payment mode with no row gives null.
            Sql("INSERT INTO gym_creditdebitsetting (tenantid, settingfor, setting) VALUES (@t, 'credit', '{\"amt\":true,\"bankname\":false,\"authcode\":true}')");
            CreditDebitPaymentMode mode = Common.getCreditDebitPaymentModeSetting(tenant, "credit");
            Assert.True(mode.amt && mode.authcode && !mode.bankname);
            Assert.Null(Common.getCreditDebitPaymentModeSetting(tenant, "debit"));
        }
    }
}
