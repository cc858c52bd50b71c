using System;
using System.Security.Cryptography;
using System.Text;
using AldeRix.CylaRio;
using Newtonsoft.Json;
using PRITANIX.PaymentGateWayBll;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// PG_ContractBilling on MariaDB with the Razorpay stand-in: the contract's gateway (bank file
    /// settings), the subscription and its paylink stored on the workflow request, and the contract
    /// bill refused while the subscription is unpaid.
    /// </summary>
    public class ContractGatewayTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh tenant.
        /// </summary>
        readonly int tenant = Web.NewTenant();

        /// <summary>
        /// Same signature form as a paid subscription: HMAC-SHA256 over "payment|subscription", as
        /// lowercase hex.
        /// </summary>
        static string Sign(string payment, string subscription)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes("rzp_secret")))
                return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payment + "|" + subscription))).Replace("-", "").ToLower();
        }

        TblWorkflowRequests ContractRequest()
        {
            Web.Scalar("INSERT INTO onlinebankfilesettings (obfs_tenantid, obfs_companyid, obfs_merchantid, obfs_merchantname, obfs_currencycode, " +
                "obfs_merchantaccountnumber, obfs_merchantifccode, PG_Name) VALUES (@p0, 1, 'm1', 'Club', 'INR', 'rzp_key', 'rzp_secret', 'razorpay')", tenant);
            Web.Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@p0, @p0, 'Asha', 'Rao')", tenant);
            // Only the fields the gateway step reads are set. BillingAmt "499" becomes 49900 paise
            // on the subscription.
            string json = JsonConvert.SerializeObject(new BillingModel
            {
                ClsBillingData = new ClsBillingData { Tenantid = tenant, Memberid = tenant, Userid = 7, BillingAmt = "499", BillType = "membership" },
                ClsContractData = new ClsContractManagementENT { ContractStartDate = new DateTime(2026, 1, 10), ContractEndDate = new DateTime(2027, 1, 9) },
                ClsPaymentData = new[] { new ClsPaymentData { Bipy_tenantId = tenant.ToString() } }
            });
            object request = Web.Scalar("INSERT INTO TblWorkflowRequests (CenterID, MemberID, JSON, RequestType, RequestStatus, CreatedDate, CreatedBy, ExpiryDate) " +
                "VALUES (@p0, @p0, @p1, 'contract', 'pending', NOW(), 7, NOW()); SELECT LAST_INSERT_ID()", tenant, json);
            return WorkflowBLL.Get_RequestBy_RequestId(Convert.ToInt32(request));
        }

        [Fact]
        public void PG_CreatePaymentInterface_StoresSubscription_UnpaidContractBillIsRefused()
        {
            TblWorkflowRequests request = ContractRequest();
            PG_ContractBilling billing = new PG_ContractBilling(1, request);

            string paylink = billing.PG_CreatePaymentInterface();

            string subscription = (string)Web.Scalar("SELECT Razorpay_suscriptionid FROM TblWorkflowRequests WHERE RequestID = @p0", request.RequestID);
            // The paylink ends with the subscription id that was stored on the request.
            Assert.Equal("http://127.0.0.1/rzp/" + subscription, paylink);
            var sub = new Razorpay.Api.RazorpayClient("rzp_key", "rzp_secret").Subscription.Fetch(subscription);
            Assert.Equal(49900L, (long)sub.Attributes["amount"]);
            // The first charge starts one calendar month after ContractStartDate. The expected
            // value treats that local date as local midnight in Unix seconds.
            Assert.Equal(new DateTimeOffset(new DateTime(2026, 2, 10)).ToUnixTimeSeconds(), (long)sub.Attributes["start_at"]);

            // This payment id takes the subscription id after its four-character prefix and puts
            // "pay_" in front. The subscription was never authenticated, so the bill must be
            // refused even with a valid signature.
            string payment = "pay_" + subscription.Substring(4);
            Assert.ThrowsAny<Exception>(() => billing.createContractBill(payment, subscription, Sign(payment, subscription)));
            // The refusal leaves no card token behind, and the request stays pending.
            Assert.Equal(0L, Web.Scalar("SELECT COUNT(*) FROM membertoken WHERE Tenantid = @p0", tenant));
            Assert.Equal("pending", Web.Scalar("SELECT RequestStatus FROM TblWorkflowRequests WHERE RequestID = @p0", request.RequestID));
        }
    }
}
