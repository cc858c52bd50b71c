using System;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The web purchase page's jobs on MariaDB, called through WebPurchase as the page calls it. Each
    /// test works on a tenant of its own (product, type and user ids derived from it).
    /// </summary>
    public class WebPurchaseTests : IDisposable
    {
        readonly int tenant, membership, pt, repA, repB;
        /// <summary>
        /// Seeded from a new Guid, so instances created at the same moment do not draw the same
        /// sequence.
        /// </summary>
        static readonly Random rnd = new Random(Guid.NewGuid().GetHashCode());

        public WebPurchaseTests()
        {
            // Tenants run from 2,533,000 to 2,565,999, so derived ids from tenant * 10 + 1 to + 5
            // fall between 25,330,001 and 25,659,995.
            lock (rnd) tenant = 2533000 + rnd.Next(33000);
            membership = tenant * 10 + 1; pt = tenant * 10 + 2;
            // The rep user ids reuse the type ids' numbers, but in the Users table.
            repA = tenant * 10 + 1; repB = tenant * 10 + 2;
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_TenantName) VALUES (@t, 'UTC', 'Test club')");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@t * 10 + 1, 'Membership'), (@t * 10 + 2, 'PT')");
            // Gold 12M is paid in 12 installments: 12000 / 12 = 1000.00, shown as 'Monthly
            // (Auto)'. PT 10 is a full payment of 5000.00. The last three products are hidden from
            // the web.
            Sql(@"INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays, prod_paymenttype, prod_noofinstallment, prod_showonwebsite) VALUES
                (@t * 10 + 1, 'Gold 12M', @t * 10 + 1, @t, 12000, 365, 1, 12, 1),
                (@t * 10 + 2, 'PT 10', @t * 10 + 2, @t, 5000, 90, 0, 1, 1),
                (@t * 10 + 3, 'Staff only', @t * 10 + 1, @t, 100, 30, 0, 1, 0),
                (@t * 10 + 4, 'Swim', @t * 10 + 1, @t, 3500, 90, 0, 1, 0),
                (@t * 10 + 5, 'Spa', @t * 10 + 2, @t, 2500, 90, 0, 1, 0)");
            // The package total of 5000 is the package prices 3000 + 2000, below the base costs
            // 3500 + 2500 = 6000. Each product is listed at its package price.
            Sql("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid, pack_showonwebsite, pack_Total) VALUES (@t, 'Swim and Spa', @t, 1, 5000)");
            Sql("INSERT INTO gym_packageproduct (pack_packageid, prod_Id, Price) VALUES (@t, @t * 10 + 4, 3000), (@t, @t * 10 + 5, 2000)");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM WebPurchase_ErrorLog WHERE Tenantid = @t");
            Sql("DELETE FROM Gym_MemberCommon_WebPurchase WHERE TenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            // The reps are inserted with CompanyId 1, so they are deleted by their derived ids.
            Sql("DELETE FROM Users WHERE UserId IN (@t * 10 + 1, @t * 10 + 2)");
            Sql("DELETE FROM gym_packageproduct WHERE pack_packageid = @t");
            Sql("DELETE FROM gym_package WHERE pack_packageid = @t");
            Sql("DELETE FROM gym_product WHERE prod_tenantid = @t");
            Sql("DELETE FROM gym_producttype WHERE prty_Id IN (@t * 10 + 1, @t * 10 + 2)");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        void Sql(string sql) { Scalar(sql); }

        void GetProducts(string productType, out string types, out string table)
        {
            types = ""; table = "";
            WebPurchase.WebPurchase_GetProducts(tenant.ToString(), productType, 2, DateTime.Now.ToString("yyyy-MM-dd HH:mm"), ref types, ref table);
        }

        [Fact]
        public void GetProducts_ListsTheProductsTheClubSellsOnTheWeb()
        {
            GetProducts("All", out string types, out string table);

            Assert.Contains("productid='" + membership + "' producttype='" + membership + "'  validdays='365' prodtype = 'Membership'  ProdName='Gold 12M' paymentmode='Monthly (Auto)' amt='1000.00'", table);
            Assert.Contains("ProdName='PT 10'  paymentmode='Full Payment'  amt='5000.00'", table);
            Assert.DoesNotContain("Staff only", table);
            Assert.Equal("<option value='All'>All</option><option value='" + membership + "'>Membership</option><option value='" + pt + "'>PT</option>", types);
        }

        [Fact]
        public void GetProducts_OffersAPackageOnceAtItsPrice_AndFiltersByType()
        {
            GetProducts("All", out string types, out string table);
            Assert.Contains("WebPurchase_SelectedProduct('package','" + tenant + "','5000.00','0')", table);
            Assert.Contains("amt='5000.00'  ></td>\t<td width='218' valign='top'>Swim and Spa</td>", table);
            Assert.Contains("<td width='218' valign='top'>Swim</td>\t<td width='190' valign='top'>Membership</td>\t<td width='200' valign='top'></td>\t<td width='118' valign='top'></td>\t<td valign='top'>3000.00</td>", table);
            Assert.Contains("<td width='218' valign='top'>Spa</td>", table);

            GetProducts(pt.ToString(), out types, out table);
            Assert.Contains("ProdName='PT 10'", table);
            Assert.DoesNotContain("Gold 12M", table);
            Assert.DoesNotContain(">Swim<", table);
        }

        [Fact]
        public void BuyerOfAWebPurchase_BecomesAMemberWithTheNextClientRep()
        {
            // Rep A already holds the club's only member, so the new member is expected to get Rep
            // B.
            Sql("INSERT INTO Users (UserId, UserName, CompanyId) VALUES (@t * 10 + 1, 'Rep A', 1), (@t * 10 + 2, 'Rep B', 1)");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId) VALUES (@t * 10 + 1, @t), (@t * 10 + 2, @t)");
            Sql("INSERT INTO gym_memberCommon (meco_tenantId, meco_FirstName, meco_ClientRep) VALUES (@t, 'Old', @t * 10 + 1)");
            Sql("INSERT INTO Gym_MemberCommon_WebPurchase (TenantId, CompanyId, meco_Firstname, meco_Lastname, meco_MobileNo) VALUES (@t, 1, 'Web', 'Buyer', '9123456780')");
            string id = Convert.ToString(Scalar("SELECT MAX(id) FROM Gym_MemberCommon_WebPurchase WHERE TenantId = @t"));

            int member;
            // Disposing the transaction without a commit rolls the insert back, so the commit is
            // needed for the reads below.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                member = WebPurchase.Gym_MemberCommon_WebPurchase_Insert_Into_MembeCommon(tran, id, "jpg", "0");
                tran.Commit();
            }

            Assert.True(member > 0);
            Assert.Equal("Web Buyer 9123456780 " + repB, Scalar("SELECT CONCAT_WS(' ', meco_FirstName, meco_LastName, meco_MobileNo, meco_ClientRep) FROM gym_memberCommon WHERE meco_Commonid = " + member + " AND meco_tenantId = @t"));
            Assert.Equal(member, Convert.ToInt32(Scalar("SELECT MemberId FROM Gym_MemberCommon_WebPurchase WHERE id = " + id)));
        }

        [Fact]
        public void FailedWebTransaction_LeavesAHotFollowUpAndAnErrorLogRow()
        {
            Sql("INSERT INTO gym_memberCommon (meco_tenantId, meco_FirstName) VALUES (@t, 'Web')");
            string member = Convert.ToString(Scalar("SELECT MAX(meco_Commonid) FROM gym_memberCommon WHERE meco_tenantId = @t"));

            // With member id "0", no follow-up is written.
            WebPurchase.CreateFollowup_ForTransaction("fail", "Membership", "Gold 12M", "12000", tenant.ToString(), "0", "", "UTC", "5");
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM gym_followup WHERE fol_TenantId = @t")));

            WebPurchase.CreateFollowup_ForTransaction("fail", "Membership", "Gold 12M", "12000", tenant.ToString(), member, "card <declined>", "UTC", "5");
            // The member comment is HTML-encoded: "<declined>" becomes "&lt;declined&gt;".
            Assert.Equal("Web Transaction|open|hot|Transaction : UnSuccessful<br>Member Comment : card &lt;declined&gt;<br>Product Type : Membership<br>Product : Gold 12M<br>Cost : 12000",
                Scalar("SELECT CONCAT_WS('|', fol_Type, fol_Status, fol_Convertibility, fol_Comments) FROM gym_followup WHERE fol_TenantId = @t AND fol_MemberId = " + member + " AND fol_NextDate IS NOT NULL"));

            // CONCAT_WS skips NULLs but keeps empty strings. The single space in "REF1 declined"
            // shows the empty payment id was stored as NULL.
            Assert.Equal(1, WebPurchase.WebPurchase_WriteToErrorLog("REF1", "", member, tenant.ToString(), "declined", "5", DateTime.Now.ToString("yyyy-MM-dd HH:mm")));
            Assert.Equal("REF1 declined", Scalar("SELECT CONCAT_WS(' ', MerchantReferenceID, MshedulePaymentid, ErrorDetails) FROM WebPurchase_ErrorLog WHERE Tenantid = @t"));
        }
    }
}
