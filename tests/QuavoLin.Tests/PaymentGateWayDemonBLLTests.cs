using System;
using System.Data;
using System.Web.UI.WebControls;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// A tenant's payment gateway settings (PaymentGateWayDemonBLL): saved, listed in the settings
    /// grid, read back for editing and updated, the password staying as saved.
    /// </summary>
    public class PaymentGateWayDemonBLLTests
    {
        [Fact]
        public void GatewaySettings_AreSavedListedAndUpdated()
        {
            // A fresh Random per run picks a tenant in 25,100,000-25,199,999.
            int tenant = 25100000 + new Random().Next(100000);
            // IGNORE keeps the shared option row from failing when it already exists; it is never
            // deleted.
            TestDb.Scalar("INSERT IGNORE INTO payment_option (ID, NAME) VALUES (3, 'Airpay')", null);
            string message = "";
            PaymentGateWayDemonEntity setting = new PaymentGateWayDemonEntity
            {
                PaymentOption = 3, CompanyId = tenant, TenantId = tenant, MerchantId = "M-" + tenant, APILoginId = "gym", APIPassword = "secret",
                CurrencyCode = "INR", Language = "EN", FullPaymentURL = "http://127.0.0.1/pay", SuccessUrl = "http://127.0.0.1/ok", Status = true
            };

            Assert.Equal(1, PaymentGateWayDemonBLL.SavePaymentIntegeration(setting, ref message));
            GridView grid = new GridView();
            PaymentGateWayDemonBLL.GetPaymentIntegeration(ref message, grid, 0, tenant, tenant, "", true);
            Assert.Equal(1, grid.Rows.Count);
            // The id is read back because saving returns only a count.
            setting.ID = Convert.ToInt32(TestDb.Scalar("SELECT ID FROM payment_integration WHERE TenantID = @t", null, "@t", tenant));
            DataRow saved = PaymentGateWayDemonBLL.FillPaymentIntegerationEdit(setting, ref message).Tables[0].Rows[0];
            Assert.Equal("M-" + tenant, saved["MerchantID"]);

            setting.APIPassword = "changed";
            setting.CurrencyCode = "USD";
            setting.Status = false;
            Assert.Equal(1, PaymentGateWayDemonBLL.UpdatePaymentIntegeration(setting, ref message));
            Assert.Equal("USD", TestDb.Scalar("SELECT CurrencyCode FROM payment_integration WHERE ID = @i", null, "@i", setting.ID));
            // The update changed the currency but left the saved password "secret", not "changed".
            Assert.Equal("secret", TestDb.Scalar("SELECT APIPassword FROM payment_integration WHERE ID = @i", null, "@i", setting.ID));
            // With Status now false, this listing returns no row.
            PaymentGateWayDemonBLL.GetPaymentIntegeration(ref message, grid, 3, tenant, tenant, "", true);
            Assert.Equal(0, grid.Rows.Count);
        }
    }
}
