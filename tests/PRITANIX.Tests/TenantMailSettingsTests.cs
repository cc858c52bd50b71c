using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's club list (TenantBLL.GetAll_Tenant), a bill's status for the SMS/e-mail groups
    /// (CentralizedClubBll.GetStatusforEmailGroup) and the club's bulk e-mail settings that the workflow and
    /// balance-payment mails read (SMSTemplateBLL.emailSettings_getbyTenantId), on MariaDB.
    /// </summary>
    public class TenantMailSettingsTests : IDisposable
    {
        /// <summary>
        /// A fixed id outside the 19000000–19999999 range used by Web.NewTenant. The second club is
        /// 20500201.
        /// </summary>
        const int tenant = 20500200;

        public TenantMailSettingsTests()
        {
            // Clears rows left by an aborted earlier run before inserting. xUnit calls Dispose
            // again after the test.
            Dispose();
            // Both clubs belong to company 20500200. Alpha has status '1' and Beta has '0'.
            Scalar("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_Name, tent_CompanyId, tent_status) VALUES (@p0, 'Alpha Club', 'Alpha Club', @p0, '1'), (@p0 + 1, 'Beta Club', 'Beta Club', @p0, '0')", tenant);
        }

        public void Dispose()
        {
            // Deletes the dependent rows first and the tenant rows last.
            Scalar("DELETE FROM bulkemailsetting WHERE bese_tenantid = @p0", tenant);
            Scalar("DELETE FROM gym_billing WHERE Bill_TenantId = @p0", tenant);
            Scalar("DELETE FROM gym_memberCommon WHERE meco_tenantId = @p0", tenant);
            Scalar("DELETE FROM tenant WHERE tent_tenantId IN (@p0, @p0 + 1)", tenant);
        }

        [Fact]
        public void Clubs_BillStatusForGroups_AndEmailSettings()
        {
            // The filter on company 20500200 and status "1" should leave only Alpha.
            DataTable clubs = TenantBLL.GetAll_Tenant(new[] { new MySqlParameter("@tent_tenantID", 0), new MySqlParameter("@tent_Name", null),
                new MySqlParameter("@tent_CompanyId", tenant), new MySqlParameter("@tent_status", "1") });
            Assert.Equal(new[] { "Alpha Club" }, clubs.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["tent_TenantName"])));

            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_Status, meco_Type) VALUES (@p0, @p0, 'Active', 'Member')", tenant);
            object bill = Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Status) VALUES (@p0, @p0, 'Active'); SELECT LAST_INSERT_ID()", tenant);
            DataRow status = CentralizedClubBll.GetStatusforEmailGroup(bill.ToString()).Rows.Cast<DataRow>().Single();
            Assert.Equal("Active", status["meco_Status"]);
            Assert.Equal("Member", status["meco_Type"]);

            object setting = Scalar("INSERT INTO bulkemailsetting (bese_tenantid, bese_activeProvider, bese_userid, bese_password, bese_fromname, bese_fromId) " +
                "VALUES (@p0, 'AlderiX', 'club@example.com', 'pw', 'Alpha Club', 'alpha'); SELECT LAST_INSERT_ID()", tenant);
            DataRow mail = SMSTemplateBLL.emailSettings_getbyTenantId(new[] { new MySqlParameter("@tenantid", tenant) }).Rows.Cast<DataRow>().Single();
            // Stored as 'AlderiX', so it is compared in lower case.
            Assert.Equal("alderix", Convert.ToString(mail["bese_activeProvider"]).ToLower());
            Assert.Equal(Convert.ToInt32(setting), Convert.ToInt32(mail["bese_settingid"]));
            Assert.Equal("alpha", mail["bese_fromId"]);
        }
    }
}
