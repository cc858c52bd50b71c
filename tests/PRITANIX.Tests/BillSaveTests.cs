using System;
using AldeRix.CylaRio;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's bill save (purchase.SaveBill) in its own transaction: a membership sold under a contract and a POS bill.
    /// Each test works on a club of its own (tenant ids 32000000-32499999; member and product ids = tenant).
    /// </summary>
    public class BillSaveTests
    {
        static readonly Random rnd = new Random();
        readonly int tenant;
        readonly DateTime today = DateTime.Today;

        public BillSaveTests()
        {
            Session();
            lock (rnd) tenant = rnd.Next(32000000, 32499999);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR')", tenant);
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Scalar("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@p0, @p1, MAKEDATE(YEAR(CURDATE()), 1), 0, 1)", tenant, kind);
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo) VALUES (@p0, @p0, 'Asha', 'Rao', '9876543210')", tenant);
            Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type) VALUES (@p0, 'Gold monthly', 1)", tenant);
        }

        /// <summary>
        /// A monthly membership of 500 sold under the club's contract (12 instalments of 500) by the one-argument
        /// purchase.SaveBill, as the page sells it: the sale answers success with its bill, which belongs to the contract.
        /// </summary>
        [Fact]
        public void ContractSale_AnswersSuccessWithItsBill()
        {
            Scalar("INSERT INTO gym_contractmaster (ContractID, Tenantid, ContractName, Occurance, ContractPrice, Min_Installment_No) VALUES (@p0, @p0, '12 months', 12, 6000, 1)", tenant);
            BillingModel model = MembershipBill(tenant, 500m, 500m);
            model.ClsBillingData.BillingCycleDate = today;
            model.ClsAdditionalPaymentData = new ClsAdditionalPaymentData[0];
            model.ClsMembershipData[0].Mepi_IsRecurring = true;
            model.ClsMembershipData[0].Mepi_RecurringPrice = "500";
            model.ClsMembershipData[0].Prod_ProductMonth = 1;
            model.ClsContractData = new ClsContractManagementENT { Contractid = tenant, TotalOccurance = 12, ContractPrice = "6000", ProductType = "1",
                ContractStartDate = today, ContractEndDate = today.AddMonths(12).AddDays(-1), NextInstallmentDate = today.AddMonths(1), Member_TokenId = 77 };

            string result = purchase.SaveBill(model);

            Assert.Contains("\"success\":\"true\"", result);
            object bill = Scalar("SELECT b.Bill_BillingID FROM gym_billing b JOIN gym_membercontract c ON c.MemberContractid = b.Bill_ContractID WHERE c.MemberId = @p0", tenant);
            Assert.Contains("\"billno\":\"" + bill + "\"", result);
        }

        /// <summary>A POS bill of one item of 200 paid in cash: the bill (dated as the code sends it) and its payment are saved.</summary>
        [Fact]
        public void PosBill_IsSavedWithItsDateAndPayment()
        {
            BillingModel model = MembershipBill(tenant, 200m, 200m);
            model.ClsBillingData.BillType = "pos";
            model.ClsBillingData.CurrentDateTime = today.AddHours(10.5);
            model.ClsBillingData.BillingAmt = "0";
            model.ClsBillingData.membershiptotal = "0";
            model.ClsBillingData.Additionalpaymentamt = "200";
            model.ClsMembershipData = new ClsMembershipData[0];
            model.ClsAdditionalPaymentData = new[] { new ClsAdditionalPaymentData { adpy_Name = "Water bottle", adpy_Type = "Non Refundable", adpy_comuteType = "Variable Amt",
                adpy_comuteAmount = "200", originalamount = "200", adpy_multiplicity = "1", adpy_status = "Available", adpy_MemberProductGroupID = "0", adpy_discount = "0" } };

            string result = purchase.SaveBill(model);

            Assert.Contains("\"success\":\"true\"", result);
            object bill = Scalar("SELECT MAX(Bill_BillingID) FROM gym_billing WHERE Bill_TenantId = @p0", tenant);
            Assert.Equal(today.AddHours(10.5), Scalar("SELECT Bill_CreatedDate FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(200m, Scalar("SELECT SUM(Bipy_AmountPaid) FROM gym_billingpayment WHERE Bipy_BillNo = @p0", bill));
        }
    }
}
