using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>Bill and receipt numbers in the club's format, and the printed receipt.</summary>
    public class NumberingTests
    {
        public NumberingTests() { Session(); }

        /// <summary>
        /// Regular format: bills count 1, 2 in the financial year. Extended format (prefix INV, year, month):
        /// the next bill is INV/yyyy/MMM/3 and its receipt REC/yyyy/MMM/n.
        /// </summary>
        [Fact]
        public void BillNumbers_FollowTheRegularAndExtendedFormats()
        {
            int tenant = NewTenant();
            int first = SaveBill(tenant, 900m, 600m);
            int second = SaveBill(tenant, 500m, 500m);
            Assert.Equal("1", Scalar("SELECT Bill_No FROM gym_billing WHERE Bill_BillingID = @p0", first));
            Assert.Equal("2", Scalar("SELECT Bill_No FROM gym_billing WHERE Bill_BillingID = @p0", second));

            Scalar("UPDATE gym_billsandpaymentsformat SET format = 1, typePrefix = IF(bpf_HeaderInfo = 'bill', 'INV', 'REC') WHERE bpf_TenantId = @p0", tenant);
            int third = SaveBill(tenant, 300m, 300m);
            string month = DateTime.Today.ToString("yyyy") + "/" + DateTime.Today.ToString("MMM") + "/";
            Assert.Equal("INV/" + month + "3", Scalar("SELECT Bill_No FROM gym_billing WHERE Bill_BillingID = @p0", third));
            Assert.Equal("REC/" + month + "3", Scalar("SELECT Bire_ReceiptNo FROM gym_billingreceipt WHERE Bire_BillNo = @p0", third));
        }

        /// <summary>The printed receipt is the receipt page's HTML as the web front end serves it.</summary>
        [Fact]
        public void PrintReceiptContent_ReturnsTheReceiptPage()
        {
            using (HttpListener page = new HttpListener())
            {
                page.Prefixes.Add("http://127.0.0.1:19170/");
                page.Start();
                Task serve = Task.Run(() =>
                {
                    HttpListenerContext c = page.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("<html><body>Receipt " + c.Request.QueryString["receiptid"] + "</body></html>");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                });
                Assert.Equal("<html><body>Receipt 42</body></html>", ClsHelper.PrintReceiptContent("http://127.0.0.1:19170/printreceipt.aspx?receiptid=42"));
                serve.Wait();
            }
        }
    }
}
