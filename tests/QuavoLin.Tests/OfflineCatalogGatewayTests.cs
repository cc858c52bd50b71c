using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;
using static QuavoLin.Tests.TestDb;
using ApiCatalog = QuavoLin.BLL_API.Catalog;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's offline till pull of tenant, packages and campaigns with its IP and machine-key checks, the mobile
    /// API catalogue, the payment-gateway daemon and web purchase saves, and owner info, on MariaDB: a company
    /// (id = club, 31000100) with a second club, a user (t + 5), a member (t) with a membership and a contract.
    /// </summary>
    public class OfflineCatalogGatewayTests : IDisposable
    {
        const int tenant = 31000100, user = tenant + 5;

        public OfflineCatalogGatewayTests()
        {
            Dispose();
            // Two clubs of one company. Alpha lists two addresses in one comma-separated field;
            // Beta has its own.
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId, tent_IPAddress) VALUES (@t, 'Alpha Club', @t, '10.0.0.5, 10.0.0.6'), (@t + 1, 'Beta Club', @t, '10.0.0.7')");
            Sql("INSERT INTO Users (UserId, UserName, User_Logon, CompanyId, user_FirstName, user_lastName, user_status) VALUES (@t + 5, 'ann', 'ann', @t, 'Ann', 'Lee', 1)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 5, @t, 1)");
            // The machine key belongs to Alpha only.
            Sql("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, MachineKey) VALUES (@t, 'till-31000100')");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@t, 'Gym')");
            Sql("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost) VALUES (@t, 'Monthly', @t, @t, 100), (@t + 1, 'Yearly', @t, @t, 1000)");
            Sql("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid) VALUES (@t, 'Duo', @t)");
            Sql("INSERT INTO gym_campaign (Camp_TenantId, Camp_Name) VALUES (@t, 'Summer')");
            // No client rep yet, so the rep update below has a change to write.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_HostuserID) VALUES (@t, @t, 'Zoe', NULL)");
            // Zoe's membership is Monthly (@t), with the user as session owner. Her contract below
            // is Yearly (@t + 1).
            Sql("INSERT INTO gym_memberproductinfo (Mepi_MemberProductInfoId, Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ProdType, Mepi_Status, Mepi_ActivationDate, Mepi_SessionOwner) VALUES (@t, @t, @t, @t, @t, 5, '2026-01-01', @t + 5)");
            Sql("INSERT INTO gym_membercontract (Tenantid, MemberId, ProductId, Status, ContractStartDate) VALUES (@t, @t, @t + 1, 'Active', '2026-01-01')");
        }

        public void Dispose()
        {
            // Dependent rows are removed before the clubs, user and products they point at. Both
            // clubs go.
            foreach (string t in new[] { "gym_clientrephistory WHERE TenantId = @t", "gym_membercontract WHERE Tenantid = @t", "gym_memberproductinfo WHERE Mepi_tenantId = @t",
                "gym_memberCommon WHERE meco_tenantId = @t", "gym_campaign WHERE Camp_TenantId = @t", "gym_package WHERE pack_tenantid = @t",
                "gym_product WHERE prod_tenantid = @t", "gym_producttype WHERE prty_Id = @t", "Ac_AuthMachineTenantConfig WHERE TenantId = @t",
                "UserTenantAccessLink WHERE utal_userId = @t + 5", "Users WHERE UserId = @t + 5", "tenant WHERE tent_tenantId IN (@t, @t + 1)",
                "Gym_MemberCommon_WebPurchaseProducts WHERE WebPurchaseId = @t", "Gym_MemberCommon_WebPurchase WHERE id = @t", "payment_integration WHERE CompanyID = @t" })
                Sql("DELETE FROM " + t);
        }

        /// <summary>
        /// Returns the scalar so SELECT checks can use the same helper.
        /// </summary>
        static object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        [Fact]
        public void OfflinePull_TenantPackagesCampaigns_TheUsersClubAddresses_AndTheTillsKey()
        {
            // Event id 0 pulls everything the tenant has.
            var odata = new Dictionary<string, object> { { "tenantid", tenant }, { "eventid", 0L } };
            Assert.Equal(new[] { "Alpha Club" }, Col(OfflineBillingBLL.Tenant_sync_pull(odata).Tables[0], "tent_TenantName"));
            DataTable packages = OfflineBillingBLL.Package_sync_pull(odata).Tables[0];
            Assert.Equal(new[] { "Duo" }, Col(packages, "pack_name"));
            Assert.Equal(new[] { "Summer" }, Col(OfflineBillingBLL.Campaign_sync_pull(odata).Tables[0], "Camp_Name"));
            odata["eventid"] = Convert.ToInt64(packages.Rows[0]["EventId"]);
            // Pulling from the package's own EventId returns nothing, so the pull is strictly
            // after the given event.
            Assert.Empty(OfflineBillingBLL.Package_sync_pull(odata).Tables[0].Rows);

            var ips = new Dictionary<string, object> { { "companyid", tenant }, { "userid", user }, { "tenantStaticIP", "" } };
            // With no static IP, the user's clubs are listed. Only Alpha is linked, so Beta's
            // address is absent.
            Assert.Equal(new[] { "10.0.0.5, 10.0.0.6" }, Col(OfflineBillingBLL.Get_CompanyTenantIPs(ips).Tables[0], "tent_IPAddress"));
            ips["tenantStaticIP"] = "10.0.0.6";
            Assert.Single(OfflineBillingBLL.Get_CompanyTenantIPs(ips).Tables[0].Rows);
            ips["tenantStaticIP"] = "10.0.0.7";
            Assert.Empty(OfflineBillingBLL.Get_CompanyTenantIPs(ips).Tables[0].Rows);

            var key = new Dictionary<string, object> { { "tenantid", tenant }, { "machinekey", "till-31000100" } };
            Assert.Equal(1, OfflineBillingBLL.CheckTenantTokenCombination(key));
            key["tenantid"] = tenant + 1;
            // The same key under the other club does not match.
            Assert.Equal(0, OfflineBillingBLL.CheckTenantTokenCombination(key));
        }

        [Fact]
        public void ApiCatalog_ProductTypesProductsAndTheMembersMembershipsAndContracts()
        {
            Assert.Equal(new[] { "Gym" }, Col(ApiCatalog.GetProductType(tenant), "prty_name"));
            Assert.Equal(new[] { "Monthly", "Yearly" }, Col(ApiCatalog.GetProductByProductTypes(tenant, tenant), "prod_name"));
            // No product type has id tenant + 1.
            Assert.Empty(ApiCatalog.GetProductByProductTypes(tenant, tenant + 1).Rows);
            Assert.Equal(new[] { "Monthly" }, Col(ApiCatalog.GetMember_Membership(tenant, tenant), "prod_name"));
            Assert.Equal(new[] { "Yearly" }, Col(ApiCatalog.GetMember_MembershipContract(tenant), "prod_name"));
        }

        [Fact]
        public void GatewayDaemon_AndWebPurchaseProductsSaved()
        {
            Sql("INSERT INTO Gym_MemberCommon_WebPurchase (id, TenantId, meco_Firstname) VALUES (@t, @t, 'Ravi')");
            Sql("INSERT INTO payment_integration (PaymentType, CompanyID, TenantID, MerchantID, Status) VALUES (1, @t, @t, 'M-31', 1)");
            // Both saves share one transaction and are committed before the daemon reads them.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Assert.True(WebPurchase.Save_WebPurchase_Products(tran, P("@WebPurchaseId", tenant, "@ProductId", tenant, "@PaymentMode", "Monthly (Auto)", "@Amount", 100m)) > 0);
                DataTable items = new DataTable();
                foreach (string c in new[] { "WebPurchaseId", "ProductId", "PaymentMode", "Amount" }) items.Columns.Add(c);
                items.Rows.Add(tenant, tenant + 1, "Full Payment", 1000);
                // Two items of the same product with different amounts, both kept.
                items.Rows.Add(tenant, tenant + 1, "Full Payment", 50);
                Assert.Equal(2, WebPurchase.Save_WebPurchase_Products_Multiple(tran, items));
                tran.Commit();
            }
            PaymentGateWayDemonBLL.Proc_WebPurchase_ProcessPayment(Convert.ToString(tenant));

            DataRow pay = PaymentGateWayDemonBLL.Web_PaymentGateway_ProcessData(P("@id", tenant)).Rows.Cast<DataRow>().Single();
            // 100 + 1000 + 50 = 1150 across the three saved items.
            Assert.Equal(1150m, Convert.ToDecimal(pay["Amount"]));
            Assert.Equal("M-31", pay["MerchantID"]);
            string message = "";
            GridView grid = new GridView();
            PaymentGateWayDemonBLL.GetAllPaymentIntegeration(P("@CompanyID", tenant), grid, ref message);
            Assert.Equal(1, grid.Rows.Count);

            Sql("UPDATE payment_integration SET Status = 0 WHERE CompanyID = @t");
            // With the integration switched off (Status 0), nothing is returned for payment.
            Assert.Empty(PaymentGateWayDemonBLL.Web_PaymentGateway_ProcessData(P("@id", tenant)).Rows);
        }

        [Fact]
        public void OwnerInfo_AndOneClientsRepChanged()
        {
            // Rows written: the history row and the member.
            Assert.Equal(2, new MassClientRepBLL().ClientRep_Update_Ucl(P("@tenantId", tenant, "@MemberId", tenant, "@userid", user, "@NewHostUserId", user, "@CreatedDate", DateTime.Now)));
            Assert.Equal(Convert.ToString(user), Convert.ToString(Sql("SELECT NewHostUserId FROM gym_clientrephistory WHERE TenantId = @t")));
            Assert.Equal(new[] { "Ann Lee" }, Col(new MassClientRepBLL().GetClientRepInfo(P("@tenantId", tenant, "@MemberId", tenant)).Tables[0], "ClientRep"));
            // A member looked up under the wrong club is not changed: 0 rows.
            Assert.Equal(0, new MassClientRepBLL().ClientRep_Update_Ucl(P("@tenantId", tenant + 1, "@MemberId", tenant, "@userid", user, "@NewHostUserId", user)));
            Assert.Equal(new[] { "Ann Lee" }, Col(new MassSessionOwnerBLL().GetSessionOwnerInfo(P("@tenantId", tenant, "@memberproductinfoid", tenant)).Tables[0], "SessionOwner"));
        }
    }
}
