using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's TableParameters for login, the user's clubs, centre selection and quick search, sent to 009's
    /// data access as the pages send them: a company (id = first club) with two clubs a user reaches, and members.
    /// </summary>
    public class LoginCentresTests : IDisposable
    {
        /// <summary>
        /// The ids are fixed, not random, so every table touched here is cleaned by Dispose.
        /// </summary>
        const int tenant = 20500100, user = tenant + 2;

        public LoginCentresTests()
        {
            // Clears rows left by a run that stopped before Dispose, so the inserts do not
            // collide.
            Dispose();
            Scalar("INSERT INTO Company (comp_CompanyId, comp_Name, comp_Status) VALUES (@p0, 'Fit Co', '1')", tenant);
            // Beta Club has status '0'. The login club list filters on status "1" and shows only
            // Alpha, while centre selection with an empty status shows both.
            Scalar("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_Name, tent_CompanyId, tent_status) VALUES (@p0, 'Alpha Club', 'Alpha Club', @p0, '1'), (@p0 + 1, 'Beta Club', 'Beta Club', @p0, '0')", tenant);
            Scalar("INSERT INTO Users (UserId, UserName, User_Logon, CompanyId, user_password, user_status) VALUES (@p0, 'Ann Lee', 'ann', @p1, 'secret', 1)", user, tenant);
            Scalar("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@p0, @p1, 1), (@p0, @p1 + 1, 1)", user, tenant);
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo) VALUES " +
                "(@p0, @p0, 'Zoe', 'Hart', '9100000001'), (@p0 + 1, @p0, 'Adam', 'Hart', '9100000002'), (@p0 + 2, @p0 + 1, 'Hal', 'Hart', '9100000003')", tenant);
        }

        public void Dispose()
        {
            // Deletes members and access links before the user, tenants and company they point to.
            Scalar("DELETE FROM gym_memberCommon WHERE meco_tenantId IN (@p0, @p0 + 1)", tenant);
            Scalar("DELETE FROM UserTenantAccessLink WHERE utal_userId = @p0", user);
            Scalar("DELETE FROM Users WHERE UserId = @p0", user);
            Scalar("DELETE FROM tenant WHERE tent_tenantId IN (@p0, @p0 + 1)", tenant);
            Scalar("DELETE FROM Company WHERE comp_CompanyId = @p0", tenant);
        }

        static string[] Col(DataTable dt, string col) { return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[col])).ToArray(); }

        /// <summary>The login finds the user by company and password (a wrong password finds none); his active clubs follow.</summary>
        [Fact]
        public void Login_ValidatedByPassword_ThenTheUsersClubs()
        {
            TableParameters login = new TableParameters { User_ValidateLogin_username = "ann", User_ValidateLogin_companyid = tenant, User_ValidateLogin_password = "secret" };
            Assert.Equal(new[] { user.ToString() }, Col(AldeRix.VelneVik.Users.Users_GetByCompany(login.User_ValidateLogin()), "user_userId"));
            login.User_ValidateLogin_password = "wrong";
            Assert.Empty(AldeRix.VelneVik.Users.Users_GetByCompany(login.User_ValidateLogin()).Rows);

            // Tenant_Status "1" keeps only the active clubs, and an empty Company_Status leaves
            // companies unfiltered.
            TableParameters list = new TableParameters { User_ValidateLogin_strcompanyid = tenant.ToString(), TimeStamp_userId = user, Tenant_Status = "1", Company_Status = "" };
            Assert.Equal(new[] { "Alpha Club" }, Col(FFDataLayer.Company.Company_GetALLTenantUsersWise(list.User_tenantList()), "tent_TenantName"));
        }

        /// <summary>The centres the user may select (filters off with -1, sorted back to front), and the quick search over their members.</summary>
        [Fact]
        public void CentreSelection_AndQuickSearch_OverTheUsersClubs()
        {
            TableParameters centres = new TableParameters { Timestamp_companyid = tenant, TimeStamp_userId = user, Company_Status = "", Tenant_Status = "",
                pagesorting = "DESC", pagemode = "", PageIndex = 1, PageSize = 10, Purpose = "", CentAccountManager = "-1", CentCountry = "-1", CentCity = "-1", Location = "-1" };
            Assert.Equal(new[] { "Beta Club", "Alpha Club" }, Col(FFDataLayer.CenterSelection.Company_GetALLTenantUsersWise(centres.CenterSelection()).Tables[0], "tent_TenantName"));

            // A page of one row from index 1 returns a single member, while TotalRows counts all
            // three Harts across both clubs.
            TableParameters search = new TableParameters { CenterHeader_UserId = user.ToString(), CenterHeader_ColumnValue = "Hart", CenterHeader_StartRowIndex = 1, CenterHeader_MaximumRows = 1 };
            DataSet found = AldeRix.VelneVik.CenterHeaderDAL.QuickSearch_Filter(search.CenterHeader_QuickSearch());
            Assert.Equal(new[] { "Hal Hart" }, Col(found.Tables[0], "meco_Name"));
            Assert.Equal(3, Convert.ToInt32(found.Tables[1].Rows[0]["TotalRows"]));
        }
    }
}
