using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006 Users on MariaDB as the back office's login and account pages call it: one company (id = tenant)
    /// with one club, an active user and an inactive one.
    /// </summary>
    public class UsersTests : IDisposable
    {
        /// <summary>
        /// The company id equals the tenant id, and the two users are tenant + 1 (active) and
        /// tenant + 2 (inactive). Because the ids are fixed, runs of this class must not overlap.
        /// </summary>
        const int tenant = 21000100, active = 21000101, inactive = 21000102;

        public UsersTests()
        {
            // Clears rows left by a run that stopped before its Dispose; otherwise the inserts
            // below would collide on the fixed ids.
            Dispose();
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_CompanyId, tent_IPAddress) VALUES (@t, 'Asia/Kolkata', @t, '10.0.0.9')");
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name, comp_HostHeader) VALUES (@t, 'Fit Co', 'fitco.example.org')");
            // Status 1 is active and 0 inactive. Passwords are stored as given, and a NULL ip
            // setting means no address rule, so any address logs in.
            Sql("INSERT INTO Users (UserId, UserName, User_Logon, CompanyId, user_password, user_status, user_FirstName, user_lastName, user_ipSetting) VALUES " +
                "(@t + 1, 'Ann Lee', 'ann', @t, 'pw1', 1, 'Ann', 'Lee', NULL), (@t + 2, 'Bob Ray', 'bob', @t, 'pw2', 0, 'Bob', 'Ray', NULL)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 1, @t, 1), (@t + 2, @t, 1)");
            // Only the active user may take appointments, which splits the two appointment lists
            // in the test below.
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, CantakeAppointment) VALUES (@t + 1, @t, 1), (@t + 2, @t, 0)");
        }

        /// <summary>
        /// Rows that refer to a user, company or tenant are removed before that row itself. This
        /// includes the UserTimeStamp rows the logins write.
        /// </summary>
        public void Dispose()
        {
            Sql("DELETE FROM UserTimeStamp WHERE companyid = @t");
            Sql("DELETE FROM User_Images WHERE CompanyId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_tenantId = @t");
            Sql("DELETE FROM Users WHERE CompanyId = @t");
            Sql("DELETE FROM Company WHERE comp_CompanyId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        static object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        static void Sql(string sql) { Scalar(sql); }

        /// <summary>
        /// Builds the dictionary the login page sends; companyid carries the tenant. dt starts null
        /// and is filled through the ref argument.
        /// </summary>
        static bool Login(string user, string password, string ip, out ErrorCodes error, out DataTable dt)
        {
            dt = null;
            IDictionary<string, object> odata = new Dictionary<string, object> {
                { "username", user }, { "companyid", tenant }, { "password", password }, { "ipaddress", ip } };
            return new Users().Validatelogin(odata, ref dt, out error);
        }

        [Fact]
        public void Login_GrantsTheActiveUserAndLogsTheAttempt()
        {
            ErrorCodes error; DataTable dt;
            Assert.True(Login("ann", "pw1", "192.168.1.5", out error, out dt));

            Assert.Equal(ErrorCodes.Success, error);
            Assert.Equal(active, Convert.ToInt32(dt.Rows[0]["user_userId"]));
            Assert.Equal("Fit Co", dt.Rows[0]["Comp_Name"]);
            // A granted login writes one UserTimeStamp row holding the user's name, the message
            // and the caller's address.
            Assert.Equal("Ann Lee|Access Granted|192.168.1.5", Scalar("SELECT CONCAT(UserName, '|', Message, '|', IP_Address) FROM UserTimeStamp WHERE companyid = @t AND UserId = @t + 1"));
        }

        [Fact]
        public void Login_RefusesAWrongPasswordAnInactiveUserAndAnAddressOutsideTheRule()
        {
            ErrorCodes error; DataTable dt;
            Assert.False(Login("ann", "nope", "192.168.1.5", out error, out dt));
            Assert.Equal("Invalid LoginId or Password", Scalar("SELECT Message FROM UserTimeStamp WHERE companyid = @t AND Login_Id = 'ann'"));

            Assert.False(Login("bob", "pw2", "192.168.1.5", out error, out dt));
            Assert.Equal(ErrorCodes.InActive_User, error);
            // An inactive user's attempt is logged under 'Anonymous', not under the user's name.
            Assert.Equal("Anonymous|In Active User", Scalar("SELECT CONCAT(UserName, '|', Message) FROM UserTimeStamp WHERE companyid = @t AND Login_Id = 'bob'"));

            Sql("UPDATE Users SET user_ipSetting = 'centerip' WHERE UserId = @t + 1");
            Assert.False(Login("ann", "pw1", "192.168.1.5", out error, out dt));
            Assert.Equal(ErrorCodes.Blocked_by_IP, error);
            Assert.True(Login("ann", "pw1", "10.0.0.9", out error, out dt));
            // With a literal address, that address is admitted and the tenant's address still is
            // (the next two logins).
            Sql("UPDATE Users SET user_ipSetting = '172.16.0.1' WHERE UserId = @t + 1");
            Assert.True(Login("ann", "pw1", "172.16.0.1", out error, out dt));
            Assert.True(Login("ann", "pw1", "10.0.0.9", out error, out dt));
        }

        [Fact]
        public void HostHeader_GivesTheCompany()
        {
            ErrorCodes error;
            DataTable dt = new Users().getHostHeader("fitco.example.org", out error);
            Assert.Equal(tenant, Convert.ToInt32(Assert.Single(dt.Rows.Cast<DataRow>())["comp_CompanyId"]));
        }

        [Fact]
        public void AppointmentUsersAndBillOwners_AreTheCompanysUsersByTheirFlags()
        {
            Users u = new Users { utal_tenantId = tenant, uat_CantakeAppointment = true };
            u.user_companyId = tenant;
            string json = u.Company_Users_forAppointment_AsJson();
            Assert.Contains("Ann Lee", json);
            Assert.DoesNotContain("Bob Ray", json);

            u = new Users { utal_tenantId = tenant, uat_CantakeAppointment = false };
            // With the appointment flag and status both false and no id list, the reader yields
            // only the inactive user.
            u.user_companyId = tenant; u.user_status = false; u.user_userIds = "";
            using (var r = u.Company_Users_forAppointment_New())
            {
                Assert.True(r.Read());
                Assert.Equal("Bob Ray", r["UserName"]);
                Assert.False(r.Read());
            }

            // Only the active user comes back as a bill owner.
            DataRow owner = Assert.Single(new Users().CompanyUserGetAll(tenant).Rows.Cast<DataRow>());
            Assert.Equal(active, Convert.ToInt32(owner["UserId"]));
        }

        [Fact]
        public void AccountUpdates_AreWrittenToTheUser_AndAPasswordOnlyAgainstTheOldOne()
        {
            Users u = new Users();
            u.user_userId = active; u.user_companyId = tenant; u.user_createdby = active;
            u.user_password = "new"; u.user_oldpassword = "wrong"; u.user_PasswordUpdatedDate = DateTimeOffset.Now;
            // A wrong old password updates no row (0) and leaves the stored password as it was.
            Assert.Equal(0, u.UserPassword_Update());
            u.user_oldpassword = "pw1";
            Assert.Equal(1, u.UserPassword_Update());
            u.user_DefaultLanguage = "ar-OM"; u.user_MobileNo = "99001122"; u.user_MobileCountryCode = "968";
            u.user_Birthdate = new DateTime(1991, 4, 2); u.ImageExtension = ".png"; u.user_createddate = DateTimeOffset.Now;
            Assert.Equal(1, u.UserLanguage_Update());
            Assert.Equal(1, u.UserMobileNo_Update());
            Assert.Equal(1, u.UserBirthdate_Update());
            // The photo update is checked only for a positive count, not for exactly 1.
            Assert.True(u.UserPhoto_Update() > 0);

            u.CurrentDate = new DateTime(2026, 5, 1);
            DataRow r = Assert.Single(u.UserAccountInfoGetAll().Rows.Cast<DataRow>());
            Assert.Equal("ar-OM", r["user_DefaultLanguage"]);
            Assert.Equal("99001122", r["user_MobileNo"]);
            Assert.Equal("968", r["user_MobileCountryCode"]);
            Assert.Equal(new DateTime(1991, 4, 2), r["user_Birthdate"]);
            Assert.Equal(".png", r["user_ImageExtension"]);
            Assert.Equal("new", Scalar("SELECT user_password FROM Users WHERE UserId = @t + 1"));
        }

        [Fact]
        public void MobileLoginAndPasswordChange_RefuseThePasswordInAnotherCase()
        {
            // "PW1" differs from the stored "pw1" only in case, and both the mobile login and the
            // password change refuse it.
            Assert.False(Malderix.MLoginBLL(TestDb.P("@username", "ann", "@companyid", tenant, "@password", "PW1")));
            Users u = new Users();
            u.user_userId = active; u.user_password = "new"; u.user_oldpassword = "PW1"; u.user_PasswordUpdatedDate = DateTimeOffset.Now;
            Assert.Equal(0, u.UserPassword_Update());
        }

        [Fact]
        public void UserReads_GiveTheUserByIdCompanyAndFilters()
        {
            Users u = new Users { utal_tenantId = tenant };
            u.user_userId = active;
            using (var r = u.GetUserById())
            {
                Assert.True(r.Read());
                Assert.Equal("ann", r["user_logon"]);
            }
            Assert.Equal("bob", Assert.Single(Users.Users_GetSingle(inactive, tenant).Rows.Cast<DataRow>())["user_logon"]);
            // The same user under another tenant gives no rows, so the read is scoped by tenant.
            Assert.Empty(Users.Users_GetSingle(inactive, tenant + 1).Rows);
            // With the three filters null and true last, only the active user is returned.
            DataTable dt = Users.getUserDetails(tenant, null, null, null, true);
            Assert.Equal("ann", Assert.Single(dt.Rows.Cast<DataRow>())["user_logon"]);
        }
    }
}
