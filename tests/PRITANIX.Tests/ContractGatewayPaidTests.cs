using System;
using System.Security.Cryptography;
using System.Text;
using AldeRix.CylaRio;
using Newtonsoft.Json;
using PRITANIX.PaymentGateWayBll;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// PG_ContractBilling.createContractBill once the member has paid the subscription on the Razorpay
    /// stand-in (the test's own Authenticate call): the card token, the contract with its first bill
    /// paid by card, and the workflow request closed.
    /// </summary>
    public class ContractGatewayPaidTests
    {
        [Fact]
        public void CreateContractBill_AfterPayment_SavesTokenContractBillAndClosesRequest()
        {
            Session();
            // The tenant id is random within 19500000 to 19999999, so repeated runs are unlikely
            // to meet rows left by an earlier run. This test deletes nothing it inserts.
            int tenant = 19500000 + new Random().Next(500000);
            DateTime today = DateTime.Today;
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR')", tenant);
            // Seeds one numbering row each for bills, receipts and receipt groups in the current
            // year's financial year, starting at number 1.
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Scalar("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@p0, @p1, @p2, 0, 1)",
                    tenant, kind, new DateTime(today.Year, 1, 1));
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo) VALUES (@p0, @p0, 'Asha', 'Rao', '9876543210')", tenant);
            Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type) VALUES (@p0, 'Gold 1 month', 1)", tenant);
            // The merchant account number and IFSC columns hold the key and secret. The client and
            // the signature below must use the same pair.
            Scalar("INSERT INTO onlinebankfilesettings (obfs_tenantid, obfs_companyid, obfs_merchantid, obfs_merchantname, obfs_currencycode, " +
                "obfs_merchantaccountnumber, obfs_merchantifccode, PG_Name) VALUES (@p0, 1, 'm1', 'Club', 'INR', 'rzp_key', 'rzp_secret', 'razorpay')", tenant);
            BillingModel model = MembershipBill(tenant, 500m, 500m);
            model.ClsBillingData.BillingCycleDate = today;
            model.ClsAdditionalPaymentData = new ClsAdditionalPaymentData[0];
            model.ClsMembershipData[0].Mepi_IsRecurring = true;
            model.ClsMembershipData[0].Mepi_RecurringPrice = "500";
            model.ClsMembershipData[0].Prod_ProductMonth = 1;
            model.ClsContractData = new ClsContractManagementENT { Contractid = 4, TotalOccurance = 12, ContractPrice = "6000", ProductType = "1",
                ContractStartDate = today, ContractEndDate = today.AddMonths(12).AddDays(-1), NextInstallmentDate = today.AddMonths(1) };
            object requestId = Scalar("INSERT INTO TblWorkflowRequests (CenterID, MemberID, JSON, RequestType, RequestStatus, CreatedDate, CreatedBy, ExpiryDate) " +
                "VALUES (@p0, @p0, @p1, 'contract', 'pending', NOW(), 7, NOW()); SELECT LAST_INSERT_ID()", tenant, JsonConvert.SerializeObject(model));
            PG_ContractBilling billing = new PG_ContractBilling(1, WorkflowBLL.Get_RequestBy_RequestId(Convert.ToInt32(requestId)));
            billing.PG_CreatePaymentInterface();
            string subscription = (string)Scalar("SELECT Razorpay_suscriptionid FROM TblWorkflowRequests WHERE RequestID = @p0", requestId);
            // The amount is in paise: 50000 is the bill of 500 times 100. Network "Visa" and last
            // four "4242" reappear as BankName and the masked card number in the token asserted
            // below.
            string payment = (string)new Razorpay.Api.RazorpayClient("rzp_key", "rzp_secret").Subscription
                .Authenticate(subscription, 50000, "HDFC", "Visa", "4242", "credit", "Asha Rao").Attributes["id"];
            string hash;
            // The signature is HMAC-SHA256 with the secret over "payment|subscription", written as
            // lowercase hex without dashes.
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes("rzp_secret")))
                hash = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payment + "|" + subscription))).Replace("-", "").ToLower();

            string result = (string)billing.createContractBill(payment, subscription, hash);

            Assert.Contains("\"success\":\"true\"", result);
            // The saved card token is keyed by the subscription id, not by the payment id.
            object token = Scalar("SELECT MemberTokenId FROM membertoken WHERE Tenantid = @p0 AND TokenId = @p1 AND CardNo = '4XXX-XXXX-XXXX-4242' AND BankName = 'Visa'", tenant, subscription);
            Assert.NotNull(token);
            object contract = Scalar("SELECT MemberContractid FROM gym_membercontract WHERE MemberId = @p0 AND Contractid = 4 AND Member_TokenId = @p1", tenant, token);
            Assert.NotNull(contract);
            // MIN picks the contract's first bill, the one paid by card here.
            object bill = Scalar("SELECT MIN(Bill_BillingID) FROM gym_billing WHERE Bill_ContractID = @p0", contract);
            Assert.Equal(500m, Scalar("SELECT SUM(Bipy_AmountPaid) FROM gym_billingpayment WHERE Bipy_BillNo = @p0 AND Bipy_PaymentType = 'credit card'", bill));
            // "approved" is how the closed workflow request shows.
            Assert.Equal("approved", Scalar("SELECT RequestStatus FROM TblWorkflowRequests WHERE RequestID = @p0", requestId));
        }
    }
}
