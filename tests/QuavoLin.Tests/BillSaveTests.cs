using System;
using System.Collections.Generic;
using System.Web;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using CylaRio;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's bill save (purchase.SaveBill) in its own transaction, and what later jobs read of the bills it saves.
    /// Each test works on a club of its own (tenant ids 32500000-32999999; member and product ids = tenant, 2nd product tenant * 10).
    /// </summary>
    public class BillSaveTests
    {
        static readonly Random rnd = new Random();
        readonly int tenant;
        readonly DateTime today = DateTime.Today;

        public BillSaveTests()
        {
            TestDb.WebRequest("http://127.0.0.1/purchase.aspx");
            HttpContext.Current.Session["UserID"] = 7;
            HttpContext.Current.Session["Centralized"] = "false";
            lock (rnd) tenant = rnd.Next(32500000, 32999999);
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_Name, tent_Timezone, tent_Currency) VALUES (@t, 'Test club', 'Test club', 'UTC', 'INR')");
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Sql("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@t, @p0, MAKEDATE(YEAR(CURDATE()), 1), 0, 1)", kind);
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t, @t, 'Asha', 'Rao')");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@t, 'Membership')");
            Sql("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays) VALUES (@t, 'Silver', @t, @t, 500, 30), (@t * 10, 'Gold', @t, @t, 800, 30)");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>A one-month membership of the club's Silver (500, paid in cash) from today, as the purchase page posts it.</summary>
        BillingModel Bill(DateTime at)
        {
            string act = today.ToString("dd-MMM-yyyy"), exp = today.AddMonths(1).AddDays(-1).ToString("dd-MMM-yyyy");
            return new BillingModel
            {
                Companyid = 1,
                ClsBillingData = new ClsBillingData
                {
                    CurrentDateTime = at, Purchasedate = today, Enquirydate = today, BillingCycleDate = today,
                    Tenantid = tenant, BillAtId = tenant, BillForId = tenant, Memberid = tenant, Userid = 7,
                    BillType = "membership", BillingAmt = "500", membershiptotal = "500", Additionalpaymentamt = "0", ReceiptAmtPaid = "500", Balance = 0,
                    productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "tester", posdecimal = 2
                },
                ClsMembershipData = new[]
                {
                    new ClsMembershipData
                    {
                        Productid = tenant.ToString(), Mepi_ProductID = tenant.ToString(), ProductName = "Silver", Producttype = tenant.ToString(), Mepi_ProdType = tenant.ToString(),
                        Mepi_tenantId = tenant.ToString(), mepi_MemberId = tenant.ToString(), Mepi_packageId = "0", Mepi_CampaignID = "0", campaignid = "0",
                        Actdate = act, Mepi_ActivationDate = act, Expdate = exp, Mepi_ExpiryDate = exp, Validdays = "30", Mepi_ProdValidDays = "30", Mepi_NoOfSession = "0",
                        basecost = "500", netcost = "500", Mepi_BaseCost = "500", Mepi_ActualAmount = "500", Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0",
                        Mepi_Status = "1", Mepi_CreatedBy = "7", Rowid = "1", Mepi_IsRecurring = true, Mepi_RecurringPrice = "500", Prod_ProductMonth = 1,
                        taxdetails = new List<TaxDetails>()
                    }
                },
                ClsMembershipDataOrg = new ClsMembershipDataOrg[0], ClsAdditionalPaymentData = new ClsAdditionalPaymentData[0],
                ClsPaymentDataOrg = new[] { new ClsPaymentDataOrg { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "500", Bipy_PaymentType = "cash" } },
                ClsPaymentData = new[] { new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "500", Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" } }
            };
        }

        /// <summary>
        /// The membership sold under the club's 12-month contract master (12 instalments, 6000) by the one-argument SaveBill:
        /// the sale answers success with its bill, and the member's contract keeps the master's price and instalment count.
        /// </summary>
        [Fact]
        public void ContractSale_AnswersSuccessAndKeepsTheMastersPriceAndInstalments()
        {
            Sql("INSERT INTO gym_contractmaster (ContractID, Tenantid, ContractName, Occurance, ContractPrice, Min_Installment_No) VALUES (@t, @t, '12 months', 12, 6000, 1)");
            BillingModel model = Bill(today);
            model.ClsContractData = new ClsContractManagementENT { Contractid = tenant, TotalOccurance = 12, ContractPrice = "6000", ProductType = "1",
                ContractStartDate = today, ContractEndDate = today.AddMonths(12).AddDays(-1), NextInstallmentDate = today.AddMonths(1), Member_TokenId = 77 };

            string result = AldeRix.QuavoLin.purchase.SaveBill(model);

            Assert.Contains("\"success\":\"true\"", result);
            object mc = Sql("SELECT MemberContractid FROM gym_membercontract WHERE MemberId = @t");
            Assert.Contains("\"billno\":\"" + Sql("SELECT MIN(Bill_BillingID) FROM gym_billing WHERE Bill_ContractID = @p0", mc) + "\"", result);
            Assert.Equal(6000m, Sql("SELECT ContractPrice FROM gym_membercontract WHERE MemberContractid = @p0", mc));
            Assert.Equal(12, Sql("SELECT TotalOccurance FROM gym_membercontract WHERE MemberContractid = @p0", mc));
        }

        /// <summary>
        /// A membership sold at 10:30 today and upgraded to Gold today (UpgradeMembership.Upgrade): the bill wrote the member's
        /// enrolment date and the membership's purchase date, so the upgrade bills the difference of 300.
        /// </summary>
        [Fact]
        public void MembershipSoldByTheBill_CanBeUpgradedTheSameDay()
        {
            Assert.Contains("\"success\":\"true\"", AldeRix.QuavoLin.purchase.SaveBill(Bill(today.AddHours(10.5))));
            int mepi = Convert.ToInt32(Sql("SELECT MAX(Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_MemberId = @t"));

            BillingresPonse res = new UpgradeMembership { MemberID = tenant, TenantID = tenant, Bill_ForTenantID = tenant, Bill_AtTenantID = tenant, Companyid = 1, Userid = 7,
                ProductId_To = tenant * 10, UpgradeType = Upgrade_Type.STANDARD, UpgradeDate = today, MemberproductIndoId_From = new List<int> { mepi },
                Payment = new UC_Payment { amount = 300, paymenttype = "cash" } }.Upgrade();

            Assert.Equal(300m, Sql("SELECT Bill_Amount FROM gym_billing WHERE Bill_BillingID = @p0", res.billno));
        }
    }
}
