using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// Owner changes on MariaDB: clients moved to another client rep (MassClientRepBLL) and memberships to another
    /// session owner (MassSessionOwnerBLL), all that a filter gives, chosen ones and one, with history; and 006
    /// BillingBLL's bill and session owner screens, bill transaction and the reads by bill. Each test works on a
    /// tenant of its own (22.40M-22.45M; its users, members and memberships up to 22.60M).
    /// </summary>
    public class OwnerChangeTests : IDisposable
    {
        /// <summary>
        /// Users are tenant, tenant + 50000 and tenant + 100000. With tenant in
        /// 22,400,000-22,449,999 these fall in three separate bands, so two tenants never share a
        /// user id. For example, tenant 22,410,000 gives reps 22,410,000, 22,460,000 and
        /// 22,510,000.
        /// </summary>
        readonly int tenant, rep1, rep2, rep3;
        static readonly Random rnd = new Random();

        public OwnerChangeTests()
        {
            // Random is not thread-safe, so the lock keeps concurrent constructions from drawing
            // from it at the same time.
            lock (rnd) tenant = 22400000 + rnd.Next(50000);
            rep1 = tenant; rep2 = tenant + 50000; rep3 = tenant + 100000;
            Sql("INSERT INTO tenant (tent_tenantId, tent_Name) VALUES (@t, 'Owner club')");
            // Rita can be both client rep and session owner, Sam only client rep, Tom only session
            // owner (see the access templates below). The expected "Rita,Sam" and "Rita,Tom" lists
            // rest on this.
            Sql("INSERT INTO Users (UserId, UserName, Department, user_status) VALUES (@t, 'Rita', 'Sales', 1), (@t + 50000, 'Sam', 'Sales', 1), (@t + 100000, 'Tom', 'Trainers', 1)");
            Sql("INSERT INTO AccessTemplate (accesstemplateId, CanBeClientRep, CanBeSessionOwner) VALUES (@t, 1, 1), (@t + 50000, 1, 0), (@t + 100000, 0, 1)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t, @t, @t), (@t + 50000, @t, @t + 50000), (@t + 100000, @t, @t + 100000)");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_clientrephistory WHERE TenantId = @t");
            Sql("DELETE FROM gym_sessionownerhistory WHERE TenantId = @t");
            // Bill owner history has no tenant column, so it is reached through gym_billing and
            // must go before gym_billing is deleted below.
            Sql("DELETE h FROM gym_billownerhistory h JOIN gym_billing b ON b.Bill_BillingID = h.BillId WHERE b.Bill_TenantId = @t");
            // Children go before their parents: transactions, receipt links, receipts, payments
            // and bill links before bills, and memberships and products before members.
            Sql("DELETE FROM gym_billtransaction WHERE Tenantid = @t");
            Sql("DELETE FROM gym_billingreceiptlink WHERE Birl_TenantId = @t");
            Sql("DELETE FROM gym_billingreceipt WHERE Bire_TenantId = @t");
            Sql("DELETE FROM gym_billingpayment WHERE Bipy_tenantId = @t");
            Sql("DELETE FROM gym_billinglink WHERE Libi_TenantId = @t");
            Sql("DELETE FROM gym_billing WHERE Bill_TenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            Sql("DELETE FROM gym_product WHERE prod_tenantid = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_tenantId = @t");
            Sql("DELETE FROM AccessTemplate WHERE accesstemplateId IN (@t, @t + 50000, @t + 100000)");
            Sql("DELETE FROM Users WHERE UserId IN (@t, @t + 50000, @t + 100000)");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>
        /// Joins one column in row order with commas; an empty table gives "".
        /// </summary>
        static string Column(DataTable dt, string name) { return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name]))); }

        /// <summary>Four clients of rep 1 (two active, one inactive) and one of rep 2; ids tenant + 0, 50000, 100000, 150000.</summary>
        int[] Clients()
        {
            // A, B and C belong to Rita, D to Sam. C is the only inactive one, and A, C and D
            // share the North location.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_Status, meco_addrLocatoin, meco_EnrollmentDate, meco_HostuserID) VALUES " +
                "(@t, @t, 'A', 'Active', 'North', '2026-01-10', @t), (@t + 50000, @t, 'B', 'Active', 'South', '2026-02-10', @t), " +
                "(@t + 100000, @t, 'C', 'Inactive', 'North', '2026-03-10', @t), (@t + 150000, @t, 'D', 'Active', 'North', '2026-03-10', @t + 50000)");
            return new[] { tenant, tenant + 50000, tenant + 100000, tenant + 150000 };
        }

        /// <summary>
        /// Subtracting the tenant gives each client's rep as 0 (Rita), 50000 (Sam) or 100000 (Tom),
        /// in member order. At the start this reads "0,0,0,50000".
        /// </summary>
        string Reps() { return Convert.ToString(Sql("SELECT GROUP_CONCAT(meco_HostuserID - @t ORDER BY meco_Commonid) FROM gym_memberCommon WHERE meco_tenantId = @t")); }

        [Fact]
        public void MassClientRep_AllSelectedAndSingle_WithHistory()
        {
            int[] m = Clients();
            // Active clients of Rita only: A and B. C is inactive and D is Sam's.
            MassClientRepBLL bll = new MassClientRepBLL { tenantid = tenant, tenantsid = tenant.ToString(), userid = 7, CreatedDate = DateTime.Now, FromDate = "", ToDate = "",
                ClientStatus = "Active", Location = "", pagesorting = "", pagemode = "", hostId = rep1, PageIndex = 1, PageSize = 10 };
            ErrorCodes error;
            DataSet list = bll.ClientGetAll(out error);
            Assert.Equal(m[0] + "," + m[1], Column(list.Tables[0], "meco_Commonid"));
            Assert.Equal("Rita", list.Tables[0].Rows[0]["Client_Rep"]);
            Assert.Equal("Rita,Sam", Column(bll.ClientRepGetAll(out error).Tables[0], "Client_Rep"));
            Assert.Equal("Rita,Sam", Column(bll.GetAllClientRep().Tables[0], "Client_Rep"));
            Assert.Equal(tenant.ToString(), new MassClientRepBLL { userid = rep1 }.GetAllCenters(null));

            bll.NewHostUserId = rep3;
            // Both filtered clients go to Tom; C and D keep their reps.
            Assert.Equal(2, Convert.ToInt32(bll.MassClientRep_Update().Rows[0]["UpdatedCount"]));
            Assert.Equal("100000,100000,0,50000", Reps());

            bll.Selected_Member = m[2] + "," + m[3];
            bll.NewHostUserId = rep2;
            // Counts 2 even though D already belonged to Sam.
            Assert.Equal(2, Convert.ToInt32(bll.Selected_MassClientRep_Update().Rows[0]["UpdatedCount"]));
            bll.Memberid = m[0];
            Assert.Equal(1, Convert.ToInt32(bll.ClientRep_Update().Rows[0]["UpdatedCount"]));
            Assert.Equal("50000,100000,50000,50000", Reps());

            DataTable history = bll.ClientRepHistoryGetAll();
            // Member A's two moves, newest first: Rita to Tom by the filter, then Tom to Sam on
            // its own.
            Assert.Equal("Tom>Sam,Rita>Tom", string.Join(",", history.Rows.Cast<DataRow>().Select(r => r["OldClientRep"] + ">" + r["NewClientRep"])));
        }

        /// <summary>Three memberships sold to a member, owned by rep 1 (two of product type 2) and rep 3.</summary>
        int[] Memberships()
        {
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName) VALUES (@t, @t, 'A')");
            Sql("INSERT INTO gym_product (prod_Id, prod_tenantid, prod_name, prod_type) VALUES (@t * 10 + 1, @t, 'Gym 1M', 2)");
            // The values go in as @p0 type, @p1 owner, @p2 activation date, which is not the order
            // of the columns.
            foreach (object[] v in new[] { new object[] { 2, rep1, "2026-01-05" }, new object[] { 2, rep1, "2026-02-05" }, new object[] { 3, rep3, "2026-02-05" } })
                Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ProdType, Mepi_Status, Mepi_ActivationDate, Mepi_SessionOwner) VALUES (@t, @t, @t * 10 + 1, @p0, 1, @p2, @p1)", v);
            // Ids are read back in insert order, so p[0] is the January membership of type 2, p[1]
            // the February one and p[2] Tom's type 3.
            return Convert.ToString(Sql("SELECT GROUP_CONCAT(Mepi_MemberProductInfoId ORDER BY Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_tenantId = @t")).Split(',').Select(int.Parse).ToArray();
        }

        string Owners() { return Convert.ToString(Sql("SELECT GROUP_CONCAT(Mepi_SessionOwner - @t ORDER BY Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_tenantId = @t")); }

        [Fact]
        public void MassSessionOwner_AllSelectedAndSingle_WithHistory()
        {
            int[] p = Memberships();
            MassSessionOwnerBLL bll = new MassSessionOwnerBLL { tenantid = tenant, tenantsid = tenant.ToString(), userid = 7, CreatedBy = 7, CreatedDate = DateTimeOffset.Now,
                SessioOwnerId = rep1, FromDate = "2026-01-01", ToDate = "2026-01-31", MembershipType = "2", MembershipStatus = "", pagesorting = "", pagemode = "", PageIndex = 1, PageSize = 10 };
            ErrorCodes error;
            // Rita's type 2 memberships activated in January: only p[0].
            Assert.Equal(p[0].ToString(), Column(bll.ClientGetAll_SessionOwnerChange(out error).Tables[0], "Mepi_MemberProductInfoId"));
            Assert.Equal("Rita,Tom", Column(bll.SessionOwnerChange_GetAll(out error).Tables[0], "Client_Rep"));
            Assert.Equal("Rita,Tom", Column(bll.GetAllSessionOwner().Tables[0], "Client_Rep"));

            bll.NewSessionOwnerId = rep3;
            // Only p[0] moves to Tom, so the owners read "100000,0,100000".
            Assert.Equal(1, Convert.ToInt32(bll.MassSessionOwner_Update().Rows[0]["UpdatedCount"]));
            Assert.Equal("100000,0,100000", Owners());

            bll.Selected_MemberProdInfoIds = p[1] + "," + p[2];
            bll.NewSessionOwnerId = rep1;
            // Counts 2 although p[1] was already Rita's.
            Assert.Equal(2, Convert.ToInt32(bll.Selected_MassSessionOwner_Update().Rows[0]["UpdatedCount"]));
            bll.MemberProdInfoId = p[0];
            Assert.Equal(1, Convert.ToInt32(bll.SessionOwner_Update().Rows[0]["UpdatedCount"]));
            Assert.Equal("0,0,0", Owners());

            // p[0]'s history, newest first: Tom back to Rita, after Rita to Tom.
            Assert.Equal("Tom>Rita,Rita>Tom", string.Join(",", bll.SessionOwnerHistoryGetAll().Rows.Cast<DataRow>().Select(r => r["OldSessionOwnerName"] + ">" + r["NewSessionOwnerName"])));
        }

        [Fact]
        public void BillAndSessionOwners_TransactionAndReadsByBill()
        {
            int[] p = Memberships();
            Sql("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_No, Bill_Amount, BillOwner) VALUES (@t, @t, 'B-1', 3000, @t)");
            int bill = Convert.ToInt32(Sql("SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @t"));
            // Parameters are @p0 = p[0], @p1 = bill, @p2 = p[1], so both memberships are linked to
            // the one bill.
            Sql("INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (@t, @p0, @p1), (@t, @p2, @p1)", p[0], bill, p[1]);
            Sql("INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType) VALUES (@t, @p0, 1000, 'Cash'), (@t, @p0, 500, 'Card')", bill);
            Sql("INSERT INTO gym_billingreceipt (Bire_TenantId, Bire_BillNo, Bire_ReceiptNo) VALUES (@t, @p0, 'R-1')", bill);
            // One receipt crossed with the two payments gives two receipt links.
            Sql("INSERT INTO gym_billingreceiptlink (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId) SELECT @t, r.Bire_ReceiptId, @p0, y.Bipy_PaymentId FROM gym_billingreceipt r, gym_billingpayment y WHERE r.Bire_TenantId = @t AND y.Bipy_tenantId = @t", bill);

            BillingBLL bll = new BillingBLL { TenantId = tenant, ClubId = tenant.ToString(), BillingId = bill, MemberProductInfoId = p[0], CreatedBy = 7, UpdatedDate = DateTimeOffset.Now };
            Assert.Equal("Rita", bll.CurrentBillOwnerDetails().Rows[0]["BillOwnerName"]);
            Assert.Equal("Rita,Tom", Column(bll.GetUsersForSessionOwner(), "usreName"));
            bll.BillOwner = rep2;
            Assert.Equal("Sam", bll.BillOwner_Update().Rows[0]["BillOwnerName"]);
            Assert.Equal("Rita>Sam", string.Join(",", bll.CurrentBillOwnerHistory().Rows.Cast<DataRow>().Select(r => r["OldBillOwnerName"] + ">" + r["NewBillOwnerName"])));

            Assert.Equal("Rita", bll.CurrentSessionOwnerDetails().Rows[0]["SessionOwnerName"]);
            bll.SessionOwner = rep3;
            Assert.Equal("Tom", bll.SessionOwner_Update().Rows[0]["SessionOwnerName"]);
            Assert.Equal("Rita>Tom", string.Join(",", bll.SessionOwnerHistory().Rows.Cast<DataRow>().Select(r => r["OldSessionOwnerName"] + ">" + r["NewSessionOwnerName"])));

            Assert.Equal("Cash,Card", Column(BillingBLL.GetReceiptPayments("", bill.ToString(), tenant.ToString()), "Bipy_PaymentType"));
            Assert.Equal("1000.00,500.00", Column(BillingBLL.GetBillingPaymentByBillid(bill, tenant), "Bipy_AmountPaid"));
            Assert.Equal(p[0] + "," + p[1], Column(BillingBLL.GetMemberProductInfoByBillid(bill), "Mepi_MemberProductInfoId"));

            // The bill transaction calls run inside a request whose session holds UserID 7. The
            // finally block clears HttpContext.Current so later tests start without it.
            TestDb.WebRequest("http://127.0.0.1/makepayment.aspx");
            HttpContext.Current.Session["UserID"] = 7;
            try
            {
                using (MySqlTransaction tran = DataProvider.GetTransaction())
                {
                    BillingBLL.InsertUpdateBillTransaction(tran, bill, 0, 0, "Cash", 3000m, "SaveMembershipBill", tenant, "", "", "");
                    BillingBLL.InsertUpdateBillTransaction(tran, bill, 1, 11, "Prepaid", 500m, "MakePayment", tenant, "", "", "");
                    // Without the commit, disposing the transaction rolls both rows back and the
                    // count below finds nothing.
                    tran.Commit();
                }
            }
            finally { HttpContext.Current = null; }
            // Both rows are debits: 3000 for the bill and 500 for the prepaid payment, in insert
            // order.
            Assert.Equal("bill:3000.00:0.00:bill created,payment:500.00:0.00:redeem from digital wallet",
                Convert.ToString(Sql("SELECT GROUP_CONCAT(CONCAT_WS(':', RecordType, Debit, Credit, Description) ORDER BY BillTransactionId) FROM gym_billtransaction WHERE Tenantid = @t")));
        }
    }
}
