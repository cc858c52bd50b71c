using System;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// Cancelling a bill (with the freeze it sold and the member's recurring contract) and cancelling one
    /// payment, as the bill page calls them inside its transaction.
    /// </summary>
    public class CancelBillTests
    {
        /// <summary>
        /// Runs before every test, so each gets a fresh session.
        /// </summary>
        public CancelBillTests() { Session(); }

        /// <summary>
        /// A bill of 900 paid 600 that sold a 10-day freeze on the membership, for a member with a
        /// contract: the freeze goes (expiry back, membership active), the contract is cancelled, the
        /// bill, its membership, receipt and payment are cancelled and the member owes nothing.
        /// </summary>
        [Fact]
        public void CancelBill_CancelsFreezeContractMembershipReceiptAndBalance()
        {
            int tenant = NewTenant();
            int bill = SaveBill(tenant, 900m, 600m);
            string b = bill.ToString(), t = tenant.ToString();
            // The membership the bill sold is found through its billing link.
            object mepi = Scalar("SELECT Libi_memberProductInfoId FROM gym_billinglink WHERE Libi_BillingId = @p0", bill);
            DateTime expiry = Convert.ToDateTime(Scalar("SELECT Mepi_ExpiryDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", mepi));
            // Mimics a 10-day freeze sold with the bill: status 3 and expiry pushed out 10 days,
            // so the cancel must bring the expiry back.
            Scalar("UPDATE gym_memberproductinfo SET Mepi_Status = 3, Mepi_ExpiryDate = @p1 WHERE Mepi_MemberProductInfoId = @p0", mepi, expiry.AddDays(10));
            // Day 5 to day 14 inclusive is the 10 days added to the expiry.
            Scalar("INSERT INTO MemberProduct_Freeze (MemberProductInfoId, TenantId, BillId, FreezFromDate, FreezToDate, Status) VALUES (@p0, @p1, @p2, @p3, @p4, 'Freezed')",
                mepi, tenant, bill, DateTime.Today.AddDays(5), DateTime.Today.AddDays(14));
            Scalar("INSERT INTO gym_membercontract (Tenantid, MemberId, Status) VALUES (@p0, @p0, 'active')", tenant);
            // The insert returns no id, so the contract is read back as the tenant's highest.
            string contract = Scalar("SELECT MAX(MemberContractid) FROM gym_membercontract WHERE Tenantid = @p0", tenant).ToString();

            // Freeze, contract and bill are cancelled in that order in one transaction, kept only
            // by the commit after all three.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Assert.Equal(1, BillingBLL.cancelFreezeoncancelbill(b, t, "7", DateTime.Now, tran));
                Assert.Equal(1, BillingBLL.cancelRecurringContract(b, t, contract, t, tran));
                BillingBLL.cancelBill(b, t, "7", "sold by mistake", "yes", contract, t, tran);
                tran.Commit();
            }

            Assert.Equal("Cancelled", Scalar("SELECT Status FROM MemberProduct_Freeze WHERE BillId = @p0", bill));
            // The 10 days are taken off again, giving the expiry SaveBill wrote.
            Assert.Equal(expiry, Scalar("SELECT Mepi_ExpiryDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", mepi));
            Assert.Equal("cancelled", Scalar("SELECT Status FROM gym_membercontract WHERE MemberContractid = @p0", contract));
            Assert.Equal("Cancelled", Scalar("SELECT Bill_Status FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal("sold by mistake", Scalar("SELECT Bill_CancelComments FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(7, Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", mepi));
            Assert.Equal("cancel", Scalar("SELECT Bire_col1 FROM gym_billingreceipt WHERE Bire_BillNo = @p0", bill));
            // The 300 still owed on the cancelled bill is cleared.
            Assert.Equal(0m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", tenant));
        }

        /// <summary>A bill dated in a closed accounting month is refused and stays billed; so is a second cancel.</summary>
        [Fact]
        public void CancelBill_RefusesClosedPeriodAndCancelledBill()
        {
            int tenant = NewTenant();
            int bill = SaveBill(tenant, 900m, 600m);
            // A closed period for the current month and year covers the bill, which is dated
            // today.
            Scalar("INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year) VALUES (@p0, @p1, @p2)", tenant, DateTime.Today.Month, DateTime.Today.Year);

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // The refusal arrives as a MySqlException; the transaction is never committed, so
                // disposing it rolls back.
                var ex = Assert.Throws<MySqlException>(() => BillingBLL.cancelBill(bill.ToString(), tenant.ToString(), "7", "", "", "", tenant.ToString(), tran));
                Assert.Equal("Accounting period closed for the selected invoice date.", ex.Message);
            }
            // After the refusal the bill keeps its status.
            Assert.Equal("Billed", Scalar("SELECT Bill_Status FROM gym_billing WHERE Bill_BillingID = @p0", bill));

            Scalar("DELETE FROM revenue_closedperiod WHERE rcp_TenantId = @p0", tenant);
            // Both cancels share one transaction, so the second sees the first; with no commit,
            // both are rolled back on dispose.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                BillingBLL.cancelBill(bill.ToString(), tenant.ToString(), "7", "", "", "", tenant.ToString(), tran);
                Assert.Equal("this bill already cancelled",
                    Assert.Throws<MySqlException>(() => BillingBLL.cancelBill(bill.ToString(), tenant.ToString(), "7", "", "", "", tenant.ToString(), tran)).Message);
            }
        }

        /// <summary>Cancelling the one payment of 600 on a bill of 900: bill and member owe 900 again, the receipt is cancelled.</summary>
        [Fact]
        public void CancelPayment_PutsAmountBackOnBillAndMemberAndCancelsReceipt()
        {
            int tenant = NewTenant();
            int bill = SaveBill(tenant, 900m, 600m);
            // The receipt SaveBill wrote for the 600 paid.
            string receipt = Scalar("SELECT Bire_ReceiptId FROM gym_billingreceipt WHERE Bire_BillNo = @p0", bill).ToString();
            var payments = Payment.getpaymentDetails(tenant.ToString(), receipt, bill.ToString());
            // Exactly one payment row: the cash payment of 600.
            string payment = ((System.Data.DataRow)Assert.Single(payments.Rows))["PaymentId"].ToString();

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Assert.Equal(1, Payment.cancelPayment(bill.ToString(), receipt, payment, tenant.ToString(), tran));
                Assert.Equal("Cancelled", Payment.getPaymentsDetails(payment, tran).Rows[0]["Bipy_ChequeStatus"]);
                tran.Commit();
            }

            // The 600 goes back on top of the 300 owed: 300 + 600 = 900.
            Assert.Equal(900m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(900m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", tenant));
            Assert.Equal("cancel", Scalar("SELECT Bire_col1 FROM gym_billingreceipt WHERE Bire_ReceiptId = @p0", receipt));
        }
    }
}
