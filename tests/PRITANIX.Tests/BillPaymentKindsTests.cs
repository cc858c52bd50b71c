using System;
using AldeRix.CylaRio;
using NORROFEN;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004 ClsMemberBilling's contract payment kinds: an instalment paid in advance from the contract's deposit (with the
    /// user's discount), or in cash, and a campaign's free membership. Each test works on a club of its own (tenant ids
    /// 32500000-32999998; member and product ids = tenant) with a member whose contract's instalment of 500 falls due today.
    /// </summary>
    public class BillPaymentKindsTests
    {
        static readonly Random rnd = new Random();
        readonly int tenant, contract;
        readonly DateTime today = DateTime.Today;

        public BillPaymentKindsTests()
        {
            Session();
            lock (rnd) tenant = rnd.Next(32500000, 32999999);
            NewTenant(tenant, "Gold monthly");
            Scalar("UPDATE gym_memberCommon SET meco_PrepaidBalance = 1000 WHERE meco_Commonid = @p0", tenant);
            Scalar("INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, ProductId, Status, ContractStartDate, ContractEndDate, NextInstallmentDate, NextInstallmentAmt, Member_TokenId) " +
                "VALUES (3, @p0, @p0, @p0, 'active', @p1, @p2, @p3, 500, 991)", tenant, today.AddMonths(-1), today.AddMonths(11), today);
            contract = Convert.ToInt32(Scalar("SELECT MAX(MemberContractid) FROM gym_membercontract WHERE Tenantid = @p0", tenant));
            Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActualAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_IsRecurring, Mepi_MemberContractId) " +
                "VALUES (@p0, @p0, @p0, 500, 1, @p1, @p2, 1, @p3)", tenant, today.AddMonths(-1), today.AddDays(-1), contract);
        }

        /// <summary>The run of the due instalment, paid in advance for this month by "payment".</summary>
        ClsMemberBilling AdvanceRun(ClsPaymentData payment)
        {
            ClsMemberBilling run = new ClsMemberBilling { Userid = 7, Companyid = 1, Tenantid = tenant, Memberid = tenant, BillAtId = tenant, BillForId = tenant,
                CurrentDateTime = today, Purchasedate = today, AdvanceFreeFrom = today, AdvanceFreeTo = today.AddMonths(1).AddDays(-1), paymentforadvanceorfree = "1",
                BillingAmt = payment.Bipy_AmountPaid, Additionalpaymentamt = "0", posdecimal = 2, ReceiptComments = "", createdByName = "tester", membershipcomment = "",
                EntMemberships = new ClsMembershipData[0], EntAdditionalPayments = new ClsAdditionalPaymentData[0], EntPayment = new[] { payment } };
            run.dt_RecurringMem = run.RecurringBillingMembers(0, tenant, 3);
            return run;
        }

        /// <summary>
        /// The instalment paid in advance from the contract's deposit of 1000 with 10% off (450; CreateRecurringBillWithMultiplePaymentMode,
        /// usecontractdigtalwallet): 450 is debited from the contract's wallet, the membership keeps the discount and the next
        /// instalment follows the month. A second advance of 600 is more than the 550 left and is refused.
        /// </summary>
        [Fact]
        public void AdvanceFromContractDeposit_DebitsTheDepositWithTheDiscount()
        {
            Scalar("INSERT INTO gym_Parameters (PRM_TenantID, PRM_Class, PRM_Value, prm_Status) VALUES (@p0, 'Activate Prepaid', 'yes', 'Active')", tenant);
            Scalar("INSERT INTO gym_prepaiddeposittransaction (TenantId, MemberId, MemberContractId, Credit, TranType) VALUES (@p0, @p0, @p1, 1000, 'credit')", tenant, contract);
            ClsMemberBilling run = AdvanceRun(new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "450", Bipy_PaymentType = "prepaid", Bipy_ChequeStatus = "cleared" });
            run.usecontractdigtalwallet = true;
            run.userdiscountpercentage = 10;
            run.userdiscountamt = 50;
            using (run.tran = DataProvider.GetTransaction())
            {
                run.CreateRecurringBillWithMultiplePaymentMode();
                run.tran.Commit();
            }

            Assert.Equal(450m, Scalar("SELECT Debit FROM gym_prepaiddeposittransaction WHERE MemberContractId = @p0 AND BillId = @p1", contract, run.Ins_BillingId));
            Assert.Equal(10m, Scalar("SELECT m.Mepi_DiscountPercent FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0 AND m.Mepi_Status = 1", run.Ins_BillingId));
            Assert.Equal(today.AddMonths(1), Scalar("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", contract));

            System.Data.DataTable due = run.dt_RecurringMem;
            run = AdvanceRun(new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "600", Bipy_PaymentType = "prepaid", Bipy_ChequeStatus = "cleared" });
            run.usecontractdigtalwallet = true;
            run.dt_RecurringMem = due;
            using (run.tran = DataProvider.GetTransaction())
                Assert.Equal("Your prepaid balance is low.", Assert.Throws<Exception>(() => run.CreateRecurringBillWithMultiplePaymentMode()).Message);
        }

        /// <summary>
        /// The instalment paid in advance by a cheque of 500 in the run (CreateRecurringBill, isadvancepaymentforcontract; saveadvancepaymentforcontract
        /// over Proc_updateFullRecurringpayment): the bill's payment is the cheque, the membership runs over the month, the next instalment follows it.
        /// </summary>
        [Fact]
        public void AdvanceByCheque_BillsThePeriodWithTheCheque()
        {
            ClsMemberBilling run = AdvanceRun(new ClsPaymentData());
            run.isadvancepaymentforcontract = true;
            run.objectpaymenttype = "{\"Bipy_PaymentType\":\"cheque\",\"Bipy_AmountPaid\":\"500\",\"Bipy_ChequeNo\":\"445566\",\"Bipy_bankName\":\"City bank\",\"Bipy_ChequeStatus\":\"Pending\",\"Bipy_Createdby\":\"7\"}";

            run.CreateRecurringBill();

            object bill = Scalar("SELECT Bill_BillingID FROM gym_billing WHERE Bill_ContractID = @p0", contract);
            Assert.Equal("cheque/500.00/445566", Scalar("SELECT CONCAT(Bipy_PaymentType, '/', Bipy_AmountPaid, '/', Bipy_ChequeNo) FROM gym_billingpayment WHERE Bipy_BillNo = @p0", bill));
            Assert.Equal(today.AddMonths(1).AddDays(-1), Scalar("SELECT m.Mepi_ExpiryDate FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0 AND m.Mepi_Status = 1", bill));
            Assert.Equal(today.AddMonths(1), Scalar("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", contract));
        }

        /// <summary>
        /// A campaign's free membership given with a bill (FreeMembership, at the offer center 32999999 that the tests' App.config names in
        /// Temp_Centerids): the bill records the campaign, package, member and product it gives (Proc_Billing_LiveBalance_Free, then
        /// Proc_UpdateBilling_forDalmetra); a cancelled bill gives nothing.
        /// </summary>
        [Fact]
        public void FreeMembership_IsRecordedOnTheBill_UnlessItIsCancelled()
        {
            const int center = 32999999;
            foreach (string status in new[] { "Billed", "Cancelled" })
                Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Status, Bill_CreatedDate, Bill_Amount) VALUES (@p0, @p1, @p2, @p3, 900)", center, tenant, status, today);
            object bill = Scalar("SELECT MIN(Bill_BillingID) FROM gym_billing WHERE Bill_MemberCommonID = @p0", tenant);
            object cancelled = Scalar("SELECT MAX(Bill_BillingID) FROM gym_billing WHERE Bill_MemberCommonID = @p0", tenant);

            using (MySql.Data.MySqlClient.MySqlTransaction tran = DataProvider.GetTransaction())
            {
                ClsMemberBilling billing = new ClsMemberBilling { tran = tran, Tenantid = center, Free_Memberid = tenant.ToString(), BlnCreateDynamic_FreeBill = true,
                    Free_CampaignId = 5, Free_PackageId = 6, Free_Productid = "12" };
                billing.FreeMembership(bill.ToString());
                billing.FreeMembership(cancelled.ToString());
                tran.Commit();
            }

            Assert.Equal("5/6/" + tenant + "/12", Scalar("SELECT CONCAT(Bill_FromCampaignId, '/', Bill_FromPackageId, '/', Bill_FreeToMemberId, '/', Bill_FreeToProductId) FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Null(Scalar("SELECT Bill_FromCampaignId FROM gym_billing WHERE Bill_BillingID = @p0", cancelled) as int?);
        }
    }
}
