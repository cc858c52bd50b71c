using System;
using System.Data;
using System.Linq;
using AldeRix.CylaRio.v2;
using MySql.Data.MySqlClient;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's clubs, centres and tenants (CentralizedClubBll, TenantBLL with TableParameters, the user and
    /// parameter settings) on MariaDB, as the back office's pages call them.
    /// </summary>
    public class ClubTenantTests
    {
        private static string[] Names(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["tent_Name"])).ToArray();
        }

        /// <summary>
        /// A club of three (North, South, and a closed East) and a user of North given access to South:
        /// his clubs, his access to a bill of South (with an access template there), the clubs' names by id; the access taken away again.
        /// </summary>
        [Fact]
        public void ClubAccess_GivenListedCheckedOnBillsAndTakenAway()
        {
            int north = NewTenant(), south = north + 1, east = north + 2, user = north + 3;
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_CompanyId) VALUES (@p0, 'South', @p2), (@p1, 'East', @p2)", south, east, north);
            Scalar("UPDATE tenant SET tent_Name = 'North' WHERE tent_tenantId = @p0", north);
            Scalar("UPDATE tenant SET tent_Status = 'Closed' WHERE tent_tenantId = @p0", east);
            object bill = Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID) VALUES (@p0, 1); SELECT LAST_INSERT_ID()", south);

            InTransaction(tran => CentralizedClubBll.CentUserclubaccess_Insert(tran, new[] { new MySqlParameter("@userid", user), new MySqlParameter("@tenantid", south), new MySqlParameter("@createdby", 7) })
                + CentralizedClubBll.CentUserclubaccess_Insert(tran, new[] { new MySqlParameter("@userid", user), new MySqlParameter("@tenantid", east), new MySqlParameter("@createdby", 7) }));

            TableParameters login = new TableParameters { TimeStamp_userId = user, User_Status = "Active", tenantId = north };
            Assert.Equal(new[] { "South" }, Names(CentralizedClubBll.GetUserData(login.UserClubAccess())));
            Assert.Single(CentralizedClubBll.Get_UserAccesstoClub(new[] { new MySqlParameter("@userid", user), new MySqlParameter("@tenantid", south) }).Rows);
            Assert.Equal(new[] { "East", "North", "South" }, Names(CentralizedClubBll.Get_ClubbyTenant(new[] { new MySqlParameter("@tenantid", south) })));
            Assert.Equal(0, Convert.ToInt32(CentralizedClubBll.Get_Billing_ClubAccess(bill.ToString(), north.ToString(), user.ToString()).Rows[0]["HasAccess"]));
            Scalar("INSERT INTO UserAccessTemplate (UserId, TenantId) VALUES (@p0, @p1)", user, south);
            Assert.Equal(1, Convert.ToInt32(CentralizedClubBll.Get_Billing_ClubAccess(bill.ToString(), north.ToString(), user.ToString()).Rows[0]["HasAccess"]));
            Assert.Equal(new[] { "North", "South" }, Names(CentralizedClubBll.Get_ClubNamebyId(north + "," + south)));

            InTransaction(tran => CentralizedClubBll.CentUserclubaccess_Delete(tran, new[] { new MySqlParameter("@userid", user) }));
            Assert.Empty(CentralizedClubBll.GetUserData(new TableParameters { TimeStamp_userId = user, tenantId = north }.UserClubAccess()).Rows);
        }

        /// <summary>
        /// The company's clubs a user works in, one club by id, the country's ISO code, and the centre
        /// API's card and list (filtered by location) with the club's live members.
        /// </summary>
        [Fact]
        public void Centres_ListedForUserAndApiWithCards()
        {
            int north = NewTenant(), south = north + 1, user = north + 3;
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_CompanyId, tent_Location, tent_Country, tent_branch_pincode) VALUES (@p0, 'South', @p1, @p2, @p3, '560001')",
                south, north, "loc" + north, north);
            Scalar("INSERT INTO CountryMaster (Coma_Id, Coma_Name, Coma_IsoCode) VALUES (@p0, 'India', 'IN')", north);
            Scalar("INSERT INTO UserAccessTemplate (UserId, TenantId) VALUES (@p0, @p1)", user, south);
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_Status) VALUES (@p0, @p1, 'Active'), (@p2, @p1, 'Inactive')", north + 4, south, north + 5);

            Assert.Equal(new[] { "South" }, Names(TenantBLL.GetCenterByUserId(north, user)));
            Assert.Equal(new[] { "South" }, Names(TenantBLL.GetAllTenant_bycompanyid(north, user, "Active")));
            Assert.Equal(new[] { "South" }, Names(TenantBLL.GetAllTenant_bytenantid(north, user, null)));
            Assert.Equal("INR", TenantBLL.GetTenantById(north).Rows[0]["tent_Currency"]);
            Assert.Equal("IN", TenantBLL.GetIsocode(south.ToString()));

            Center card = new TenantBLL().Get_CenterById(south);
            Assert.Equal("South", card.name);
            Assert.Equal(1, card.active_members);
            Assert.Equal(560001UL, card.address.pincode);
            var list = new TenantBLL().Get_CentersList(new Center { address = new Address { location = "loc" + north }, page = 1, pagesize = 10 });
            Assert.Equal(new[] { south }, list.Select(c => c.id));
            Assert.Null(new TenantBLL().Get_CenterById(north + 9));
        }

        /// <summary>
        /// A user's settings and export rights, the club's active parameters, and a member handed over
        /// from one user to another.
        /// </summary>
        [Fact]
        public void Settings_UserTemplateUserParametersAndOwner()
        {
            int tenant = NewTenant(), user = tenant + 3, member = tenant + 1;
            Scalar("INSERT INTO Users (UserId, CompanyId, User_Logon, user_sensitive_export_to_excel) VALUES (@p0, @p1, 'desk', 'No')", user, tenant);
            Scalar("INSERT INTO UserAccessTemplate (UserId, TenantId, CantakeAppointment) VALUES (@p0, @p1, 1)", user, tenant);
            Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, prm_Status, PRM_TenantID) VALUES ('posdecimal', '2', 'Active', @p0), ('oldclass', 'x', 'Inactive', @p0)", tenant);
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_ClientRep) VALUES (@p0, @p1, @p2)", member, tenant, user);

            Assert.NotNull(UserAccessTemplateBLL.GetUserAccessTemplate_OrNull(user, tenant, tenant));
            Assert.Null(UserAccessTemplateBLL.GetUserAccessTemplate_OrNull(user + 1, tenant, tenant));
            Assert.Equal(1, Convert.ToInt32(PRITANIX.Settings.UserAccessTemplateBLL.GetUserSetting(user, tenant, tenant).Rows[0]["CantakeAppointment"]));
            Assert.Equal("No", UserAccessTemplateBLL.Get_User(user, tenant).user_sensitive_export_to_excel);
            Assert.Throws<Exception>(() => UserAccessTemplateBLL.Get_User(user, tenant + 1));
            Assert.Equal(new[] { "posdecimal" }, GlobalSettings.GetAllActive_GlobalSettings(new[] { new MySqlParameter("@Prm_Tenantid", tenant) }).Rows.Cast<DataRow>().Select(r => r["PRM_Class"]));

            Assert.Equal(1, GlobalSettings.ChangeCustomerOwnerBLL(user + 1, user, member, "2026-12-13"));
            Assert.Equal(user + 1, Scalar("SELECT meco_ClientRep FROM gym_memberCommon WHERE meco_Commonid = @p0", member));
        }

        /// <summary>A template row read with a NULL status (the reader's mapping the settings use): the status reads 0, the other columns map.</summary>
        [Fact]
        public void Settings_TemplateRowWithNullStatusMapped()
        {
            DataTable row = new DataTable();
            row.Columns.Add("status", typeof(int));
            row.Columns.Add("templateName", typeof(string));
            row.Rows.Add(DBNull.Value, "Desk");
            var autoMap = typeof(UserAccessTemplateBLL).Assembly.GetType("PRITANIX.AutoMapper").GetMethod("AutoMap").MakeGenericMethod(typeof(CylaRio.EntUserAccessTemplate));
            CylaRio.EntUserAccessTemplate template = ((System.Collections.Generic.IEnumerable<CylaRio.EntUserAccessTemplate>)autoMap.Invoke(null, new object[] { row.CreateDataReader() })).Single();
            Assert.Equal(0, template.status);
            Assert.Equal("Desk", template.templateName);
        }
    }
}
