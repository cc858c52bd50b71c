using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.SessionState;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using PRITANIX;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// The back office's purchase job (PRITANIX.purchase.SaveBill) on MariaDB, as the web front end calls it.
    /// </summary>
    public class PurchaseTests
    {
        /// <summary>
        /// Read from the test host's App.config. Every Scalar call fails if the key is missing.
        /// </summary>
        private static readonly string Conn = ConfigurationManager.AppSettings["ConnectionInfo"];

        /// <summary>
        /// The web front end's request and session (user 7, not centralized), which the billing
        /// code reads. Under Mono the web configuration needs the application's path to fall back
        /// to this host's App.config.
        /// </summary>
        public PurchaseTests()
        {
            // Set before the request and session below are built, so the web configuration can
            // find App.config.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // xUnit builds a new instance for each test, so each test gets a fresh request and an
            // empty session.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/purchase.aspx", ""), new HttpResponse(new StringWriter()));
            // Session arguments: 20-minute timeout, new session, cookie mode, in-process, not
            // read-only.
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current.Session["UserID"] = 7;
            // Stored as the string "false", not a bool.
            HttpContext.Current.Session["Centralized"] = "false";
        }

        private static object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection con = new MySqlConnection(Conn))
            {
                con.Open();
                MySqlCommand cmd = new MySqlCommand(sql, con);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// A tenant of its own (so that runs do not meet) with plain bill and receipt numbering
        /// from 1 January, and one member.
        /// </summary>
        private static int NewTenant(DateTime purchase)
        {
            // The upper bound is exclusive, so ids run from 100000 to 999998. A fresh id keeps
            // bills and counts from meeting other runs' rows.
            int tenant = new Random().Next(100000, 999999);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR')", tenant);
            // One numbering row for each of bill, receipt and receipt group, in the financial year
            // starting 1 January of the purchase year. Starting at 1 is why the first bill is
            // numbered "1".
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Scalar("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@p0, @p1, @p2, 0, 1)",
                    tenant, kind, new DateTime(purchase.Year, 1, 1));
            // The member id is tenant × 10, at most 9999980, which fits in an int. Callers must
            // pass the same tenant × 10 as the member.
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@p0, @p1, 'Asha', 'Rao')", tenant * 10, tenant);
            return tenant;
        }

        /// <summary>
        /// Amounts go in as decimal.ToString(), for example 900m gives "900". Balance is price −
        /// paid, for example 900 − 600 = 300. Dates use "dd-MMM-yyyy", whose month names follow the
        /// current culture.
        /// </summary>
        private static BillingModel MembershipBill(int tenant, int member, decimal price, decimal paid, DateTime purchase)
        {
            return new BillingModel
            {
                Companyid = 1,
                ClsBillingData = new ClsBillingData
                {
                    CurrentDateTime = purchase, Purchasedate = purchase, Enquirydate = purchase,
                    Tenantid = tenant, BillAtId = tenant, BillForId = tenant, Memberid = member, Userid = 7,
                    BillType = "membership", BillingAmt = price.ToString(), membershiptotal = price.ToString(),
                    Additionalpaymentamt = "0", ReceiptAmtPaid = paid.ToString(), Balance = price - paid,
                    productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "tester", posdecimal = 2
                },
                ClsMembershipData = new[]
                {
                    new ClsMembershipData
                    {
                        // Product 11 is the id the expiry query in the membership test joins on.
                        Productid = "11", Mepi_ProductID = "11", ProductName = "Gold 3 months", Producttype = "1", Mepi_ProdType = "1",
                        Mepi_tenantId = tenant.ToString(), mepi_MemberId = member.ToString(), Mepi_packageId = "0", Mepi_CampaignID = "0", campaignid = "0",
                        Actdate = purchase.ToString("dd-MMM-yyyy"), Mepi_ActivationDate = purchase.ToString("dd-MMM-yyyy"),
                        Expdate = purchase.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy"), Mepi_ExpiryDate = purchase.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy"),
                        Validdays = "90", Mepi_ProdValidDays = "90", Mepi_NoOfSession = "0",
                        basecost = price.ToString(), netcost = price.ToString(), Mepi_BaseCost = price.ToString(), Mepi_ActualAmount = price.ToString(),
                        Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0", Mepi_Status = "1", Mepi_CreatedBy = "7", Rowid = "1",
                        taxdetails = new System.Collections.Generic.List<TaxDetails>()
                    }
                },
                ClsFollowupData = new ClsFollowupData
                {
                    followuptype = "Balance Payment", followupstatus = "open", callcomments = "balance to collect",
                    followupdate = purchase.ToString("dd-MMM-yyyy"), nextfollowupdate = purchase.AddDays(7).ToString("dd-MMM-yyyy"), assignto = "7"
                },
                ClsPaymentData = new[]
                {
                    new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = paid.ToString(), Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" }
                }
            };
        }

        /// <summary>
        /// A membership of 900 paid 600 in cash: one bill numbered 1 with a balance of 300, the
        /// membership linked to it for 90 days, the payment with its receipt, the follow-up for the
        /// balance, and the revenue spread over the days of each month it runs.
        /// </summary>
        [Fact]
        public void SaveBill_MembershipBill_SavesBillReceiptPaymentAndRevenue()
        {
            DateTime purchase = DateTime.Today;
            int tenant = NewTenant(purchase);
            int member = tenant * 10;

            string result = PRITANIX.purchase.SaveBill(MembershipBill(tenant, member, 900m, 600m, purchase));

            // SaveBill returns JSON as a string, so the result is checked by substring. The
            // message shows the whole result if the check fails.
            Assert.True(result.Contains("\"success\":\"true\""), result);
            // The tenant is new, so this is the only bill it has.
            object bill = Scalar("SELECT Bill_BillingID FROM gym_billing WHERE Bill_TenantId = @p0", tenant);
            Assert.Contains("\"billno\":\"" + bill + "\"", result);
            Assert.Equal("1", Scalar("SELECT Bill_No FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(300m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(purchase.AddDays(89), Scalar("SELECT m.Mepi_ExpiryDate FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0 AND m.Mepi_ProductID = 11", bill));
            Assert.Equal(600m, Scalar("SELECT p.Bipy_AmountPaid FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId WHERE p.Bipy_BillNo = @p0 AND p.Bipy_ChequeStatus = 'Cleared'", bill));
            Assert.Equal(300m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", member));
            Assert.Equal("Active", Scalar("SELECT meco_Status FROM gym_memberCommon WHERE meco_Commonid = @p0", member));
            Assert.NotEqual(0L, Scalar("SELECT COUNT(*) FROM gym_followup WHERE fol_MemberId = @p0 AND fol_Type = 'Balance Payment'", member));
            // The recognised amounts over all months add up to the full price, not to the 600
            // paid.
            Assert.Equal(900m, Scalar("SELECT SUM(RecognizedValue) FROM revenue_recognition WHERE BillNo = @p0", bill));
            // One row for each calendar month from purchase to expiry. For example, from month 11
            // to month 2 of the next year: 2 − 11 + 12 × 1 + 1 = 4 rows.
            Assert.Equal((long)(purchase.AddDays(89).Month - purchase.Month + 12 * (purchase.AddDays(89).Year - purchase.Year) + 1),
                Scalar("SELECT COUNT(*) FROM revenue_recognition WHERE BillNo = @p0", bill));
        }

        /// <summary>
        /// A bill dated in a closed accounting month is refused and nothing of it is kept.
        /// </summary>
        [Fact]
        public void SaveBill_InClosedAccountingMonth_IsRefusedAndRolledBack()
        {
            DateTime purchase = DateTime.Today;
            int tenant = NewTenant(purchase);
            // Closes the month and year of the purchase date for this tenant only.
            Scalar("INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year) VALUES (@p0, @p1, @p2)", tenant, purchase.Month, purchase.Year);

            string result = PRITANIX.purchase.SaveBill(MembershipBill(tenant, tenant * 10, 900m, 600m, purchase));

            Assert.Equal("{\"success\":\"false\",\"message\":\"Accounting period closed for the selected invoice date.\"}", result);
            // No bill or group rows may be left behind, so the refusal undoes everything written
            // before it.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM gym_billing WHERE Bill_TenantId = @p0", tenant));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM gym_group WHERE grup_tenantId = @p0", tenant));
        }
    }
}
