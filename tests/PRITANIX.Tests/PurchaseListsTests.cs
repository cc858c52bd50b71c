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
        /// The club's membership type, the next name of a contract group and extra-charge lines (the lists of
        /// memberships, taxes and key fob stock go through 009's purchase, as 006's do: tests/QuavoLin.Tests).
        /// </summary>
        [Fact]
        public void PurchaseLists_ComeFromTheClubsSettings()
        {
            int tenant = NewTenant();
            Scalar("INSERT INTO gym_membershiptype (MST_Tenant_Id, MST_Name) VALUES (@p0, 'Individual')", tenant);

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
