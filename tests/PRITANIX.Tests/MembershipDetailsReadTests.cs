using System;
using System.Collections.Generic;
using AldeRix.CylaRio.v2;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>A member's memberships (MembershipDetailsBLL) on tenants 34200000-34299999.</summary>
    public class MembershipDetailsReadTests
    {
        /// <summary>
        /// xUnit builds the class anew for each test, so each test gets its own fixture on a random
        /// tenant in 34200000-34299998.
        /// </summary>
        private readonly PRITANIX.Tests.Membership m = new PRITANIX.Tests.Membership(new Random().Next(34200000, 34299999));

        /// <summary>
        /// Adds a membership to the fixture's member and product, with its link id set in the given
        /// column. Cost, status and dates are the same each time.
        /// </summary>
        private int AddMembership(string column, int id)
        {
            return Convert.ToInt32(PRITANIX.Tests.Membership.Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, " + column + ", Mepi_BaseCost, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate) VALUES (@p0, @p1, @p2, @p3, 900, 1, '2027-03-01', '2027-05-29'); SELECT LAST_INSERT_ID()",
                m.Tenant, m.Member, m.Product, id));
        }

        /// <summary>
        /// The member's memberships split as the API reads them: one product alone, one in a package,
        /// one of a campaign and one of a contract; with the member's name. Another status finds none.
        /// </summary>
        [Fact]
        public void MembersMemberships_SplitIntoProductsPackagesCampaigns()
        {
            PRITANIX.Tests.Membership.Scalar("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid) VALUES (@p0, 'Gold pack', @p0)", m.Tenant);
            int camp = Convert.ToInt32(PRITANIX.Tests.Membership.Scalar("INSERT INTO gym_campaign (Camp_TenantId, Camp_Name) VALUES (@p0, 'Summer'); SELECT LAST_INSERT_ID()", m.Tenant));
            int contract = Convert.ToInt32(PRITANIX.Tests.Membership.Scalar("INSERT INTO gym_contractmaster (Tenantid, ContractName) VALUES (@p0, 'Yearly'); SELECT LAST_INSERT_ID()", m.Tenant));
            int memberContract = Convert.ToInt32(PRITANIX.Tests.Membership.Scalar("INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId) VALUES (@p0, @p1, @p2); SELECT LAST_INSERT_ID()", contract, m.Tenant, m.Member));
            // The package id is the tenant, the same as pack_packageid above.
            AddMembership("Mepi_packageId", m.Tenant);
            AddMembership("Mepi_CampaignID", camp);
            AddMembership("Mepi_MemberContractId", memberContract);

            Member member = new MembershipDetailsBLL().Get_MembersMemberships(new Member { id = m.Member });

            Assert.Equal("Asha", member.firstname);
            // Products hold one entry only, so the package, campaign and contract memberships are
            // not listed among them.
            Assert.Equal(m.Product, Assert.Single(member.membership.products).id);
            Assert.Equal("Gold pack", Assert.Single(member.membership.packages).name);
            Assert.Equal("Summer", Assert.Single(member.membership.campaigns).name);
            // A status that no membership has gives null, not a member with empty lists.
            var none = new Member { id = m.Member, membership = new AldeRix.CylaRio.v2.Membership { products = new List<Product> { new Product { status = "5" } } } };
            Assert.Null(new MembershipDetailsBLL().Get_MembersMemberships(none));
        }

        /// <summary>The member's product list; the bill's memberships made active once (none changes the second time).</summary>
        [Fact]
        public void ProductList_AndBillMembershipsActivated()
        {
            Assert.Equal("Gold 3 months", MembershipDetailsBLL.GetMembershipDetails(m.Member).Rows[0]["prod_name"]);
            // The membership is set inactive first, so the bill's update has something to change.
            PRITANIX.Tests.Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_Status = 0 WHERE Mepi_MemberProductInfoId = @p0", m.Mepi);
            MySqlTransaction tran = DataProvider.GetTransaction();
            Assert.Equal(1, MembershipDetailsBLL.UpdateMembership_Status(m.Bill.ToString(), "7", DateTime.Now, tran));
            // It is already active, so the second call in the same transaction changes nothing.
            Assert.Equal(0, MembershipDetailsBLL.UpdateMembership_Status(m.Bill.ToString(), "7", DateTime.Now, tran));
            tran.Commit();
            Assert.Equal(1, PRITANIX.Tests.Membership.Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
        }
    }
}
