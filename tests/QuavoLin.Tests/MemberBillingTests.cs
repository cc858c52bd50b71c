using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.SessionState;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's billing jobs (purchase.SaveBill over ClsMemberBilling, OfflineBillingBLL's upload) on
    /// MariaDB, called as the web front end calls them. Each test class instance works on a tenant of
    /// its own, which it removes afterwards.
    /// </summary>
    public class MemberBillingTests : IDisposable
    {
        readonly int tenant, member;
        readonly DateTime day = DateTime.Today;
        static readonly Random rnd = new Random();

        public MemberBillingTests()
        {
            // HttpContext.Current has to exist before session values can be set. SaveBill is
            // called the way the web page calls it.
            TestDb.WebRequest("http://127.0.0.1/purchase.aspx");
            // User 7 is also the Userid and creator written into every bill model below.
            // Centralized is kept as the string "false".
            HttpContext.Current.Session["UserID"] = 7;
            HttpContext.Current.Session["Centralized"] = "false";

            // Tenants run from 100000 to 499999. The member id is tenant * 10, so the SQL can name
            // it as @t * 10.
            lock (rnd) tenant = 100000 + rnd.Next(400000);
            member = tenant * 10;
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_Name, tent_Timezone, tent_Currency) VALUES (@t, 'Test club', 'Test club', 'UTC', 'INR')");
            // The bill, receipt and receipt-group number series each start at 1, dated on the
            // first day of the current year.
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Sql("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@t, '" + kind + "', MAKEDATE(YEAR(CURDATE()), 1), 0, 1)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t * 10, @t, 'Asha', 'Rao')");
        }

        public void Dispose()
        {
            // The order matters. The revenue rows are found through this tenant's bills, so they
            // must go before gym_billing is emptied. Every other child row goes before its parent,
            // and tenant goes last.
            foreach (string del in new[] {
                "DELETE FROM revenue_recognition WHERE BillNo IN (SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @t)",
                "DELETE FROM gym_billinglink WHERE Libi_TenantId = @t",
                "DELETE FROM gym_billingadditionalpayment WHERE adpy_tenantid = @t",
                "DELETE FROM Stock_Record_Details WHERE CenterId = @t",
                "DELETE FROM gym_billtransaction WHERE Tenantid = @t",
                "DELETE FROM revenue_recognition_pos WHERE TenantId = @t",
                "DELETE FROM gym_changepaymenthistory WHERE tenantId = @t",
                "DELETE FROM oracle_invoice_receipt WHERE oir_TenantId = @t",
                "DELETE FROM gym_billingreceiptlink WHERE Birl_TenantId = @t",
                "DELETE FROM gym_billingpayment WHERE Bipy_tenantId = @t",
                "DELETE FROM gym_billingreceipt WHERE Bire_TenantId = @t",
                "DELETE FROM gym_billing WHERE Bill_TenantId = @t",
                "DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t",
                "DELETE FROM gym_followup WHERE fol_MemberId = @t * 10",
                "DELETE FROM gym_group WHERE grup_tenantId = @t",
                "DELETE FROM revenue_closedperiod WHERE rcp_TenantId = @t",
                "DELETE FROM gym_billsandpaymentsformat WHERE bpf_TenantId = @t",
                "DELETE FROM gym_Parameters WHERE PRM_TenantID = @t",
                "DELETE FROM gym_memberCommon WHERE meco_tenantId = @t",
                "DELETE FROM tenant WHERE tent_tenantId = @t" })
                Sql(del);
        }

        object Scalar(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        void Sql(string sql, params object[] values) { Scalar(sql, values); }

        /// <summary>A membership of "price" paid "paid" in cash, as the purchase page posts it.</summary>
        BillingModel MembershipBill(decimal price, decimal paid)
        {
            // Amounts are strings as the page posts them, except Balance, which is price minus
            // paid (900 and 600 give 300). The membership runs from today for three months less a
            // day.
            return new BillingModel
            {
                Companyid = 1,
                ClsBillingData = new ClsBillingData
                {
                    CurrentDateTime = day, Purchasedate = day, Enquirydate = day,
                    Tenantid = tenant, BillAtId = tenant, BillForId = tenant, Memberid = member, Userid = 7,
                    BillType = "membership", BillingAmt = price.ToString(), membershiptotal = price.ToString(),
                    Additionalpaymentamt = "0", ReceiptAmtPaid = paid.ToString(), Balance = price - paid,
                    productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "tester", posdecimal = 2
                },
                ClsMembershipData = new[]
                {
                    new ClsMembershipData
                    {
                        // Product id 11 is the id the queries below and the offline rows look for.
                        Productid = "11", Mepi_ProductID = "11", ProductName = "Gold 3 months", Producttype = "1", Mepi_ProdType = "1",
                        Mepi_tenantId = tenant.ToString(), mepi_MemberId = member.ToString(), Mepi_packageId = "0", Mepi_CampaignID = "0", campaignid = "0",
                        Actdate = day.ToString("dd-MMM-yyyy"), Mepi_ActivationDate = day.ToString("dd-MMM-yyyy"),
                        Expdate = day.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy"), Mepi_ExpiryDate = day.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy"),
                        Validdays = "90", Mepi_ProdValidDays = "90", Mepi_NoOfSession = "0",
                        basecost = price.ToString(), netcost = price.ToString(), Mepi_BaseCost = price.ToString(), Mepi_ActualAmount = price.ToString(),
                        Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0", Mepi_Status = "1", Mepi_CreatedBy = "7", Rowid = "1",
                        taxdetails = new List<TaxDetails>()
                    }
                },
                ClsFollowupData = new ClsFollowupData
                {
                    followuptype = "Balance Payment", followupstatus = "open", callcomments = "balance to collect",
                    followupdate = day.ToString("dd-MMM-yyyy"), nextfollowupdate = day.AddDays(7).ToString("dd-MMM-yyyy"), assignto = "7"
                },
                ClsPaymentData = new[]
                {
                    new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = paid.ToString(), Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" }
                }
            };
        }

        /// <summary>
        /// The purchase page's membership bill: 900 paid 600 in cash (the club lets a balance up to
        /// 500 run) gives one bill with a balance of 300, the running membership linked to it, the
        /// payment with its receipt, the balance follow-up, the member's balance and status, and
        /// the revenue spread over the months it runs.
        /// </summary>
        [Fact]
        public void SaveBill_MembershipBill_SavesBillReceiptPaymentAndRevenue()
        {
            // Letting a balance of up to 500 run keeps the 300 balance active. Without this row,
            // the next test sees the membership suspended.
            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, PRM_TenantID) VALUES ('minsuspendbalance', '500', @t)");
            string result = AldeRix.QuavoLin.purchase.SaveBill(MembershipBill(900m, 600m));

            Assert.True(result.Contains("\"success\":\"true\""), result);
            object bill = Scalar("SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @t");
            Assert.Contains("\"billno\":\"" + bill + "\"", result);
            // Money columns come back as decimal, so the expected value is a decimal literal.
            Assert.Equal(300m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(1, Scalar("SELECT m.Mepi_Status FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0", bill));
            Assert.Equal(day.AddDays(89), Scalar("SELECT m.Mepi_ExpiryDate FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0 AND m.Mepi_ProductID = 11", bill));
            Assert.Equal(600m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId WHERE p.Bipy_BillNo = @p0", bill));
            Assert.Equal(300m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", member));
            Assert.Equal("Active", Scalar("SELECT meco_Status FROM gym_memberCommon WHERE meco_Commonid = @p0", member));
            // COUNT(*) comes back as a long, hence 0L.
            Assert.NotEqual(0L, Scalar("SELECT COUNT(*) FROM gym_followup WHERE fol_MemberId = @p0 AND fol_Type = 'Balance Payment'", member));
            // The recognised revenue adds up to the full price of 900, not the 600 paid.
            Assert.Equal(900m, Scalar("SELECT SUM(RecognizedValue) FROM revenue_recognition WHERE BillNo = @p0", bill));
        }
        /// <summary>
        /// Rules of the membership bill: under the club's default settings any balance left
        /// suspends the membership (status 6) and leaves the member inactive; a bill dated in a
        /// closed accounting month is refused and nothing of it is kept.
        /// </summary>
        [Fact]
        public void SaveBill_BalanceSuspendsMembership_ClosedMonthIsRefused()
        {
            string result = AldeRix.QuavoLin.purchase.SaveBill(MembershipBill(900m, 600m));
            Assert.True(result.Contains("\"success\":\"true\""), result);
            Assert.Equal(6, Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_tenantId = @t"));
            Assert.Equal("InActive", Scalar("SELECT meco_Status FROM gym_memberCommon WHERE meco_Commonid = @p0", member));

            // Closing the current month makes the next bill's date fall in a closed period.
            Sql("INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year) VALUES (@t, @p0, @p1)", day.Month, day.Year);
            result = AldeRix.QuavoLin.purchase.SaveBill(MembershipBill(900m, 600m));
            Assert.Equal("{\"success\":\"false\",\"message\":\"Accounting period closed for the selected invoice date.\"}", result);
            // Still only the first bill and its membership exist, so nothing of the refused bill
            // was kept.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM gym_billing WHERE Bill_TenantId = @t"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM gym_memberproductinfo WHERE Mepi_tenantId = @t"));
        }

        /// <summary>
        /// The balance payment page (purchase.SaveReceipt): the 300 left on a membership bill is
        /// paid in cash on a receipt of its own and clears the bill's and the member's balance.
        /// </summary>
        [Fact]
        public void SaveReceipt_BalancePayment_ClearsBillAndMemberBalance()
        {
            string result = AldeRix.QuavoLin.purchase.SaveBill(MembershipBill(900m, 600m));
            int bill = Convert.ToInt32(Scalar("SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @t"));
            // The same model is reused as a 300 payment against the saved bill, leaving no
            // balance.
            BillingModel payment = MembershipBill(900m, 300m);
            payment.ClsBillingData.Billid = bill;
            payment.ClsBillingData.Balance = 0m;

            result = AldeRix.QuavoLin.purchase.SaveReceipt(payment);

            Assert.True(result.Contains("\"success\":\"true\""), result);
            // The bill now has two receipts: the one from the purchase and this payment's.
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM gym_billingreceipt WHERE Bire_BillNo = @p0", bill));
            // The newest receipt (highest id) carries the 300 payment.
            Assert.Equal(300m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId WHERE r.Birl_ReceiptId = (SELECT MAX(Bire_ReceiptId) FROM gym_billingreceipt WHERE Bire_BillNo = @p0)", bill));
            Assert.Equal(0m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(0m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", member));
        }

        /// <summary>
        /// A club that asks for its own (external) receipt numbers refuses a payment without one and
        /// keeps nothing of it.
        /// </summary>
        [Fact]
        public void SaveReceipt_WithoutRequiredExternalReceiptNo_IsRefused()
        {
            // A bill with its whole 900 open is written directly, without receipts.
            Sql("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount, Bill_Balance, Bill_CreatedDate) VALUES (@t, @t * 10, 900, 900, CURDATE())");
            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, PRM_TenantID) VALUES ('ExternalReceiptNo', 'yes', @t)");
            BillingModel payment = MembershipBill(900m, 900m);
            payment.ClsBillingData.Billid = Convert.ToInt32(Scalar("SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @t"));

            Assert.Equal("{\"success\":\"false\",\"message\":\"Please provide external Receipt no.\"}", AldeRix.QuavoLin.purchase.SaveReceipt(payment));
            // No receipt was kept for the tenant.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM gym_billingreceipt WHERE Bire_TenantId = @t"));
        }

        /// <summary>
        /// The point-of-sale page (purchase.SaveBill, bill type "pos"): a protein shake of 200 from
        /// stock, paid in cash, gives a bill of extra charges only (no membership), its charge
        /// line and revenue, the payment with its receipt, the bill's history row, and the shake
        /// given out of stock to the member.
        /// </summary>
        [Fact]
        public void SaveBill_PosBill_SavesChargePaymentAndOutwardStock()
        {
            // With a price of 0 and 200 paid, the whole bill is the extra charge.
            BillingModel pos = MembershipBill(0m, 200m);
            pos.ClsBillingData.BillType = "pos";
            pos.ClsBillingData.Additionalpaymentamt = "200";
            pos.ClsBillingData.Balance = 0m;
            // There is an empty membership array, so no membership row is written.
            pos.ClsMembershipData = new ClsMembershipData[0];
            pos.ClsAdditionalPaymentData = new[]
            {
                new ClsAdditionalPaymentData
                {
                    adpy_Name = "Protein shake", adpy_Type = "pos", adpy_comuteType = "fixed", adpy_comuteAmount = "200", adpy_multiplicity = "1",
                    adpy_discount = "0", adpy_RateServices = "-1", adpy_Comments = "-1", stockid = "5", mainlotno = "L1", adpy_id = "9", groupid = "3",
                    mfgdate = day.ToString("yyyy-MM-dd"), expdate = day.AddYears(1).ToString("yyyy-MM-dd"), mfgby = "", taxdetails = new List<TaxDetails>()
                }
            };

            string result = AldeRix.QuavoLin.purchase.SaveBill(pos);

            Assert.True(result.Contains("\"success\":\"true\""), result);
            object bill = Scalar("SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @t");
            Assert.Equal(200m, Scalar("SELECT Bill_AdditionalAmount FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(0m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal("Protein shake", Scalar("SELECT adpy_Name FROM gym_billingadditionalpayment WHERE adpy_fkBillId = @p0", bill));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM gym_memberproductinfo WHERE Mepi_tenantId = @t"));
            Assert.Equal(200m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId WHERE p.Bipy_BillNo = @p0", bill));
            Assert.Equal(200m, Scalar("SELECT Debit FROM gym_billtransaction WHERE BillId = @p0 AND RecordType = 'bill'", bill));
            Assert.Equal(200m, Scalar("SELECT SUM(Amount) FROM revenue_recognition_pos WHERE TenantId = @t"));
            // One shake (multiplicity 1) of stock 5 is given out to the member.
            Assert.Equal(1m, Scalar("SELECT GivenStock FROM Stock_Record_Details WHERE CenterId = @t AND MemberId = @p0 AND StockId = 5 AND RecordType = 'Outward'", member));
        }

        /// <summary>The offline till's rows of one bill (its own ids 501, 502, ...) as it pushes them.</summary>
        Dictionary<string, object> OfflineBill(bool withPayment)
        {
            // The till uses its own ids: 501 for the bill, 502 for the membership, 503 for the
            // receipt and 504 for the payment. Dates are yyyy-MM-dd.
            string d = day.ToString("yyyy-MM-dd");
            return new Dictionary<string, object> {
                { "invoice", "[{\"Bill_BillingID\":501,\"Bill_TenantId\":" + tenant + ",\"Bill_MemberCommonID\":" + member + ",\"Bill_Amount\":900,\"Bill_AdditionalAmount\":100,\"Bill_Date\":\"" + d + "\",\"Bill_CreatedDate\":\"" + d + "\"}]" },
                { "memberproductsdetailsinfo", "[{\"Mepi_MemberProductInfoId\":502,\"Mepi_tenantId\":" + tenant + ",\"Mepi_MemberId\":" + member + ",\"Mepi_ProductID\":11,\"Mepi_ActualAmount\":900,\"Mepi_Status\":1,\"Mepi_ActivationDate\":\"" + d + "\",\"Mepi_ExpiryDate\":\"" + day.AddDays(89).ToString("yyyy-MM-dd") + "\",\"Mepi_ProdType\":1}]" },
                { "linkinvoice", "[{\"Libi_BillingId\":501,\"Libi_memberProductInfoId\":502}]" },
                { "additionalpayment", "[{\"adpy_fkBillId\":501,\"adpy_Name\":\"Towel\",\"adpy_Amount\":100}]" },
                { "invoiceslip", withPayment ? "[{\"Bire_ReceiptId\":503,\"Bire_BillNo\":501,\"Bire_ReceiptDate\":\"" + d + "\"}]" : "[]" },
                { "invoicepayment", withPayment ? "[{\"Bipy_PaymentId\":504,\"Bipy_BillNo\":501,\"Bipy_AmountPaid\":400,\"Bipy_PaymentType\":\"cash\",\"Bipy_ChequeStatus\":\"Cleared\"}]" : "[]" },
                { "invoicesliplink", withPayment ? "[{\"Birl_ReceiptId\":503,\"Birl_BillId\":501,\"Birl_PaymentId\":504}]" : "[]" }
            };
        }

        /// <summary>
        /// The offline till's upload of a bill as the sync service runs it: not yet known, the bill
        /// is pushed (bill, membership, link, extra charge), its payment saved with a receipt
        /// against the new bill (balances refreshed), and the ids mapped; a resend is then answered
        /// with the same bill and receipt.
        /// </summary>
        [Fact]
        public void OfflineBilling_Upload_PushesBillSavesPaymentAndMapsIds()
        {
            // This is a 1000 bill (900 membership and 100 towel) paid 600, leaving 400. Offline id
            // 501 is the pushed bill's till id.
            BillingModel upload = MembershipBill(1000m, 600m);
            upload.ClsBillingData.Balance = 400m;
            upload.ClsBillingData.OfflineId = "501";
            // An offline id not yet mapped gives an empty string.
            Assert.Equal("", OfflineBillingBLL.Billing_CheckOfflineIdMapping(upload));

            System.Data.DataTable pushed = OfflineBillingBLL.Billing_sync_push(OfflineBill(false)).Tables[0];
            int bill = Convert.ToInt32(pushed.Rows[0]["bill_billingid"]);
            // The pushed row returns the till's id next to the new bill id.
            Assert.Equal(501, pushed.Rows[0]["bill_offlineid"]);
            Assert.Equal(11, Scalar("SELECT m.Mepi_ProductID FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0", bill));
            Assert.Equal(100m, Scalar("SELECT adpy_Amount FROM gym_billingadditionalpayment WHERE adpy_fkBillId = @p0", bill));
            // Pushed without a payment, the bill's balance is the whole 1000.
            Assert.Equal(1000m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));

            string result = OfflineBillingBLL.SaveBillingPayment(upload, bill);

            Assert.True(result.Contains("\"success\":\"true\""), result);
            object receipt = Scalar("SELECT Bire_ReceiptId FROM gym_billingreceipt WHERE Bire_BillNo = @p0", bill);
            Assert.Contains("\"billno\":\"" + bill + "\",\"receiptid\":\"" + receipt + "\"", result);
            Assert.Equal(600m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId AND r.Birl_ReceiptId = @p0 WHERE p.Bipy_BillNo = @p1", receipt, bill));
            Assert.Equal(400m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(400m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", member));

            // A bill mapping and a receipt mapping are given, and 2 is returned.
            Assert.Equal(2, OfflineBillingBLL.Billing_UpdateOfflineMappings(new Dictionary<string, object> {
                { "bill_billingid", bill }, { "bill_offlineid", 501 }, { "bire_receiptid", receipt }, { "bire_offlineid", 503 }, { "tenantid", tenant } }));
            // Once mapped, a resend of the same offline id is answered with the existing bill and
            // receipt.
            Assert.Equal("{\"success\":\"true\",\"message\":\"offline id already exists!\",\"billno\":\"" + bill + "\",\"receiptid\":\"" + receipt + "\"}",
                OfflineBillingBLL.Billing_CheckOfflineIdMapping(upload));
        }

        /// <summary>
        /// A bill pushed with the payment the till took: its receipt and payment are saved linked to
        /// the new bill, whose balance is what is left, and the new receipt id comes back with the
        /// till's.
        /// </summary>
        [Fact]
        public void OfflineBilling_PushWithPayment_LinksReceiptAndPayment()
        {
            // The till's 400 payment comes with the bill, so 600 of the 1000 is left on both the
            // bill and the member.
            System.Data.DataRow pushed = OfflineBillingBLL.Billing_sync_push(OfflineBill(true)).Tables[0].Rows[0];

            object bill = pushed["bill_billingid"], receipt = pushed["bire_receiptid"];
            Assert.Equal(503, pushed["bire_offlineid"]);
            Assert.Equal(400m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId AND r.Birl_ReceiptId = @p0 WHERE p.Bipy_BillNo = @p1", receipt, bill));
            Assert.Equal(600m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(600m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", member));
        }
    }
}
