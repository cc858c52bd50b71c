using System;
using System.Data;
using AldeRix.CylaRio.v2;
using NORROFEN;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// Reads of a saved bill through BillingBLL and Payment, as the bill, receipt and invoice pages call them.
    /// </summary>
    public class BillReadTests
    {
        /// <summary>
        /// Runs before every test, since xUnit builds a new instance each time, so each test has
        /// the session the BLL reads.
        /// </summary>
        public BillReadTests() { BillingTestDb.Session(); }

        /// <summary>
        /// A membership of 900 paid 600: the header, receipts, payments, membership status, history,
        /// SMS details, invoice and corporate line item all show that bill.
        /// </summary>
        [Fact]
        public void BillReads_ShowTheSavedBillReceiptPaymentAndMembership()
        {
            int tenant = BillingTestDb.NewTenant();
            int bill = BillingTestDb.SaveBill(tenant, 900m, 600m);
            string b = bill.ToString(), t = tenant.ToString();

            // 900 billed less 600 paid leaves 300.
            Assert.Equal(300m, BillingBLL.GetBillDetails(b, t).Rows[0]["Bill_Balance"]);
            using (var con = DataProvider.GetConnection())
            {
                con.Open();
                Assert.Equal(600m, BillingBLL.getBillingReceiptDataByBillingId(b, con).Rows[0]["ReceiptAmount"]);
                Assert.Equal("Billed", BillingBLL.getBillsStatus(b, con).Rows[0]["Bill_Status"]);
            }
            Assert.Equal(600m, Payment.Get_ReceiptDate_ByBillingID_aggr(bill, tenant).Rows[0]["AmountPaid"]);
            Assert.Equal(600m, Payment.BillingPayment_Get(bill, tenant).Rows[0]["Bipy_AmountPaid"]);
            // Only reads run here; the rollback keeps nothing.
            using (var tran = DataProvider.GetTransaction())
            {
                Assert.Single(BillingBLL.getReceiptPayments(b, t, tran).Rows);
                Assert.Empty(BillingBLL.getTransferDetailsByBillId(t, b, tran).Rows);
                tran.Rollback();
            }
            // Status "1", as MembershipBill saved it.
            Assert.Equal(1, BillingBLL.GetMembershipStatusByBillingId(t, b, t).Rows[0]["Mepi_Status"]);
            // The product id equals the tenant id, as NewTenant made it.
            Assert.Equal(tenant, Payment.GetMembershipStatusByBillID(bill, tenant).Rows[0]["Mepi_ProductID"]);
            Assert.NotEmpty(Payment.BillTransactionHistory(bill, 5).Rows);
            DataRow sms = BillingBLL.getBillingDetailsForSms(bill, tenant).Rows[0];
            Assert.Equal("9876543210", sms["MobileNo"]);
            Assert.Equal(300m, sms["BalanceAmount"]);

            Invoice invoice = new BillingBLL().Get_InvoiceDetailsById(bill);
            // The generated number depends on the numbering format, so it is compared with the
            // stored one.
            Assert.Equal(BillingTestDb.Scalar("SELECT Bill_GeneratedNo FROM gym_billing WHERE Bill_BillingID = @p0", bill), invoice.billno);
            Assert.Equal(300m, invoice.balance);
            Assert.Equal("Asha", invoice.member.firstname);
            // amountpaid is a double, hence 600d.
            Assert.Equal(600d, Assert.Single(invoice.payments).amountpaid);
            Assert.Equal("Gold 3 months", Assert.Single(invoice.membership.products).name);

            string html = BillingBLL.GetMembershipLineItemhtml(bill, tenant, 2);
            Assert.Contains("Gold 3 months", html);
            Assert.Contains("Asha Rao", html);
            // The price of 900 shows with two decimals.
            Assert.Contains("900.00", html);
        }
    }
}
