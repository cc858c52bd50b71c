using System;
using System.Data;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>Members' contracts: the recurring bill run (ClsMemberBilling) and activating a contract's membership.</summary>
    public class ContractTests
    {
        readonly int tenant, contract;

        /// <summary>A member with an active contract (contract 3) whose monthly instalment of 500 falls due today.</summary>
        public ContractTests()
        {
            Session();
            tenant = NewTenant();
            DateTime today = DateTime.Today;
            // The contract started a month ago, runs eleven more months, and its instalment of 500
            // falls due today. Token 991 is the value the frozen-contract payment writes as the
            // cheque number.
            Scalar("INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, ProductId, Status, ContractStartDate, ContractEndDate, NextInstallmentDate, NextInstallmentAmt, Member_TokenId) " +
                "VALUES (3, @p0, @p0, @p0, 'active', @p1, @p2, @p3, 500, 991)", tenant, today.AddMonths(-1), today.AddMonths(11), today);
            // The tenant is new, so MAX is the row just inserted.
            contract = Convert.ToInt32(Scalar("SELECT MAX(MemberContractid) FROM gym_membercontract WHERE Tenantid = @p0", tenant));
            // The recurring membership tied to the contract expired yesterday. This is the
            // membership the instalment renews.
            Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActualAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_IsRecurring, Mepi_MemberContractId) " +
                "VALUES (@p0, @p0, @p0, 500, 1, @p1, @p2, 1, @p3)", tenant, today.AddMonths(-1), today.AddDays(-1), contract);
        }

        /// <summary>
        /// The run finds the instalment due (with the membership it renews), bills it (a month's membership, bill, receipt and payment of 500),
        /// records it and moves the contract's next instalment a month on; a second run finds nothing due.
        /// </summary>
        [Fact]
        public void RecurringBillRun_BillsTheDueInstalmentOnce()
        {
            DateTime today = DateTime.Today;
            ClsMemberBilling run = new ClsMemberBilling { Userid = 7, Companyid = 1, BillAtId = tenant, BillForId = tenant, CurrentDateTime = DateTime.Now, membershipcomment = "" };
            // The result has two tables: the due instalments first, then the memberships they
            // renew.
            DataSet due = run.RecurringBillingMembers_New(0, tenant, 3);
            Assert.Equal(500m, ((DataRow)Assert.Single(due.Tables[0].Rows))["NextInstallmentAmt"]);
            Assert.Equal(500m, ((DataRow)Assert.Single(due.Tables[1].Rows))["Mepi_ActualAmount"]);
            // The bill run works from dt_RecurringMem, so that list is loaded before
            // CreateRecurringBill.
            run.dt_RecurringMem = run.RecurringBillingMembers(0, tenant, 3);
            // If the single row were not a DataRow, the fallback 0 would fail the comparison.
            Assert.Equal(contract, Convert.ToInt32(Assert.Single(run.dt_RecurringMem.Rows) is DataRow r ? r["MemberContractId"] : 0));

            run.CreateRecurringBill();

            object bill = Scalar("SELECT Bill_BillingID FROM gym_billing WHERE Bill_ContractID = @p0", contract);
            Assert.NotNull(bill);
            Assert.Equal(500m, Scalar("SELECT Bill_Amount FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            // The renewed membership covers one month ending the day before the same date next
            // month. For example, it runs from the 15th to the 14th of the next month.
            Assert.Equal(today.AddMonths(1).AddDays(-1), Scalar("SELECT m.Mepi_ExpiryDate FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0", bill));
            Assert.Equal(500m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId WHERE p.Bipy_BillNo = @p0", bill));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM gym_recurringbillingmembers WHERE MemberContractId = @p0 AND BillCreated = 1", contract));
            // The next instalment moves exactly one calendar month on, which is why a second run
            // finds nothing due.
            Assert.Equal(today.AddMonths(1), Scalar("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", contract));
            Assert.Empty(run.RecurringBillingMembers(0, tenant, 3).Rows);
        }

        /// <summary>
        /// A one-month membership of 500 sold under contract 4 (12 instalments, billing cycle from today) through the
        /// purchase page's call in its transaction: the member's contract is made, the first bill and its membership
        /// belong to it, the membership recurs at 500 and the next instalment of 500 falls due in a month.
        /// </summary>
        [Fact]
        public void CreateContract_SavesContractFirstBillAndNextInstalment()
        {
            DateTime today = DateTime.Today;
            // A membership bill of 500 with 500 paid, from the shared test helper.
            BillingModel model = MembershipBill(tenant, 500m, 500m);
            model.ClsBillingData.BillingCycleDate = today;
            model.ClsAdditionalPaymentData = new ClsAdditionalPaymentData[0];
            model.ClsMembershipData[0].Mepi_IsRecurring = true;
            model.ClsMembershipData[0].Mepi_RecurringPrice = "500";
            model.ClsMembershipData[0].Prod_ProductMonth = 1;
            // The contract price is 12 instalments of 500, which is 6000. The contract ends the
            // day before the same date twelve months on.
            model.ClsContractData = new ClsContractManagementENT { Contractid = 4, TotalOccurance = 12, ContractPrice = "6000", ProductType = "1",
                ContractStartDate = today, ContractEndDate = today.AddMonths(12).AddDays(-1), NextInstallmentDate = today.AddMonths(1), Member_TokenId = 77 };

            // The test never commits this transaction. The rows asserted below are read outside
            // it.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
                Assert.Contains("\"success\":\"true\"", purchase.SaveBill(model, tran));

            object mc = Scalar("SELECT MemberContractid FROM gym_membercontract WHERE MemberId = @p0 AND Contractid = 4", tenant);
            Assert.NotNull(mc);
            object bill = Scalar("SELECT MIN(Bill_BillingID) FROM gym_billing WHERE Bill_ContractID = @p0", mc);
            Assert.Equal(500m, Scalar("SELECT NextInstallmentAmt FROM gym_membercontract WHERE MemberContractid = @p0", mc));
            Assert.Equal(today.AddMonths(1), Scalar("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", mc));
            Assert.Equal(500m, Scalar("SELECT m.Mepi_RecurringPrice FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0 AND m.Mepi_IsRecurring = 1 AND m.Mepi_MemberContractId = @p1", bill, mc));
        }

        /// <summary>
        /// A contract saved with its terms (SaveContract) and the member's latest contract renewed from the day after
        /// it ends (Renew_Contract): a new active contract as long as the old one, which is marked renewed.
        /// </summary>
        [Fact]
        public void SaveAndRenewContract_KeepTheTermsAndRenewForTheSameLength()
        {
            // This year-long contract ended yesterday, so renewing it today starts the new term
            // the day after it ends.
            DateTime start = DateTime.Today.AddMonths(-12), end = DateTime.Today.AddDays(-1);
            int saved;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                ClsMemberBilling billing = new ClsMemberBilling { Tenantid = tenant, Memberid = tenant, Userid = 7, CurrentDateTime = DateTime.Now, tran = tran,
                    EntContractData = new ClsContractManagementENT { Contractid = 4, ProductId = tenant, Status = "active", TotalOccurance = 12, ContractPrice = "6000",
                        ContractStartDate = start, ContractEndDate = end, ProductType = "1", Member_TokenId = 77, AfterContractOption = "renew" } };
                // SaveContract returns the new MemberContractid, which the query below must find
                // with the same terms.
                saved = billing.SaveContract();
                // Committed before the rows are read through a separate connection.
                tran.Commit();
            }
            Assert.Equal(saved, Convert.ToInt32(Scalar("SELECT MemberContractid FROM gym_membercontract WHERE MemberId = @p0 AND Contractid = 4 AND ContractPrice = 6000 AND AfterContractOption = 'renew'", tenant)));

            DataSet renewed;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // Only the transaction is set on this instance. The tenant, member and dates reach
                // Renew_Contract as arguments.
                renewed = new ClsMemberBilling { tran = tran }.Renew_Contract(tenant, DateTime.Today, DateTimeOffset.Now, tenant);
                tran.Commit();
            }
            DataRow contract = renewed.Tables[0].Rows[0];
            Assert.Equal(DateTime.Today, contract["ContractStartDate"]);
            // The length is kept in days. If the old term spanned 364 days, the new one ends 364
            // days after today.
            Assert.Equal(DateTime.Today.AddDays((end - start).TotalDays), contract["ContractEndDate"]);
            Assert.Equal("active", contract["Status"]);
            Assert.Equal("renewed", Scalar("SELECT Status FROM gym_membercontract WHERE MemberContractid = @p0", saved));
        }

        /// <summary>
        /// An instalment bill of 500 whose payment was declined gets its balance-payment receipt: paid 500 in full,
        /// the bill and the member owe nothing, the instalment is marked paid.
        /// </summary>
        [Fact]
        public void ContractBalancePaymentReceipt_PaysTheDeclinedInstalment()
        {
            Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Status, Bill_CreatedDate, Bill_Amount, Bill_Balance, Bill_ContractID) VALUES (@p0, @p0, 'Billed', @p1, 500, 500, @p2)",
                tenant, DateTime.Today, contract);
            object bill = Scalar("SELECT MAX(Bill_BillingID) FROM gym_billing WHERE Bill_ContractID = @p0", contract);
            // The instalment is marked billed but declined, which is the state the balance-payment
            // receipt settles.
            Scalar("INSERT INTO gym_recurringbillingmembers (TenantId, MemberContractId, MemberId, BillCreated, BillId, PaymentStatus) VALUES (@p0, @p1, @p0, 1, @p2, 'declined')", tenant, contract, bill);
            DataTable due = new DataTable();
            // All columns are text. The purchase date goes in as dd-MMM-yyyy text.
            foreach (string c in new[] { "Billid", "Tenantid", "Memberid", "membercontractid", "Purchasedate" }) due.Columns.Add(c);
            due.Rows.Add(bill, tenant, tenant, contract, DateTime.Today.ToString("dd-MMM-yyyy"));

            new ClsMemberBilling { Userid = 7, CurrentDateTime = DateTime.Now, dtrecurringBalancePaymentReceipt = due }.CreateContractBalancePaymentReceipt();

            Assert.Equal(500m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId WHERE p.Bipy_BillNo = @p0", bill));
            Assert.Equal(0m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            // The member's overall balance also returns to zero, not just the bill's.
            Assert.Equal(0m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", tenant));
            Assert.Equal("success", Scalar("SELECT PaymentStatus FROM gym_recurringbillingmembers WHERE BillId = @p0", bill));
        }

        /// <summary>
        /// The due instalment paid in advance in cash (CreateRecurringBillWithMultiplePaymentMode) in the caller's
        /// transaction: a bill of 500 tied to the contract, its membership active over the period paid, and the next
        /// instalment the day after that period.
        /// </summary>
        [Fact]
        public void AdvanceRecurringBill_BillsThePeriodPaidAndMovesTheNextInstalment()
        {
            // The period paid in advance is one month, from today to the day before the same date
            // next month.
            DateTime from = DateTime.Today, to = DateTime.Today.AddMonths(1).AddDays(-1);
            ClsMemberBilling run = new ClsMemberBilling { Userid = 7, Companyid = 1, Tenantid = tenant, Memberid = tenant, BillAtId = tenant, BillForId = tenant,
                CurrentDateTime = DateTime.Today, Purchasedate = DateTime.Today, AdvanceFreeFrom = from, AdvanceFreeTo = to, paymentforadvanceorfree = "1",
                BillingAmt = "500", Additionalpaymentamt = "0", posdecimal = 2, ReceiptComments = "", createdByName = "tester", membershipcomment = "",
                EntMemberships = new ClsMembershipData[0], EntAdditionalPayments = new ClsAdditionalPaymentData[0],
                EntPayment = new[] { new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "500", Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" } } };
            run.dt_RecurringMem = run.RecurringBillingMembers(0, tenant, 3);
            // The using disposes the transaction after the commit, and run.tran still refers to it
            // afterwards.
            using (run.tran = DataProvider.GetTransaction())
            {
                run.CreateRecurringBillWithMultiplePaymentMode();
                run.tran.Commit();
            }

            object bill = Scalar("SELECT MAX(Bill_BillingID) FROM gym_billing WHERE Bill_ContractID = @p0", contract);
            // Ins_BillingId holds the bill the run created.
            Assert.Equal(run.Ins_BillingId, Convert.ToInt32(bill));
            Assert.Equal(500m, Scalar("SELECT SUM(Bipy_AmountPaid) FROM gym_billingpayment WHERE Bipy_BillNo = @p0", bill));
            // Mepi_Status 1 is the active state; the activation test sets 0 for an inactive one.
            Assert.Equal(1, Scalar("SELECT m.Mepi_Status FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0", bill));
            // The next instalment falls the day after the paid period, which is one month from
            // today.
            Assert.Equal(to.AddDays(1), Scalar("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", contract));
        }

        /// <summary>A frozen contract's unpaid instalment of 500 is found and paid on the member's token.</summary>
        [Fact]
        public void FrozenContractPayment_PaysTheUnpaidInstalment()
        {
            // The status is written as 'freezed', the value the frozen-contract query is compared
            // against here.
            Scalar("UPDATE gym_membercontract SET Status = 'freezed' WHERE MemberContractid = @p0", contract);
            Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Status, Bill_CreatedDate, Bill_Amount, Bill_Balance, Bill_ContractID) VALUES (@p0, @p0, 'Billed', @p1, 500, 500, @p2)",
                tenant, DateTime.Today, contract);
            object bill = Scalar("SELECT MAX(Bill_BillingID) FROM gym_billing WHERE Bill_ContractID = @p0", contract);
            ClsMemberBilling billing = new ClsMemberBilling { Userid = 7, Tenantid = tenant, CurrentDateTime = DateTime.Now };

            // The first table of unpaid frozen instalments becomes the list that
            // MakePayment_FreezedContract pays.
            billing.dt_RecurringMem = billing.FreezeContract_Payment(tenant, 3).Tables[0];
            Assert.Equal(500m, ((DataRow)Assert.Single(billing.dt_RecurringMem.Rows))["Amount"]);
            billing.MakePayment_FreezedContract();

            Assert.Equal(0m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            // The payment carries the contract's Member_TokenId (991) as its cheque number.
            Assert.Equal("991", Scalar("SELECT p.Bipy_ChequeNo FROM gym_billingpayment p JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId WHERE p.Bipy_BillNo = @p0", bill));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM gym_recurringbillingmembers WHERE BillId = @p0 AND BillCreated = 1", bill));
        }

        /// <summary>
        /// A deposit of 1000 on the member's contract: a bill of the "Contract Deposit Amount" paid in cash, tied to
        /// the contract, and 1000 credited to the member's wallet for that contract.
        /// </summary>
        [Fact]
        public void ContractDeposit_BillsTheDepositAndCreditsTheWallet()
        {
            ClsMemberBilling billing = new ClsMemberBilling { Tenantid = tenant, Memberid = tenant, Userid = 7, Companyid = 1, BillAtId = tenant, BillForId = tenant,
                CurrentDateTime = DateTime.Today, Purchasedate = DateTime.Today, MemberContractId = contract, lastmonthdeposit = true, posdecimal = 2,
                EntMemberships = new ClsMembershipData[0], ReceiptComments = "", createdByName = "tester",
                EntPayment = new[] { new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "1000", Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" } } };

            Assert.True(billing.ContractDeposit("1000"));

            // Ins_BillingId is set by ContractDeposit to the deposit bill it created.
            Assert.Equal(contract, Scalar("SELECT Bill_ContractID FROM gym_billing WHERE Bill_BillingID = @p0", billing.Ins_BillingId));
            Assert.Equal("Contract Deposit Amount", Scalar("SELECT adpy_Name FROM gym_billingadditionalpayment WHERE adpy_fkBillId = @p0", billing.Ins_BillingId));
            Assert.Equal(0m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", billing.Ins_BillingId));
            // The wallet credit is recorded against the contract and is also added to the member's
            // prepaid balance.
            Assert.Equal(1000m, Scalar("SELECT Credit FROM gym_prepaiddeposittransaction WHERE MemberContractId = @p0", contract));
            Assert.Equal(1000m, Scalar("SELECT meco_PrepaidBalance FROM gym_memberCommon WHERE meco_Commonid = @p0", tenant));
        }

        /// <summary>A contract membership paid in advance (stored inactive) is activated over the period given.</summary>
        [Fact]
        public void ActivateMembership_ActivatesTheBillsMembershipOverThePeriod()
        {
            int bill = SaveBill(tenant, 500m, 500m);
            object mepi = Scalar("SELECT Libi_memberProductInfoId FROM gym_billinglink WHERE Libi_BillingId = @p0", bill);
            // Stored inactive, as a membership paid in advance would be before activation.
            Scalar("UPDATE gym_memberproductinfo SET Mepi_Status = 0 WHERE Mepi_MemberProductInfoId = @p0", mepi);
            // The period starts three days out, so an activation date taken from today would not
            // match.
            DateTime from = DateTime.Today.AddDays(3);

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                ClsMemberBilling billing = new ClsMemberBilling { Memberid = tenant, Tenantid = tenant, Userid = 7, MemberContractId = contract, tran = tran,
                    Ins_BillingId = bill, Purchasedate = DateTime.Today, AdvanceFreeFrom = from, AdvanceFreeTo = from.AddMonths(1).AddDays(-1), membershipcomment = "advance paid" };
                billing.ActivateMembership();
                tran.Commit();
            }

            Assert.Equal(1, Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", mepi));
            Assert.Equal(from, Scalar("SELECT Mepi_ActivationDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", mepi));
        }
    }
}
