using System;
using System.Collections.Generic;
using System.Data;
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
    /// 006's contract billing on MariaDB: a membership sold under a contract with its first bill (purchase.SaveBill
    /// into ClsMemberBilling.CreateContract) and the recurring bill run (RecurringBillingMembers, CreateRecurringBill).
    /// Each test works on a club of its own (tenant ids 23500000-23899999; member and product ids = tenant).
    /// </summary>
    public class ContractBillingTests
    {
        /// <summary>
        /// Random is not thread-safe and classes may run in parallel, so its use is locked.
        /// </summary>
        static readonly Random rnd = new Random();
        readonly int tenant;
        readonly DateTime today = DateTime.Today;

        public ContractBillingTests()
        {
            // SaveBill reads the web session; UserID 7 matches the Userid and CreatedBy in the
            // model.
            TestDb.WebRequest("http://127.0.0.1/purchase.aspx");
            HttpContext.Current.Session["UserID"] = 7;
            HttpContext.Current.Session["Centralized"] = "false";

            // Next's upper bound is exclusive, so tenants run 23500000..23899998.
            lock (rnd) tenant = rnd.Next(23500000, 23899999);
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_Name, tent_Timezone, tent_Currency) VALUES (@t, 'Test club', 'Test club', 'UTC', 'INR')");
            // Bill, receipt and receipt-group numbering for the financial year from 1 January of
            // this year, starting at 1.
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Sql("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@t, @p0, MAKEDATE(YEAR(CURDATE()), 1), 0, 1)", kind);
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t, @t, 'Asha', 'Rao')");
            // The product id is the tenant id, so every test has a product of its own.
            Sql("INSERT INTO gym_product (prod_Id, prod_name, prod_type) VALUES (@t, 'Gold monthly', 1)");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>
        /// A one-month membership of 500 sold under contract 4 (12 instalments, billing cycle from today) as the purchase
        /// page posts it: the member's contract is made, the first bill of 500 (paid) belongs to it with its recurring
        /// membership, and the next instalment of 500 falls due in a month.
        /// </summary>
        [Fact]
        public void CreateContract_SavesTheContractItsFirstBillAndTheNextInstalment()
        {
            // A one-month membership ends the day before the same date next month: active 15-Mar,
            // expiry 14-Apr.
            string act = today.ToString("dd-MMM-yyyy"), exp = today.AddMonths(1).AddDays(-1).ToString("dd-MMM-yyyy");
            BillingModel model = new BillingModel
            {
                Companyid = 1,
                ClsBillingData = new ClsBillingData
                {
                    CurrentDateTime = today, Purchasedate = today, Enquirydate = today, BillingCycleDate = today,
                    Tenantid = tenant, BillAtId = tenant, BillForId = tenant, Memberid = tenant, Userid = 7,
                    BillType = "membership", BillingAmt = "500", membershiptotal = "500", Additionalpaymentamt = "0", ReceiptAmtPaid = "500", Balance = 0,
                    productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "tester", posdecimal = 2
                },
                ClsMembershipData = new[]
                {
                    new ClsMembershipData
                    {
                        // The purchase page posts ids and amounts as text, so they go as strings.
                        Productid = tenant.ToString(), Mepi_ProductID = tenant.ToString(), ProductName = "Gold monthly", Producttype = "1", Mepi_ProdType = "1",
                        Mepi_tenantId = tenant.ToString(), mepi_MemberId = tenant.ToString(), Mepi_packageId = "0", Mepi_CampaignID = "0", campaignid = "0",
                        Actdate = act, Mepi_ActivationDate = act, Expdate = exp, Mepi_ExpiryDate = exp, Validdays = "30", Mepi_ProdValidDays = "30", Mepi_NoOfSession = "0",
                        basecost = "500", netcost = "500", Mepi_BaseCost = "500", Mepi_ActualAmount = "500", Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0",
                        Mepi_Status = "1", Mepi_CreatedBy = "7", Rowid = "1", Mepi_IsRecurring = true, Mepi_RecurringPrice = "500", Prod_ProductMonth = 1,
                        taxdetails = new List<TaxDetails>()
                    }
                },
                ClsMembershipDataOrg = new ClsMembershipDataOrg[0], ClsAdditionalPaymentData = new ClsAdditionalPaymentData[0],
                ClsPaymentDataOrg = new[] { new ClsPaymentDataOrg { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "500", Bipy_PaymentType = "cash" } },
                ClsPaymentData = new[] { new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "500", Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" } },
                ClsContractData = new ClsContractManagementENT { Contractid = 4, TotalOccurance = 12, ContractPrice = "6000", ProductType = "1",
                    ContractStartDate = today, ContractEndDate = today.AddMonths(12).AddDays(-1), NextInstallmentDate = today.AddMonths(1), Member_TokenId = 77 }
            };

            string result;
            // The asserts read after the using has ended, so they pass only if SaveBill commits
            // its own work.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
                result = AldeRix.QuavoLin.purchase.SaveBill(model, tran);
            Assert.True(result.Contains("\"success\":true"), result);

            object mc = Sql("SELECT MemberContractid FROM gym_membercontract WHERE MemberId = @t AND Contractid = 4");
            Assert.NotNull(mc);
            Assert.Equal(500m, Sql("SELECT NextInstallmentAmt FROM gym_membercontract WHERE MemberContractid = @p0", mc));
            Assert.Equal(today.AddMonths(1), Sql("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", mc));
            // The lowest bill id of the contract is its first bill.
            object bill = Sql("SELECT MIN(Bill_BillingID) FROM gym_billing WHERE Bill_ContractID = @p0", mc);
            Assert.Equal(500m, Sql("SELECT Bill_Amount FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(500m, Sql("SELECT SUM(Bipy_AmountPaid) FROM gym_billingpayment WHERE Bipy_BillNo = @p0", bill));
            Assert.Equal(500m, Sql("SELECT m.Mepi_RecurringPrice FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId " +
                "WHERE l.Libi_BillingId = @p0 AND m.Mepi_IsRecurring = 1 AND m.Mepi_MemberContractId = @p1", bill, mc));
        }

        /// <summary>
        /// A member's contract 3 whose monthly instalment of 500 falls due today: the run finds it, bills it (a month's
        /// membership, bill and payment of 500), records it and moves the next instalment a month on; a second run finds nothing.
        /// </summary>
        [Fact]
        public void RecurringBillRun_BillsTheDueInstalmentOnce()
        {
            // The contract started a month ago and its next instalment of 500 is due today.
            Sql("INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, ProductId, Status, ContractStartDate, ContractEndDate, NextInstallmentDate, NextInstallmentAmt, Member_TokenId) " +
                "VALUES (3, @t, @t, @t, 'active', @p0, @p1, @p2, 500, 991)", today.AddMonths(-1), today.AddMonths(11), today);
            int contract = Convert.ToInt32(Sql("SELECT MAX(MemberContractid) FROM gym_membercontract WHERE Tenantid = @t"));
            // The current recurring membership ended yesterday; the run should start the next one
            // today.
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActualAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_IsRecurring, Mepi_MemberContractId) " +
                "VALUES (@t, @t, @t, 500, 1, @p0, @p1, 1, @p2)", today.AddMonths(-1), today.AddDays(-1), contract);

            ClsMemberBilling run = new ClsMemberBilling { Userid = 7, Companyid = 1, BillAtId = tenant, BillForId = tenant, CurrentDateTime = DateTime.Now, membershipcomment = "" };
            // Both queries take 3 for the contract id inserted above.
            Assert.Equal(500m, ((DataRow)Assert.Single(run.RecurringBillingMembers_New(0, tenant, 3).Tables[0].Rows))["NextInstallmentAmt"]);
            // CreateRecurringBill bills the rows of dt_RecurringMem, so it is filled first.
            run.dt_RecurringMem = run.RecurringBillingMembers(0, tenant, 3);
            Assert.Equal(contract, Convert.ToInt32(((DataRow)Assert.Single(run.dt_RecurringMem.Rows))["MemberContractId"]));

            run.CreateRecurringBill();

            object bill = Sql("SELECT Bill_BillingID FROM gym_billing WHERE Bill_ContractID = @p0", contract);
            Assert.NotNull(bill);
            Assert.Equal(500m, Sql("SELECT Bill_Amount FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            // The new membership ends a month on less a day.
            Assert.Equal(today.AddMonths(1).AddDays(-1), Sql("SELECT m.Mepi_ExpiryDate FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0", bill));
            Assert.Equal(500m, Sql("SELECT SUM(Bipy_AmountPaid) FROM gym_billingpayment WHERE Bipy_BillNo = @p0", bill));
            // COUNT(*) comes back as a long.
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM gym_recurringbillingmembers WHERE MemberContractId = @p0 AND BillCreated = 1", contract));
            Assert.Equal(today.AddMonths(1), Sql("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", contract));
            // With the next instalment moved a month on, nothing is due today any more.
            Assert.Empty(run.RecurringBillingMembers(0, tenant, 3).Rows);
        }
    }
}
