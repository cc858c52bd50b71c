using System;
using System.Data;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// ContractManagementBLL's contract set-up jobs (contract masters with products and additional
    /// payments, additional payment masters, sales commission plans) and the member contract's
    /// renewal, card token and payments, on MariaDB. Each instance works on a tenant of its own
    /// (23.0M-23.4M), which it removes afterwards.
    /// </summary>
    public class ContractMasterTests : IDisposable
    {
        readonly int tenant, member;
        static readonly Random rnd = new Random();

        public ContractMasterTests()
        {
            // Tenants run from 23000000 to 23399999, and the member id is the tenant id.
            lock (rnd) tenant = 23000000 + rnd.Next(400000);
            member = tenant;
        }

        public void Dispose()
        {
            // Master rows go first, each found through its own master's tenant and told apart by
            // mr_for. Deleting the masters first would leave them unreachable.
            foreach (string del in new[] {
                "DELETE FROM gym_masterrows WHERE mr_masterid IN (SELECT bpap_id FROM gym_billingproductadditionalpayment WHERE bpap_tenantId = @t) AND mr_for = 'bpap'",
                "DELETE FROM gym_masterrows WHERE mr_masterid IN (SELECT scp_id FROM gym_salescommissionplan WHERE scp_tenantid = @t) AND mr_for = 'salescom'",
                "DELETE FROM gym_billingproductadditionalpayment WHERE bpap_tenantId = @t",
                "DELETE FROM gym_salescommissionplan WHERE scp_tenantid = @t",
                "DELETE FROM gym_contractproducts WHERE TenantId = @t",
                "DELETE FROM gym_contractadditionalpayment WHERE TenantId = @t",
                "DELETE FROM gym_contractmaster WHERE Tenantid = @t",
                "DELETE FROM gym_membercontracttokenhistory WHERE mcth_tenantid = @t",
                "DELETE FROM gym_membercardtoken WHERE TenantId = @t", "DELETE FROM gym_recurringdownload WHERE TenantID = @t",
                "DELETE FROM gym_memberCommon WHERE meco_tenantId = @t",
                "DELETE FROM gym_billingpayment WHERE Bipy_tenantId = @t",
                "DELETE FROM gym_billing WHERE Bill_TenantId = @t",
                "DELETE FROM gym_membercontract WHERE Tenantid = @t" })
                Scalar(del);
        }

        object Scalar(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>
        /// Every column is a string column. A null cell is stored as DBNull, and a table with no
        /// rows is still a valid argument.
        /// </summary>
        static DataTable Rows(string columns, params object[][] rows)
        {
            DataTable dt = new DataTable();
            foreach (string c in columns.Split(','))
                dt.Columns.Add(c);
            foreach (object[] r in rows)
                dt.Rows.Add(r);
            return dt;
        }

        /// <summary>
        /// Commits only if work returns without throwing.
        /// </summary>
        static T InTransaction<T>(Func<MySqlTransaction, T> work)
        {
            MySqlTransaction tran = DataProvider.GetTransaction();
            using (MySqlConnection c = tran.Connection)
            {
                T result = work(tran);
                tran.Commit();
                return result;
            }
        }

        [Fact]
        public void ContractDetails_InsertUpdateAndRead_WithProductsAndAdditionalPayments()
        {
            int addpay = Convert.ToInt32(Scalar("INSERT INTO gym_billingproductadditionalpayment (bpap_tenantId, bpap_name) VALUES (@t, 'Joining fee'); SELECT LAST_INSERT_ID()"));
            DataTable master = Rows("ContractName,ContractPrice,Occurance,Status,CreatedBy", new object[] { "Gold 12", "1200", "12", "1", "7" });
            // One product is named by ProductID and one by PackageID, each with the other left
            // null.
            DataTable products = Rows("ProductID,PackageID,Price,IsRecurring", new object[] { "11", null, "100", "1" }, new object[] { null, "5", "50", "0" });
            DataTable addpays = Rows("AdditionalPaymentMstId,IsRecurring", new object[] { addpay, "0" });
            Assert.True(InTransaction(t => ContractManagementBLL.insertcontractdetailsBLL(t, master, products, addpays, tenant)) > 0);
            // This test makes one master for its tenant, so the MAX is it.
            int id = Convert.ToInt32(Scalar("SELECT MAX(ContractID) FROM gym_contractmaster WHERE Tenantid = @t"));

            DataSet ds = ContractManagementBLL.getcontractmasterBLL(id, tenant);
            Assert.Equal("Gold 12", ds.Tables[0].Rows[0]["ContractName"]);
            Assert.Equal(2, ds.Tables[1].Rows.Count);
            Assert.Equal("Joining fee", ((DataRow)Assert.Single(ds.Tables[2].Rows))["bpap_name"]);
            // Another tenant reads nothing of this contract.
            Assert.Empty(ContractManagementBLL.getcontractmasterBLL(id, tenant + 1).Tables[0].Rows);

            // Only price and updater are given; the name stays, as checked below.
            master = Rows("ContractID,ContractPrice,UpdatedBy", new object[] { id, "1500", "8" });
            products = Rows("ProductID,Price,IsRecurring", new object[] { "12", "125", "1" });
            InTransaction(t => ContractManagementBLL.updatecontractdetailsBLL(t, master, products, addpays, tenant));
            // An empty table removes the contract's existing additional payments. The single
            // recurring row read back is the one added next.
            InTransaction(t => ContractManagementBLL.updatecontractadditionalpaymentBLL(t, Rows("AdditionalPaymentMstId,IsRecurring"), tenant, id));
            // A product and an additional payment added to the contract as they are.
            InTransaction(t => ContractManagementBLL.addPPAToContract(t, Rows("TenantId,ContractID,PackageID,Price", new object[] { tenant, id, "9", "20" }),
                Rows("TenantId,ContractId,AdditionalPaymentMstId,IsRecurring", new object[] { tenant, id, addpay, "1" })));
            ds = ContractManagementBLL.getcontractmasterBLL(id, tenant);
            Assert.Equal(1500m, Convert.ToDecimal(ds.Tables[0].Rows[0]["ContractPrice"]));
            Assert.Equal("Gold 12", ds.Tables[0].Rows[0]["ContractName"]);
            // Product 12 replaced the earlier products; package 9 was added with no product id.
            Assert.Equal(new[] { "12", "" }, new[] { Convert.ToString(ds.Tables[1].Rows[0]["ProductID"]), Convert.ToString(ds.Tables[1].Rows[1]["ProductID"]) });
            Assert.Equal(1, Convert.ToInt32(((DataRow)Assert.Single(ds.Tables[2].Rows))["IsRecurring"]));
        }

        [Fact]
        public void ContractMasters_RenewalsListed_AndMastersUpdatedByRow()
        {
            Assert.Equal(2, InTransaction(t => ContractManagementBLL.insertcontractmasterBLL(Rows("Tenantid,ContractName,ContractPrice",
                new object[] { tenant, "Silver", "600" }, new object[] { tenant, "Silver renewal", "550" }), t)));
            // The renewal relies on the two masters getting consecutive ids in insert order, MIN
            // being the first.
            int silver = Convert.ToInt32(Scalar("SELECT MIN(ContractID) FROM gym_contractmaster WHERE Tenantid = @t"));
            // Nothing is listed until a master names a renewal contract.
            Assert.Empty(ContractManagementBLL.getrenewalcontractmastersBLL(tenant).Tables[0].Rows);

            Assert.Equal(1, InTransaction(t => ContractManagementBLL.updatecontractmasterBLL(Rows("ContractID,RenewalContractId,AfterContractOption",
                new object[] { silver, silver + 1, "renew" }), t)));
            DataRow renewal = (DataRow)Assert.Single(ContractManagementBLL.getrenewalcontractmastersBLL(tenant).Tables[0].Rows);
            Assert.Equal("Silver renewal", renewal["RenewalContractName"]);
            Assert.Equal("renew", renewal["AfterContractOption"]);
        }

        [Fact]
        public void AdditionalPaymentMaster_AndSalesCommissionPlan_AreSavedWithTheirRows()
        {
            DataTable owners = Rows("UserId,Commission", new object[] { "3", "10" }, new object[] { "4", "5" });
            Assert.True(InTransaction(t => ContractManagementBLL.insertaddpaymstBLL(t, "1", tenant.ToString(), "Locker", "active", "fixed", "250", "2", "no",
                "1", "trainer", "LOCK", "#fff", "key", "tenant", "7", DateTime.Today.ToString("yyyy-MM-dd"), "single", "300", owners)) > 0);
            int id = Convert.ToInt32(Scalar("SELECT bpap_id FROM gym_billingproductadditionalpayment WHERE bpap_tenantId = @t"));
            // Each owner row becomes one master row.
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM gym_masterrows WHERE mr_for = 'bpap' AND mr_masterid = @p0", id));

            // Another tenant's page cannot change it.
            Assert.Equal(0, InTransaction(t => ContractManagementBLL.updateaddpaymstBLL(t, "1", (tenant + 1).ToString(), "X", "inactive", "fixed", "1", "2", "no",
                "1", "trainer", "LOCK", "#fff", "key", "tenant", "7", null, "single", "1", id.ToString(), owners)));
            InTransaction(t => ContractManagementBLL.updateaddpaymstBLL(t, "1", tenant.ToString(), "Locker", "inactive", "fixed", "275", "2", "no",
                "1", "trainer", "LOCK", "#fff", "key", "tenant", "7", null, "single", "300", id.ToString(), Rows("UserId,Commission", new object[] { "3", "12" })));
            Assert.Equal(275m, Convert.ToDecimal(Scalar("SELECT bpap_comp_def_amt FROM gym_billingproductadditionalpayment WHERE bpap_id = @p0", id)));
            // The replacing row's commission is read from its JSON.
            Assert.Equal("12", Scalar("SELECT JSON_VALUE(mr_row, '$.Commission') FROM gym_masterrows WHERE mr_for = 'bpap' AND mr_masterid = @p0", id));

            Assert.True(InTransaction(t => ContractManagementBLL.insertsalescomdataBLL(t, tenant.ToString(), "2026-01-01", "2026-12-31", "Q plan", "active", "7",
                DateTime.Today.ToString("yyyy-MM-dd"), "membership", Rows("From,To,Percent", new object[] { "0", "10000", "2" }))) > 0);
            Assert.Equal("Q plan", Scalar("SELECT scp_planname FROM gym_salescommissionplan WHERE scp_tenantid = @t"));
            // The plan's single band is stored as its one master row.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM gym_masterrows r JOIN gym_salescommissionplan p ON p.scp_id = r.mr_masterid AND r.mr_for = 'salescom' WHERE p.scp_tenantid = @t"));
        }

        [Fact]
        public void MemberContract_RenewActivateTokenAndPayments()
        {
            // Created cancelled, so activation below has something to change.
            DataTable dt = Rows("MemberId,Tenantid,Contractid,ContractPrice,TotalOccurance,Status", new object[] { member, tenant, 3, "1200", "12", "cancelled" });
            int mc = Convert.ToInt32(InTransaction(t => ContractManagementBLL.createContract(dt, t)).Rows[0]["MemberContractid"]);

            DataTable updated = InTransaction(t => ContractManagementBLL.updateContract(Rows("MemberContractid,NextInstallmentAmt", new object[] { mc, "100" }), t));
            Assert.Equal(100m, Convert.ToDecimal(updated.Rows[0]["NextInstallmentAmt"]));

            DateTime now = new DateTime(2026, 12, 1, 10, 0, 0);
            // Activation sets the status to active, the token from "55" and the end date from the
            // row.
            DataTable renewed = InTransaction(t => ContractManagementBLL.updateandactivatecontract_getdataBLL(Rows("MemberContractid,ContractEndDate",
                new object[] { mc, "2027-11-30" }), t, tenant, now, 7, "55", "00"));
            DataRow row = (DataRow)Assert.Single(renewed.Rows);
            Assert.Equal("active", row["Status"]);
            Assert.Equal(55, Convert.ToInt32(row["Member_TokenId"]));
            Assert.Equal(new DateTime(2027, 11, 30), Convert.ToDateTime(row["ContractEndDate"]));
            // Another tenant's activation changes nothing.
            Assert.Equal(0, InTransaction(t => ContractManagementBLL.updateandactivatecontractBLL(Rows("MemberContractid", new object[] { mc }), t, tenant + 1, now, 7, "56", "00")));

            // The member's card token moves to a new card; with no contract named, every active one.
            InTransaction(t => ContractManagementBLL.UpdateCardmappingwithcontractBLL(t, tenant, member, "0", 60, 7, now, "guid-60"));
            Assert.Equal(60, Convert.ToInt32(ContractManagementBLL.getMemberContractDetailsBLL(member, tenant, mc, null).Rows[0]["Member_TokenId"]));
            // The token history keeps the new card's guid.
            Assert.Equal("guid-60", Scalar("SELECT mcth_guidtokenno FROM gym_membercontracttokenhistory WHERE mcth_tenantid = @t"));

            // Its installments: the bills of the contract and what was paid on each.
            int bill = Convert.ToInt32(Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount, Bill_Balance, Bill_ContractID) VALUES (@t, @p0, 100, 40, @p1); SELECT LAST_INSERT_ID()", member, mc));
            Scalar("INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid) VALUES (@t, @p0, 60)", bill);
            DataRow pay = (DataRow)Assert.Single(ContractManagementBLL.getMemberContractPaymentDetailsBLL(member, mc, tenant).Rows);
            Assert.Equal(bill, Convert.ToInt32(pay["Bill_BillingID"]));
            Assert.Equal(60m, Convert.ToDecimal(pay["AmountPaid"]));
            Assert.Equal(100m, Convert.ToDecimal(pay["NextInstallmentAmt"]));
        }

        [Fact]
        public void MemberToken_DownloadsTheDueInstallmentsOnce_WithTheirChecks()
        {
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_Balance) VALUES (@t, @t, 'Ira', 0), (@t + 1, @t, 'Om', 0)");
            // Cards are stored encrypted. One expires after the test's day and one before it.
            int good = Convert.ToInt32(Scalar("INSERT INTO gym_membercardtoken (TenantId, MemberId, CardNo, CardExpiryDate) VALUES (@t, @t, @p0, '2030-01-31'); SELECT LAST_INSERT_ID()",
                Common.EncryptWithKeyNEW("4111111111111111", "YOUR_CARD_KEY")));
            int expired = Convert.ToInt32(Scalar("INSERT INTO gym_membercardtoken (TenantId, MemberId, CardNo, CardExpiryDate) VALUES (@t, @t + 1, @p0, '2020-01-31'); SELECT LAST_INSERT_ID()",
                Common.EncryptWithKeyNEW("5500000000000004", "YOUR_CARD_KEY")));
            DataTable dt = Rows("MemberId,Tenantid,Contractid,Member_TokenId,NextInstallmentDate,NextInstallmentAmt",
                new object[] { member, tenant, 3, good, "2026-12-20", "100" }, new object[] { member + 1, tenant, 3, expired, "2026-12-20", "80" });
            InTransaction(t => ContractManagementBLL.createContract(dt, t));

            string tokenset = "", error = "";
            DataSet file = ContractManagementBLL.getmembertokanBLL(tenant, "2026-12-20", 7, DateTime.Now, "00", ref tokenset, ref error, 1);
            Assert.Equal("", error);
            // Each download gets a new 10-character token set.
            Assert.Equal(10, tokenset.Length);
            DataRow[] rows = file.Tables["dt1"].Select("", "CustomerID");
            // The file carries the card decrypted. The expired card's row is still listed, marked
            // invalid with its error.
            Assert.Equal(new[] { "4111111111111111", "1", "" }, new[] { (string)rows[0]["CardNo"], (string)rows[0]["IsValid"], Convert.ToString(rows[0]["Error"]) });
            Assert.Equal(new[] { "0", "Card is expired." }, new[] { (string)rows[1]["IsValid"], (string)rows[1]["Error"] });
            // Both rows are stored under the token set, and neither card is stored as its plain
            // number.
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM gym_recurringdownload WHERE TenantID = @t AND Uniquetokenset = @p0 AND CardNo <> '4111111111111111'", tokenset));

            // The same date is not downloaded twice, and a date with nothing due has no file.
            ContractManagementBLL.getmembertokanBLL(tenant, "2026-12-20", 7, DateTime.Now, "00", ref tokenset, ref error, 1);
            Assert.Equal("This file is already downloaded.", error);
            error = "";
            ContractManagementBLL.getmembertokanBLL(tenant, "2026-12-21", 7, DateTime.Now, "00", ref tokenset, ref error, 1);
            Assert.Equal("There is no file to download", error);
        }

        [Fact]
        public void MemberToken_AnIdInTwoBatchesIsRefusedInBoth()
        {
            DataSet batches = new DataSet();
            foreach (string name in new[] { "dt1", "dt2" })
            {
                DataTable dt = Rows("CustomerID,EffectiveDate,CardNo,CardExpiryDate,Amount", new object[] { "43070001_43070002", "2026-12-20", "4111111111111111", "2030-01-31", "100" });
                dt.TableName = name;
                batches.Tables.Add(dt);
            }
            // The same customer id in two batches marks the row invalid in both.
            foreach (DataTable dt in ContractManagementBLL.FunValidateRecurringData(batches).Tables)
                Assert.Equal(new[] { "0", "Duplicate customer id found." }, new[] { Convert.ToString(dt.Rows[0]["IsValid"]), Convert.ToString(dt.Rows[0]["Error"]) });
        }
    }
}
