using System;
using System.Data;
using CylaRio;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// The member's prepaid wallet: deposit, spend (ClsMemberBilling.DebitPrepaid, Debit_Prepaid, and a bill
    /// paid "prepaid" through purchase.SaveBill), and giving the spend back when that bill is cancelled.
    /// </summary>
    public class PrepaidTests
    {
        readonly int tenant;
        readonly string t;

        /// <summary>A club with prepaid switched on and user 7 allowed to pay from the wallet.</summary>
        public PrepaidTests()
        {
            Session();
            tenant = NewTenant();
            t = tenant.ToString();
            Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, PRM_TenantID) VALUES ('Activate Prepaid', 'yes', @p0)", tenant);
            Scalar("INSERT INTO UserAccessTemplate (UserId, TenantId, can_user_give_advancepayment_fromdigitalwallet) VALUES (7, @p0, 1)", tenant);
        }

        decimal Wallet() { return (decimal)Scalar("SELECT meco_PrepaidBalance FROM gym_memberCommon WHERE meco_Commonid = @p0", tenant); }

        ClsMemberBilling Billing(MySqlTransaction tran)
        {
            return new ClsMemberBilling { Tenantid = tenant, BillForId = tenant, Userid = 7, Companyid = 1, productselected = "Gold 3 months", tran = tran };
        }

        static DataRow PaymentRow(decimal amount)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Bipy_PaymentType");
            dt.Columns.Add("Bipy_AmountPaid");
            return dt.Rows.Add("prepaid", amount.ToString());
        }

        /// <summary>
        /// 500 deposited; DebitPrepaid spends 200 and Debit_Prepaid 100, each written as a debit; 400 more
        /// is refused as beyond the balance and nothing is taken.
        /// </summary>
        [Fact]
        public void DepositThenDebit_MovesTheWalletAndRefusesBeyondBalance()
        {
            int bill = SaveBill(tenant, 500m, 500m);
            string b = bill.ToString(), m = t;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Assert.NotEqual(0, Payment.insert_Prepaid_Deposit_Amount_transaction(tran, t, m, "7", null, 500m, null, "cleared", "credit", b, "1", "prepaid deposit amount"));
                Payment.update_Member_Common_balance(tran, m, t, 500m, "credit");
                tran.Commit();
            }
            Assert.Equal(500m, Wallet());

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Billing(tran).DebitPrepaid(tran, null, null, PaymentRow(200m), null, null, m, b, "1", DateTime.Now.ToString("dd-MMM-yyyy"), true,
                    new UC_Payment { paymenttype = "prepaid", amount = 200m });
                Billing(tran).Debit_Prepaid(tran, null, null, PaymentRow(100m), new[] { "prepaid#@@#100" }, new[] { "paymenttype", "amountpaid" }, m, b, "1",
                    DateTime.Now.ToString("dd-MMM-yyyy"), true);
                tran.Commit();
            }
            Assert.Equal(200m, Wallet());
            Assert.Equal(300m, Scalar("SELECT SUM(Debit) FROM gym_prepaiddeposittransaction WHERE MemberId = @p0 AND TranType = 'debit'", tenant));

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                var ex = Assert.Throws<Exception>(() => Billing(tran).DebitPrepaid(tran, null, null, PaymentRow(400m), null, null, m, b, "1",
                    DateTime.Now.ToString("dd-MMM-yyyy"), true, new UC_Payment { paymenttype = "prepaid", amount = 400m }));
                Assert.Equal("Your prepaid balance is low.", ex.Message);
            }
            Assert.Equal(200m, Wallet());
        }

        /// <summary>
        /// A bill paid by two prepaid rows, 200 and then 100 on the last counter, from a wallet of 500: both are
        /// taken from the wallet.
        /// </summary>
        [Fact]
        public void DebitPrepaid_TwoRowsOfOneBill_TakeBothFromTheWallet()
        {
            Scalar("UPDATE gym_memberCommon SET meco_PrepaidBalance = 500 WHERE meco_Commonid = @p0", tenant);
            string b = SaveBill(tenant, 300m, 300m).ToString(), day = DateTime.Now.ToString("dd-MMM-yyyy");
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                ClsMemberBilling billing = Billing(tran);
                billing.DebitPrepaid(tran, null, null, PaymentRow(200m), null, null, t, b, "1", day, false, new UC_Payment { paymenttype = "prepaid", amount = 200m });
                billing.DebitPrepaid(tran, null, null, PaymentRow(100m), null, null, t, b, "1", day, true, new UC_Payment { paymenttype = "prepaid", amount = 100m });
                tran.Commit();
            }
            Assert.Equal(200m, Wallet());
        }

        /// <summary>
        /// A bill of 300 paid "prepaid" from a wallet of 500 takes 300 from it; its prepaid info shows the
        /// spend, and cancelling that bill gives the 300 back as a credit.
        /// </summary>
        [Fact]
        public void PrepaidBill_InfoAndCancelGiveTheSpendBack()
        {
            Scalar("UPDATE gym_memberCommon SET meco_PrepaidBalance = 500 WHERE meco_Commonid = @p0", tenant);
            int bill = SaveBill(tenant, 300m, 300m, "prepaid");
            Assert.Equal(200m, Wallet());

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                DataSet info = BillingBLL.getPrepaidBillInfo(bill.ToString(), t, t, tran);
                Assert.Equal(4, info.Tables.Count);
                Assert.Equal(300m, info.Tables[0].Rows[0]["bill_balance"]);
                Assert.True(BillingBLL.prepaidBillingCancl(t, t, bill.ToString(), "7", "1", t, tran));
                tran.Commit();
            }
            Assert.Equal(500m, Wallet());
            Assert.Equal(300m, Scalar("SELECT Credit FROM gym_prepaiddeposittransaction WHERE BillId = @p0 AND TranType = 'credit'", bill));
        }
    }
}
