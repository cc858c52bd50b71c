using System;
using System.Collections;
using System.Data;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The web purchase page's reads through WebPurchase on MariaDB, with the parameters the page
    /// sends. Each instance works on a tenant (and company) of its own (23.9M-24.0M), removed afterwards.
    /// </summary>
    public class WebPurchaseReadTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public WebPurchaseReadTests()
        {
            // Random is not thread-safe, so draws are locked. Ids run from 23,900,000 to
            // 23,998,999, so the second club, tenant + 1, stays below 24.0M.
            lock (rnd) tenant = 23900000 + rnd.Next(99000);
            // Both clubs belong to company @t, and tent_Country = @t points at the CountryMaster
            // row. Only the first club has terms.
            Sql(@"INSERT INTO tenant (tent_tenantId, tent_Name, tent_CompanyId, tent_Timezone, tent_timezoneValue, tent_TermsNConditions_web, tent_Country, tent_City, tent_Location)
                VALUES (@t, 'North club', @t, 'Asia/Kolkata', '+05:30', 'No refunds', @t, 'Pune', 'Baner'), (@t + 1, 'South club', @t, 'Asia/Kolkata', '+05:30', '', @t, 'Pune', 'Camp')");
            Sql("INSERT INTO CountryMaster (Coma_Id, Coma_Name) VALUES (@t, 'India')");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@t, 'Gym')");
            // Monthly is shown on the web and paid in 12 installments: 1200 / 12 = 100.00 per row.
            // Yearly is hidden from the product list and appears only through the campaign.
            Sql(@"INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_paymenttype, prod_noofinstallment, prod_showonwebsite) VALUES
                (@t, 'Monthly', @t, @t, 1200, 1, 12, 1), (@t + 1, 'Yearly', @t, @t, 10000, 0, 1, 0)");
            Sql("INSERT INTO gym_campaign (Camp_CampaignId, Camp_TenantId, Camp_Name) VALUES (@t, @t, 'Summer')");
            // The campaign price of 8000 replaces Yearly's base cost of 10000 in the campaign
            // table.
            Sql("INSERT INTO gym_campaignproduct (cp_CampaignId, cp_PackageId, cp_ProductId, cp_Price) VALUES (@t, 0, @t + 1, 8000)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_EmailAddress) VALUES (@t, @t, 'Ravi', 'K', '9800000001', 'r@k.in')");
            // An expiry of 2027-03-31 gives the activation date 2027-04-01 checked below.
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status, Mepi_ProdType, Mepi_ExpiryDate) VALUES (@t, @t, @t, 1, @t, '2027-03-31')");
            Sql("INSERT INTO Gym_MemberCommon_WebPurchase (TenantId, CompanyId, meco_Firstname, meco_MobileNo) VALUES (@t, @t, 'Nina', '9800000002')");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId) VALUES (@t, @t)");
            Sql("INSERT INTO gym_paymentgateway (pg_tenantid, pg_name, pg_url) VALUES (@t, 'Innovate', 'http://127.0.0.1:19231/pay')");
        }

        public void Dispose()
        {
            // The Ref rows go first because their subquery still needs the WebPurchase rows.
            // Deleting by company removes both clubs.
            foreach (string del in new[] {
                "DELETE FROM Gym_MemberCommon_WebPurchase_Ref WHERE id IN (SELECT id FROM Gym_MemberCommon_WebPurchase WHERE TenantId = @t)",
                "DELETE FROM Gym_MemberCommon_WebPurchase WHERE TenantId = @t", "DELETE FROM gym_billing WHERE Bill_TenantId = @t", "DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t",
                "DELETE FROM gym_memberCommon WHERE meco_tenantId = @t", "DELETE FROM gym_campaignproduct WHERE cp_CampaignId = @t",
                "DELETE FROM gym_campaign WHERE Camp_TenantId = @t", "DELETE FROM gym_product WHERE prod_tenantid = @t",
                "DELETE FROM gym_producttype WHERE prty_Id = @t", "DELETE FROM CountryMaster WHERE Coma_Id = @t",
                "DELETE FROM UserAccessTemplate WHERE TenantId = @t", "DELETE FROM gym_paymentgateway WHERE pg_tenantid = @t",
                "DELETE FROM tenant WHERE tent_CompanyId = @t" })
                Sql(del);
        }

        object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        MySqlParameter[] Tenant(params MySqlParameter[] more)
        {
            MySqlParameter[] all = new MySqlParameter[more.Length + 1];
            all[0] = new MySqlParameter("@tenantid", tenant);
            more.CopyTo(all, 1);
            return all;
        }

        [Fact]
        public void Buyer_ByMobile_MemberDetails_AndTheWebPurchaseByIdAndKey()
        {
            string found = WebPurchase.Check_byMobileNo(new[] { new MySqlParameter("@MobileNo", "9800000001"), new MySqlParameter("@TenantId", tenant) });
            Assert.Equal(tenant + " @$@9800000001 @$@ @$@Ravi @$@K @$@North club @$@No refunds @$@Asia/Kolkata @$@+05:30 @$@r@k.in", found);
            // An unknown number gives an empty string, not null.
            Assert.Equal("", WebPurchase.Check_byMobileNo(new[] { new MySqlParameter("@MobileNo", "9800000009"), new MySqlParameter("@TenantId", tenant) }));

            string details = WebPurchase.WebPurchase_MemberDetails(tenant, tenant, "1");
            Assert.StartsWith("meco_Commonid$$" + tenant + "@##@meco_tenantid$$" + tenant + "@##@meco_Lastname$$K@##@meco_Firstname$$Ravi", details);
            Assert.Contains("@##@meco_MobileNo$$9800000001@##@", details);

            int id = Convert.ToInt32(Sql("SELECT id FROM Gym_MemberCommon_WebPurchase WHERE TenantId = @t"));
            Assert.Equal("Nina", WebPurchase.Gym_MemberCommon_WebPurchase_Byid(new[] { new MySqlParameter("@id", id) }).Rows[0]["meco_Firstname"]);
            // The second update overwrites the key, so the first key no longer finds the row.
            Assert.Equal(1, WebPurchase.Update_Webpurchase_DataValue(id.ToString(), "ref-" + id, "merchantref"));
            WebPurchase.Update_Webpurchase_DataValue(id.ToString(), "ref2-" + id, "merchantref");
            Assert.Empty(WebPurchase.Gym_MemberCommon_WebPurchase_Bykey(new[] { new MySqlParameter("@key", "ref-" + id) }).Rows);
            Assert.Equal(id, Convert.ToInt32(WebPurchase.Gym_MemberCommon_WebPurchase_Bykey(new[] { new MySqlParameter("@key", "ref2-" + id) }).Rows[0]["id"]));
            Assert.Equal(tenant, WebPurchase.Update_Webpurchase_DataValue(tenant.ToString(), tenant.ToString()));

            // Once bought, the purchase's reference finds the member's bill.
            Sql("UPDATE Gym_MemberCommon_WebPurchase SET MemberId = @t WHERE TenantId = @t");
            // The bill is found through the purchase's MemberId, which matches
            // Bill_MemberCommonID.
            Sql("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount) VALUES (@t, @t, 1200)");
            DataRow bill = (DataRow)Assert.Single(WebPurchase.GetBillingDetails_ByRef(new[] { new MySqlParameter("@RefValue", "ref2-" + id) }).Rows);
            Assert.Equal(1200m, Convert.ToDecimal(bill["Bill_Amount"]));
        }

        [Fact]
        public void ProductsTypesTermsGatewayDropdownsAndActivationDate()
        {
            // Monthly at 1200 over 12 installments shows amt 100.00, and Yearly (not shown on the
            // web) is left out.
            string list = WebPurchase.WebPurchase_GetProducts(Tenant(new MySqlParameter("@productType", "All")), 2);
            Assert.Contains("productid='" + tenant + "'", list);
            Assert.Contains("amt='100.00'", list);
            Assert.DoesNotContain("Yearly", list);
            Assert.Equal("<option value='0'>Select</option><option value='" + tenant + "'>Gym</option>", WebPurchase.WebPurchase_GetProductType(Tenant()));
            Assert.Equal("No refunds", WebPurchase.WebPurchase_TermsCondition(Tenant()));
            Assert.Equal("Innovate", ((DataRow)Assert.Single(WebPurchase.Get_PaymentGateway_Details(Tenant()).Rows))["pg_name"]);

            Hashtable lists = WebPurchase.WebPurchase_FillDropDown(new[] { new MySqlParameter("@CompanyId", tenant) });
            // The country list has a space after the Select option. The location list gives the
            // locations of the company's clubs.
            Assert.Equal("<option value='0'>Select</option> <option value='" + tenant + "'>India</option>", lists["country"].ToString());
            Assert.Equal("<option value='0'>Select</option> <option value='Baner'>Baner</option><option value='Camp'>Camp</option>", lists["location"].ToString());
            Assert.Contains("<option value='" + (tenant + 1) + "'>South club</option>", lists["center"].ToString());

            string types = "", table = "";
            WebPurchase.WebPurchase_GetCampaignProducts(tenant.ToString(), "All", tenant.ToString(), ref types, ref table);
            Assert.Contains("ProdName='Yearly'  paymentmode='Full Payment'  amt='8000.00'", table);
            Assert.Equal("<option value='All'>All</option><option value='" + tenant + "'>Gym</option>", types);

            // On 2027-01-10 the membership runs until 2027-03-31, so activation is the next day,
            // 2027-04-01.
            DataTable act = WebPurchase.WebPurchase_GetActivationDate(new[] { new MySqlParameter("@memberid", tenant), new MySqlParameter("@producttype", tenant), new MySqlParameter("@CurrentDate", new DateTime(2027, 1, 10)) });
            Assert.Equal(new DateTime(2027, 4, 1), Convert.ToDateTime(act.Rows[0]["ActivationDate"]));
        }
    }
}
