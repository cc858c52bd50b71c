using System;
using System.Data;
using MySql.Data.MySqlClient;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>004's HelperBLL on MariaDB: follow-up auto-assignees, a user's settings at a club, parameter lists.</summary>
    public class HelperBLLTests
    {
        /// <summary>
        /// User 8 then user 9 are auto-assigned renewal follow-ups: the next one goes after the last (9);
        /// a type never assigned gives 0. The user's settings at the club and the club's parameter list
        /// (with its "Select" row first) are read.
        /// </summary>
        [Fact]
        public void AutoAssigneeUserSettingsAndParameters()
        {
            int tenant = NewTenant(), user = tenant + 3;
            Scalar("INSERT INTO UserAccessTemplate (UserId, TenantId, CantakeAppointment) VALUES (@p0, @p1, 1)", user, tenant);
            Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, PRM_TEXT, PRM_TenantID) VALUES ('Source', 'walkin', 'Walk-in', @p0)", tenant);
            InTransaction(tran => HelperBLL.FunSetAutoAssignee_ByType(tran, Assign(tenant, 8)) + HelperBLL.FunSetAutoAssignee_ByType(tran, Assign(tenant, 9)));
            Func<string, int> last = type => HelperBLL.FunGetAutoAssigneeID_Followup(new[]
            {
                new MySqlParameter("@TenantID", tenant), new MySqlParameter("@FollowupType", type), new MySqlParameter("@MemberID", 0),
                new MySqlParameter("@AssignToUser", MySqlDbType.Int32) { Direction = ParameterDirection.Output }
            });

            Assert.Equal(9, last("Renewal"));
            Assert.Equal(0, last("Birthday"));
            Assert.Equal(1, Convert.ToInt32(HelperBLL.getTenantUserSettings(user.ToString(), tenant.ToString(), tenant.ToString()).Rows[0]["CantakeAppointment"]));
            DataTable sources = HelperBLL.get_gymParameter("Source", true, tenant.ToString());
            Assert.Equal(new object[] { "Select", "Walk-in" }, new[] { sources.Rows[0]["PRM_TEXT"], sources.Rows[1]["PRM_TEXT"] });
        }

        private static MySqlParameter[] Assign(int tenant, int user)
        {
            return new[]
            {
                new MySqlParameter("@CompanyID", tenant), new MySqlParameter("@TenantID", tenant), new MySqlParameter("@UserID", user),
                new MySqlParameter("@FollowupType", "Renewal"), new MySqlParameter("@CreatedBy", 7), new MySqlParameter("@CreatedDate", DateTime.Now),
                new MySqlParameter("@Type", "followup")
            };
        }
    }
}
