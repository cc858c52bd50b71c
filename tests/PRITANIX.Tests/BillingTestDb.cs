using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.SessionState;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;

namespace PRITANIX.Tests
{
    /// <summary>
    /// What the billing test classes share: the web session 004 reads (user 7, not centralized), a
    /// club of their own (tenant ids 17100000-17999999) with bill/receipt numbering, one member and one
    /// product, and a membership bill saved through purchase.SaveBill.
    /// </summary>
    static class BillingTestDb
    {
        /// <summary>
        /// Shared by every class; the lock in NewTenant keeps it from being used by two threads at
        /// once.
        /// </summary>
        static readonly Random rnd = new Random();

        /// <summary>
        /// Sets the application path and virtual path that HttpRuntime reports, then a current
        /// context with an in-process session, without hosting.
        /// </summary>
        public static void Session()
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/billing.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // User 7 is also the Userid and creator on the bills below.
            HttpContext.Current.Session["UserID"] = 7;
            HttpContext.Current.Session["Centralized"] = "false";
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionInfo"]))
            {
                con.Open();
                MySqlCommand cmd = new MySqlCommand(sql, con);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>A club (the tenant given, or one picked) with the member (id = tenant) and the product (id = tenant), "Gold 3 months" unless named.</summary>
        public static int NewTenant(int tenant = 0, string product = "Gold 3 months")
        {
            // 0 means pick one; Next's upper bound is exclusive, so the id is 17100000-17999998.
            if (tenant == 0) lock (rnd) tenant = rnd.Next(17100000, 17999999);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR')", tenant);
            // One numbering row for each of bill, receipt and receipt group, for the year from 1
            // January, starting at 1, so SaveBill can number what it writes.
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Scalar("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@p0, @p1, @p2, 0, 1)",
                    tenant, kind, new DateTime(DateTime.Today.Year, 1, 1));
            // The member's id is the tenant's id, so one number addresses both.
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo) VALUES (@p0, @p0, 'Asha', 'Rao', '9876543210')", tenant);
            Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type) VALUES (@p0, @p1, 1)", tenant, product);
            return tenant;
        }

        /// <summary>Saves a membership bill of the tenant's member through purchase.SaveBill; returns the bill id.</summary>
        public static int SaveBill(int tenant, decimal price, decimal paid, string paymentType = "cash")
        {
            return SaveBill(tenant, MembershipBill(tenant, price, paid, paymentType));
        }

        public static int SaveBill(int tenant, BillingModel bill)
        {
            string result = PRITANIX.purchase.SaveBill(bill);
            // SaveBill answers with JSON; any answer without success "true" is thrown as it
            // stands, so the test shows why.
            if (!result.Contains("\"success\":\"true\"")) throw new Exception(result);
            // The tenant's highest bill id is the one just saved, as long as only one test writes
            // bills for this tenant.
            return Convert.ToInt32(Scalar("SELECT MAX(Bill_BillingID) FROM gym_billing WHERE Bill_TenantId = @p0", tenant));
        }

        /// <summary>A membership bill of the tenant's product for 3 months from today.</summary>
        public static BillingModel MembershipBill(int tenant, decimal price, decimal paid, string paymentType = "cash")
        {
            DateTime day = DateTime.Today;
            // Three months less a day: from 15-Mar-2026 the expiry is 14-Jun-2026.
            string act = day.ToString("dd-MMM-yyyy"), exp = day.AddMonths(3).AddDays(-1).ToString("dd-MMM-yyyy");
            BillingModel bill = new BillingModel
            {
                Companyid = 1,
                ClsBillingData = new ClsBillingData
                {
                    CurrentDateTime = day, Purchasedate = day, Enquirydate = day,
                    Tenantid = tenant, BillAtId = tenant, BillForId = tenant, Memberid = tenant, Userid = 7,
                    BillType = "membership", BillingAmt = price.ToString(), membershiptotal = price.ToString(),
                    Additionalpaymentamt = "0", ReceiptAmtPaid = paid.ToString(), Balance = price - paid,
                    productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "tester", posdecimal = 2
                },
                ClsMembershipData = new[]
                {
                    new ClsMembershipData
                    {
                        Productid = tenant.ToString(), Mepi_ProductID = tenant.ToString(), ProductName = "Gold 3 months", Producttype = "1", Mepi_ProdType = "1",
                        Mepi_tenantId = tenant.ToString(), mepi_MemberId = tenant.ToString(), Mepi_packageId = "0", Mepi_CampaignID = "0", campaignid = "0",
                        Actdate = act, Mepi_ActivationDate = act, Expdate = exp, Mepi_ExpiryDate = exp,
                        Validdays = "90", Mepi_ProdValidDays = "90", Mepi_NoOfSession = "0",
                        basecost = price.ToString(), netcost = price.ToString(), Mepi_BaseCost = price.ToString(), Mepi_ActualAmount = price.ToString(),
                        Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0", Mepi_Status = "1", Mepi_CreatedBy = "7", Rowid = "1",
                        taxdetails = new List<TaxDetails>()
                    }
                },
                ClsFollowupData = new ClsFollowupData
                {
                    followuptype = "Balance Payment", followupstatus = "open", callcomments = "balance to collect",
                    followupdate = act, nextfollowupdate = day.AddDays(7).ToString("dd-MMM-yyyy"), assignto = "7"
                },
                ClsPaymentData = new[] { new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = paid.ToString(), Bipy_PaymentType = paymentType, Bipy_ChequeStatus = "cleared" } }
            };
            return bill;
        }
    }
}
