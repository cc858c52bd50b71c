using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's access control (AccessControlBLL) on MariaDB, as the back office's pages call it.
    /// </summary>
    public class AccessControlBLLTests
    {
        /// <summary>
        /// A member enrolled in groups 3 and 9 of the company (and 5, not chosen) has 3 and 9 cleared in
        /// one transaction with the history row; the club's address is where the notice goes.
        /// </summary>
        [Fact]
        public void ClearTemplates_ClearsChosenGroupsWritesHistoryAndFindsClubAddress()
        {
            int tenant = NewTenant(), member = tenant + 1;
            foreach (int group in new[] { 3, 9, 5 })
            {
                Scalar("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, MachineKey, AuthGroupId, AuthGroupName) VALUES (@p0, @p1, @p2, @p3)", tenant, "k" + tenant + group, group, "Group " + group);
                Scalar("INSERT INTO Ac_MemberEnrollment (Tenantid, MemberId, AuthGroupid, Template, Template3) VALUES (@p0, @p1, @p2, 'finger', 'palm')", tenant + group, member, group);
                Scalar("INSERT INTO tenant (tent_tenantId, tent_CompanyId) VALUES (@p0, @p1)", tenant + group, tenant);
            }

            int history = InTransaction(trans =>
            {
                Assert.Equal(2, AccessControlBLL.ac_MemberEnrollment_Cleartemplate(trans, tenant.ToString(), member.ToString(), "7", "2026-12-13 10:00:00", "3,9", tenant.ToString()));
                return AccessControlBLL.ClearTemplateHistory_Insert(trans, member.ToString(), "7", tenant.ToString(), "2026-12-13 10:00:00", "lost finger", "Desk");
            });

            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM Ac_MemberEnrollment WHERE MemberId = @p0 AND Template IS NOT NULL", member));
            Assert.Equal(5, Convert.ToInt32(Scalar("SELECT AuthGroupid FROM Ac_MemberEnrollment WHERE MemberId = @p0 AND Template IS NOT NULL", member)));
            Assert.Equal("lost finger", Scalar("SELECT Comment FROM ClearTemplateHistory WHERE ClearTemplateHistoryId = @p0 AND MemberId = @p1", history, member));
            Assert.Equal("club" + tenant + "@example.com", AccessControlBLL.GetRecipientEmailIdForClearTemplateIntimation(tenant.ToString()).Rows[0]["EmailId"]);

            DataTable types = InTransaction(trans => AccessControlBLL.GetMemberTemplatesTypes(trans, (tenant + 5).ToString(), member.ToString()));
            Assert.Equal(1, Convert.ToInt32(types.Rows[0]["Template3"]));
            DataTable groups = AccessControlBLL.GetAuthgroupdetails(tenant.ToString(), member.ToString(), tenant.ToString());
            Assert.Equal(new[] { 3, 5, 9 }, groups.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["AuthGroupId"])));
        }

        /// <summary>
        /// A member gives back key fob 4711: the return is written as stock back in, the fob is no
        /// longer held by the member, and it is available to be issued again.
        /// </summary>
        [Fact]
        public void KeyFobReturn_WritesReturnAndFreesTheFob()
        {
            int tenant = NewTenant(), member = tenant + 1, stock = tenant % 100000;
            Scalar("INSERT INTO Stock_Record_Details (CenterId, RecordType, StockId, StockName, comments) VALUES (@p0, 'Inward', @p1, 'Key fobs', '4711')", tenant, stock);
            Scalar("INSERT INTO Stock_Record_Details (MemberId, CenterId, RecordType, StockId, StockName, StockStatus, GivenStock, comments) VALUES (@p2, @p0, 'Outward', @p1, 'Key fobs', 1, 1, '4711')", tenant, stock, member);
            Assert.Empty(InTransaction(trans => AccessControlBLL.GetfobDetails(trans, tenant.ToString(), "4711")).Rows);

            InTransaction(trans =>
            {
                DataRow held = AccessControlBLL.checkoutward_keyfob(trans, tenant.ToString(), member.ToString()).Rows[0];
                DataTable back = AccessControlBLL.GetmemberDetails(member.ToString(), tenant.ToString(), held["stockid"].ToString(), "7", "2026-12-13 10:00:00", "Desk");
                Assert.Equal(1, AccessControlBLL.stockreturn_Insert(trans, back));
                Assert.Equal(1, AccessControlBLL.Update_Stock_Record_Details(trans, tenant.ToString(), member.ToString(), held["keyfobno"].ToString()));
                return 0;
            });

            Assert.Equal(1m, Scalar("SELECT ReturnStock FROM Stock_Record_Details WHERE CenterId = @p0 AND RecordType = 'Return' AND StockName = 'Key fobs'", tenant));
            Assert.Empty(InTransaction(trans => AccessControlBLL.checkoutward_keyfob(trans, tenant.ToString(), member.ToString())).Rows);
            Assert.Equal(stock, Convert.ToInt32(InTransaction(trans => AccessControlBLL.GetfobDetails(trans, tenant.ToString(), "4711")).Rows[0]["stockid"]));
        }
    }
}
