using System;
using System.Collections.Generic;
using System.Data;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// The rest of the purchase page's calls (purchase): its lists, the contract group name, extra charges,
    /// stock by key fob; the closed-period check and the offline till's sync error log.
    /// </summary>
    public class PurchaseListsTests
    {
        public PurchaseListsTests() { Session(); }

        /// <summary>
        /// The club's memberships (by type, and for the offline till), taxes and membership type, the member's
        /// eligible campaign, the next name of a contract group, extra-charge lines and the stock of a key fob.
        /// </summary>
        [Fact]
        public void PurchaseLists_ComeFromTheClubsSettings()
        {
            int tenant = NewTenant();
            Scalar("UPDATE gym_product SET prod_tenantid = @p0, prod_basecost = 900 WHERE prod_Id = @p0", tenant);
            Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid) VALUES (@p0 + 1000000, 'Locker', 2, @p0)", tenant);
            Scalar("INSERT INTO gym_campaign (Camp_CampaignId, Camp_TenantId, Camp_Name) VALUES (@p0, @p0, 'New year')", tenant);
            Scalar("INSERT INTO gym_campaignproduct (cp_CampaignId, cp_ProductId, cp_Price) VALUES (@p0, @p0, 700)", tenant);
            Scalar("INSERT INTO gym_taxmaster (tax_CompanyId, tax_TenantId, tax_Name, tax_Percent) VALUES (1, @p0, 'GST', 18)", tenant);
            Scalar("INSERT INTO gym_membershiptype (MST_Tenant_Id, MST_Name) VALUES (@p0, 'Individual')", tenant);
            Scalar("INSERT INTO Stock_Record_Details (CenterId, MemberId, RecordType, StockId, StockName, BarcodeNo, GivenStock, ReturnStock) VALUES (@p0, @p0, 'outward', 5, 'Key fob', 'FOB-1', 1, 0)", tenant);
            DataTable eligible = new DataTable();
            eligible.Columns.Add("Camp_CampaignId", typeof(int));
            eligible.Rows.Add(tenant);

            DataSet lists = purchase.GetMemberships(tenant, "1", eligible, tenant, false, DateTime.Now, 0, "no");
            Assert.Equal("Gold 3 months", ((DataRow)Assert.Single(lists.Tables[0].Rows))["prod_name"]);
            Assert.Equal(700m, ((DataRow)Assert.Single(lists.Tables[2].Rows))["cp_Price"]);
            Assert.Equal(2, purchase.GetMemberships_Offline(tenant, "").Tables[0].Rows.Count);
            Assert.Equal("GST", purchase.GetTaxDetails(1, tenant).Tables[0].Rows[0]["tax_Name"]);
            Assert.Equal(Scalar("SELECT MST_Id FROM gym_membershiptype WHERE MST_Tenant_Id = @p0", tenant).ToString(), purchase.Membershiptype(tenant));

            Assert.Equal(0, purchase.CheckDuplicateContractGroupName(tenant, "Rao family"));
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Common.UpdateGroupInfoContract(tran, 0, "Rao family", Guid.NewGuid().ToString(), tenant.ToString(), 1, tenant, 7, "[]", tenant, 0);
                Common.UpdateGroupInfoContract(tran, 0, "Rao family2", Guid.NewGuid().ToString(), tenant.ToString(), 1, tenant, 7, "[]", tenant, 0);
                tran.Commit();
            }
            Assert.Equal(2, purchase.CheckDuplicateContractGroupName(tenant, "Rao family"));

            ClsMemberBilling billing = new ClsMemberBilling { _AllAdditionalPayment = new[] { new ClsAdditionalPaymentData { adpy_description = "Towel" } } };
            Assert.Equal("Towel", purchase.DtSaveAdditionalPayment(billing).Rows[0]["adpy_description "]);

            DataRow fob = (DataRow)Assert.Single(purchase.FunGetStockByKeyFobID(DateTime.Today.ToString("dd-MMM-yyyy"), tenant, "FOB-1").Rows);
            Assert.Equal(1m, fob["BalanceStock"]);
        }

        /// <summary>A closed bill/receipt period refuses entries dated in it; an open one lets them through.</summary>
        [Fact]
        public void CheckIfTheSessionIsClosed_RefusesOnlyTheClosedPeriod()
        {
            int tenant = NewTenant();
            string t = tenant.ToString();
            Scalar("INSERT INTO mstBillReceiptClosingPeriod (brcp_tenantid, brcp_fromdate, brcp_todate, brcp_status) VALUES (@p0, '2025-01-01', '2025-01-31', 0)", tenant);

            Assert.StartsWith("The accounts has been closed for the period from ", BPAddPaymentMstBLL.checkifthesessionisclosed("10-Jan-2025", t, t, t));
            Assert.Equal("", BPAddPaymentMstBLL.checkifthesessionisclosed("10-Feb-2025", t, t, t));
        }

        /// <summary>The offline till's sync error is written to the error log.</summary>
        [Fact]
        public void LogSyncError_WritesTheErrorLog()
        {
            int tenant = NewTenant();
            var error = new Dictionary<string, object> { { "errorexeption", "bill 12 rejected" }, { "errorurl", "sync/push" }, { "tenantid", tenant.ToString() }, { "utility", "offline billing" } };

            Assert.Equal(1, OfflineBillingBLL.Log_SyncError(error));
            Assert.Equal("bill 12 rejected", Scalar("SELECT ErrorExeption FROM ErrorLog WHERE TenantId = @p0", tenant.ToString()));
        }
    }
}
