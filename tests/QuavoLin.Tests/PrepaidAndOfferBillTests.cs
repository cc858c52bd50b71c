using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.SessionState;
using AldeRix.CylaRio;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// Membership bills through 006 purchase.SaveBill on MariaDB, as the purchase page posts them:
    /// one paid from the member's prepaid money (digital wallet), one sold under a campaign offer
    /// that gives a free membership. They work on tenant 23999999, the offer center that the tests'
    /// App.config names (Temp_Centerids), which they remove afterwards.
    /// </summary>
    public class PrepaidAndOfferBillTests : IDisposable
    {
        readonly int tenant, member;
        readonly DateTime day = DateTime.Today;

        public PrepaidAndOfferBillTests()
        {
            // SaveBill runs inside a purchase page request with session UserID 7 and Centralized
            // "false".
            TestDb.WebRequest("http://127.0.0.1/purchase.aspx");
            HttpContext.Current.Session["UserID"] = 7;
            HttpContext.Current.Session["Centralized"] = "false";

            // A fixed tenant, because the offer center is the one named in App.config; the member
            // shares its id.
            tenant = 23999999;
            member = tenant;
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_Name, tent_Timezone, tent_Currency) VALUES (@t, 'Test club', 'Test club', 'UTC', 'INR')");
            // Bill, receipt and receipt group numbering for the current year, each starting at 1.
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Sql("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@t, '" + kind + "', MAKEDATE(YEAR(CURDATE()), 1), 0, 1)");
            // A wallet of 1000 funds the first bill of 900 and leaves too little for a second of
            // 300.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_PrepaidBalance) VALUES (@t, @t, 'Asha', 'Rao', 1000)");
            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, PRM_TenantID, prm_Status) VALUES ('Activate Prepaid', 'yes', @t, 'Active')");
        }

        public void Dispose()
        {
            // revenue_recognition goes first because it is found through gym_billing, which is
            // deleted later in this list.
            foreach (string del in new[] {
                "DELETE FROM revenue_recognition WHERE BillNo IN (SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @t)",
                "DELETE FROM gym_billinglink WHERE Libi_TenantId = @t", "DELETE FROM gym_billtransaction WHERE Tenantid = @t",
                "DELETE FROM gym_changepaymenthistory WHERE tenantId = @t", "DELETE FROM oracle_invoice_receipt WHERE oir_TenantId = @t",
                "DELETE FROM gym_billingreceiptlink WHERE Birl_TenantId = @t", "DELETE FROM gym_billingpayment WHERE Bipy_tenantId = @t",
                "DELETE FROM gym_billingreceipt WHERE Bire_TenantId = @t", "DELETE FROM gym_billing WHERE Bill_TenantId = @t",
                "DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t", "DELETE FROM gym_followup WHERE fol_MemberId = @t",
                "DELETE FROM gym_group WHERE grup_tenantId = @t", "DELETE FROM gym_billsandpaymentsformat WHERE bpf_TenantId = @t",
                "DELETE FROM gym_prepaiddeposittransaction WHERE TenantId = @t", "DELETE FROM gym_offermapping WHERE Tenantid = @t", "DELETE FROM UserAccessTemplate WHERE TenantId = @t",
                "DELETE FROM gym_Parameters WHERE PRM_TenantID = @t", "DELETE FROM gym_memberCommon WHERE meco_tenantId = @t",
                "DELETE FROM tenant WHERE tent_tenantId = @t" })
                Sql(del);
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        /// <summary>A membership of "price" paid in full (by "paidBy"), sold under "campaign" (0 for none).</summary>
        BillingModel Bill(decimal price, string paidBy = "prepaid", string campaign = "0")
        {
            // Amount, paid amount and costs all equal the price and the balance is 0, so the bill
            // is fully paid.
            return new BillingModel
            {
                Companyid = 1,
                ClsBillingData = new ClsBillingData
                {
                    CurrentDateTime = day, Purchasedate = day, Enquirydate = day,
                    Tenantid = tenant, BillAtId = tenant, BillForId = tenant, Memberid = member, Userid = 7,
                    BillType = "membership", BillingAmt = price.ToString(), membershiptotal = price.ToString(),
                    Additionalpaymentamt = "0", ReceiptAmtPaid = price.ToString(), Balance = 0,
                    productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "tester", posdecimal = 2
                },
                ClsMembershipData = new[]
                {
                    new ClsMembershipData
                    {
                        // The membership runs three months less a day, e.g. 1 Jan to 31 Mar, while
                        // valid days stay "90".
                        Productid = "11", Mepi_ProductID = "11", ProductName = "Gold 3 months", Producttype = "1", Mepi_ProdType = "1",
                        Mepi_tenantId = tenant.ToString(), mepi_MemberId = member.ToString(), Mepi_packageId = "0", Mepi_CampaignID = campaign, campaignid = campaign, groupid = 1,
                        Actdate = day.ToString("dd-MMM-yyyy"), Mepi_ActivationDate = day.ToString("dd-MMM-yyyy"),
                        Expdate = day.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy"), Mepi_ExpiryDate = day.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy"),
                        Validdays = "90", Mepi_ProdValidDays = "90", Mepi_NoOfSession = "0",
                        basecost = price.ToString(), netcost = price.ToString(), Mepi_BaseCost = price.ToString(), Mepi_ActualAmount = price.ToString(),
                        Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0", Mepi_Status = "1", Mepi_CreatedBy = "7", Rowid = "1",
                        taxdetails = new List<TaxDetails>()
                    }
                },
                ClsPaymentData = new[]
                {
                    new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = price.ToString(), Bipy_PaymentType = paidBy, Bipy_ChequeStatus = "cleared" }
                }
            };
        }

        [Fact]
        public void PrepaidPayment_DebitsTheWallet_OnlyForAUserWithTheRightAndWithinTheBalance()
        {
            // There is no UserAccessTemplate row yet, so the wallet payment is refused and no bill
            // is written.
            string refused = AldeRix.QuavoLin.purchase.SaveBill(Bill(900m));
            Assert.Contains("You don't have rights to give advance payment from digital wallet.", refused);
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM gym_billing WHERE Bill_TenantId = @t"));

            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, can_user_give_advancepayment_fromdigitalwallet) VALUES (7, @t, 1)");
            string result = AldeRix.QuavoLin.purchase.SaveBill(Bill(900m));
            Assert.True(result.Contains("\"success\":\"true\""), result);
            // 1000 − 900 leaves 100 in the wallet.
            Assert.Equal(100m, Sql("SELECT meco_PrepaidBalance FROM gym_memberCommon WHERE meco_Commonid = @t"));
            Assert.Equal(900m, Sql("SELECT Debit FROM gym_prepaiddeposittransaction WHERE TenantId = @t AND TranType = 'debit'"));

            // 300 exceeds the 100 left, so the bill is refused and the balance is unchanged.
            Assert.Contains("Your prepaid balance is low.", AldeRix.QuavoLin.purchase.SaveBill(Bill(300m)));
            Assert.Equal(100m, Sql("SELECT meco_PrepaidBalance FROM gym_memberCommon WHERE meco_Commonid = @t"));
        }

        [Fact]
        public void CampaignOffer_TheBillRecordsTheFreeMembershipItGives()
        {
            // Under campaign 5, product 11 gives product 12 free.
            Sql("INSERT INTO gym_offermapping (Tenantid, CampaignId, RecordType, RecordFromId, RecordToId) VALUES (@t, 5, 'Product', 11, 12)");
            string result = AldeRix.QuavoLin.purchase.SaveBill(Bill(900m, "cash", "5"));
            Assert.True(result.Contains("\"success\":\"true\""), result);
            // The bill records the campaign and the free product as "5/12".
            Assert.Equal("5/12", Sql("SELECT CONCAT(Bill_FromCampaignId, '/', Bill_FreeToProductId) FROM gym_billing WHERE Bill_TenantId = @t"));

            // Sold outside the campaign, the bill gives nothing.
            Sql("DELETE FROM gym_billinglink WHERE Libi_TenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            AldeRix.QuavoLin.purchase.SaveBill(Bill(900m, "cash"));
            // The first bill is kept, so the null campaign picks out only the second.
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM gym_billing WHERE Bill_TenantId = @t AND Bill_FromCampaignId IS NULL"));
        }
    }
}
