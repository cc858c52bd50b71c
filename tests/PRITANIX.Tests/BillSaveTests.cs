using System;
using System.Data;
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
            NewTenant(tenant, "Gold monthly");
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

        /// <summary>
        /// A bill of 500 paid by a cheque of 300 dated tomorrow and a gift voucher of 200: the cheque is kept as
        /// post-dated (SavePDCDetails) and the voucher's use is recorded (proc_gvUsage_Insert).
        /// </summary>
        [Fact]
        public void PostDatedChequeAndGiftVoucher_AreRecordedWithTheBill()
        {
            BillingModel model = MembershipBill(tenant, 500m, 500m);
            model.ClsPaymentData = new[] {
                new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "300", Bipy_PaymentType = "cheque", Bipy_ChequeNo = "123456",
                    Bipy_ChequeDate = today.AddDays(1).ToString("dd-MMM-yyyy"), Bipy_bankName = "City bank", Bipy_ChequeStatus = "pending" },
                new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "200", Bipy_PaymentType = "gift voucher", Bipy_ChequeNo = "GV-" + tenant, Bipy_ChequeStatus = "cleared" } };

            int bill = SaveBill(tenant, model);

            Assert.Equal(300m, Scalar("SELECT Amount FROM gym_pdcdetails WHERE BillingId = @p0 AND ChequeNo = '123456' AND Status = 'pending'", bill));
            Assert.Equal(200m, Scalar("SELECT UsedAmount FROM gym_gvusage WHERE BillId = @p0 AND GVID = @p1", bill, "GV-" + tenant));
        }

        /// <summary>
        /// With the club's rule on, a product sold only with its base membership is refused while the member holds none
        /// (plain and centralized look-ups), and allowed once the base product is bought with it.
        /// </summary>
        [Fact]
        public void BaseMembershipCheck_RefusesAProductWithoutItsBase()
        {
            Scalar("INSERT INTO gym_Parameters (PRM_TenantID, PRM_Class, PRM_Value, prm_Status) VALUES (@p0, 'sold_when_basemembership_available', 'yes', 'Active')", tenant);
            Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type) VALUES (@p0 + 1, 'Pool add-on', 2)", tenant);
            Scalar("INSERT INTO gym_productbasemembership (ProductId, BaseProductId) VALUES (@p0 + 1, @p0)", tenant);
            string addon = (tenant + 1).ToString();

            Assert.Equal("Member dont have base membership for products : Pool add-on", ClsMemberBilling.CheckBaseMemberShipAvailable(tenant, tenant, addon));
            System.Web.HttpContext.Current.Session["Centralized"] = "true";
            Assert.Contains("Pool add-on", ClsMemberBilling.CheckBaseMemberShipAvailable(tenant, tenant, addon));
            Assert.Equal("", ClsMemberBilling.CheckBaseMemberShipAvailable(tenant, tenant, tenant + "," + addon));
        }

        /// <summary>
        /// A membership of the same type over the dates asked is reported as overlapping (CheckDuplicate_ForProduct);
        /// dates after it are not.
        /// </summary>
        [Fact]
        public void DuplicateProductCheck_ReportsAnOverlappingMembership()
        {
            SaveBill(tenant, 500m, 500m);
            string from = today.AddDays(10).ToString("dd-MMM-yyyy"), to = today.AddMonths(6).ToString("dd-MMM-yyyy");

            Assert.Contains("Gold monthly", ClsMemberBilling.CheckOverLappingProducts(tenant.ToString(), tenant.ToString(), "1", from, to));
            Assert.Equal("", ClsMemberBilling.CheckOverLappingProducts(tenant.ToString(), tenant.ToString(), "1", today.AddMonths(4).ToString("dd-MMM-yyyy"), to));
        }

        /// <summary>
        /// The club's campaign and package of the free membership (named by the settings Temp_CampaignName, Temp_PackageName)
        /// are found by GetFreePackage_campaignId; a bill's agreement is kept (FunUpdateBillingAgreement).
        /// </summary>
        [Fact]
        public void FreeMembershipCampaign_IsFoundByName()
        {
            Scalar("INSERT INTO gym_campaign (Camp_CampaignId, Camp_TenantId, Camp_Name) VALUES (@p0, @p0, 'Bring a friend')", tenant);
            Scalar("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid) VALUES (@p0, 'Free month', @p0)", tenant);
            string package = "", campaign = "", product = "", free = "", items = "";

            new ClsMemberBilling { Tenantid = tenant }.GetFreePackage_campaignId(ref package, ref campaign, ref product, ref free, ref items);

            Assert.Equal(tenant.ToString(), campaign);
            Assert.Equal(tenant.ToString(), package);
            using (MySql.Data.MySqlClient.MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                Common.FunUpdateBillingAgreement(tran, tenant, tenant, tenant, tenant, 2, 7);
                tran.Commit();
            }
            Assert.Equal(2, Scalar("SELECT Agreement FROM gym_billingagreement WHERE BillingId = @p0", tenant));
        }

        /// <summary>
        /// Recurring contract updates: the club's contract list (Contract_GetAll), a bill's extra charge made recurring
        /// (UpdateAdditionalPayment), an instalment of the run cancelled (RecurringBillingMembers_Cancel) and a free month
        /// given on the contract (saveadvancepaymentforcontract): its membership runs over the month, the next instalment follows it.
        /// </summary>
        [Fact]
        public void RecurringContractUpdates_ListMarkCancelAndGiveAFreeMonth()
        {
            DateTime to = today.AddMonths(1).AddDays(-1);
            Scalar("INSERT INTO gym_contractmaster (ContractID, Tenantid, ContractName, Status, Billing_Cycle) VALUES (@p0, @p0, 'Monthly', 1, 5)", tenant);
            Assert.Equal(tenant, ((DataRow)Assert.Single(new ClsMemberBilling { Tenantid = tenant, BillingcycleDays = 5 }.Contract_GetAll().Rows))["ContractID"]);
            Scalar("INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, Status, NextInstallmentDate) VALUES (@p0, @p0, @p0, 'active', @p1)", tenant, today);
            int mc = Convert.ToInt32(Scalar("SELECT MemberContractid FROM gym_membercontract WHERE MemberId = @p0", tenant));
            int bill = SaveBill(tenant, 500m, 500m);
            Scalar("UPDATE gym_memberproductinfo SET Mepi_Status = 0 WHERE Mepi_MemberId = @p0", tenant);
            Scalar("INSERT INTO gym_billingadditionalpayment (adpy_tenantid, adpy_fkBillId, adpy_Name, adpy_Amount) VALUES (@p0, @p1, 'Locker', 100)", tenant, bill);
            int charge = Convert.ToInt32(Scalar("SELECT Adpy_Id FROM gym_billingadditionalpayment WHERE adpy_fkBillId = @p0", bill));
            Scalar("INSERT INTO gym_recurringbillingmembers (TenantId, MemberContractId, MemberId, BillCreated) VALUES (@p0, @p1, @p0, 0)", tenant, mc);
            DataTable run = new DataTable();
            run.Columns.Add("rbm_Id");
            run.Rows.Add(Scalar("SELECT rbm_Id FROM gym_recurringbillingmembers WHERE MemberContractId = @p0", mc));

            using (MySql.Data.MySqlClient.MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                ClsMemberBilling billing = new ClsMemberBilling { tran = tran, Tenantid = tenant, Memberid = tenant, Userid = 7, CurrentDateTime = DateTime.Now,
                    MemberContractId = mc, AdvanceFreeFrom = today, AdvanceFreeTo = to, Ins_BillingId = bill, AddAdditionalpaymentamt = true,
                    EntAdditionalPayments = new[] { new ClsAdditionalPaymentData { adpy_Name = "Locker", IsRecurring = true, RecurringAmount = 100 } },
                    objectpaymenttype = "{\"Bipy_PaymentType\":\"cash\"}" };
                Assert.True(billing.UpdateAdditionalPayment(new[] { charge }));
                Assert.True(billing.RecurringBillingMembers_Cancel(run));
                Assert.Equal(bill, billing.saveadvancepaymentforcontract(bill, 0, 0, DateTime.Now, 7, "2", 0));
                tran.Commit();
            }

            Assert.Equal(100m, Scalar("SELECT RecurringAmount FROM gym_billingadditionalpayment WHERE Adpy_Id = @p0 AND IsRecurring = 1", charge));
            Assert.Equal("cancelled", Scalar("SELECT PaymentStatus FROM gym_recurringbillingmembers WHERE MemberContractId = @p0", mc));
            Assert.Equal(to, Scalar("SELECT Mepi_ExpiryDate FROM gym_memberproductinfo WHERE Mepi_MemberId = @p0 AND Mepi_Status = 1", tenant));
            Assert.Equal(to.AddDays(1), Scalar("SELECT NextInstallmentDate FROM gym_membercontract WHERE MemberContractid = @p0", mc));
        }

        /// <summary>
        /// At a club that tells session owners of their members' purchases (SendSmsToSessionOwner), a membership bill sends
        /// its owner an SMS through the club's gateway (getSessionOwnerDetails over GetMemberDetails_WithHostUserid).
        /// </summary>
        [Fact]
        public void MembershipBill_TellsTheSessionOwnerBySms()
        {
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.RelativeSearchPath))
                AppDomain.CurrentDomain.AppendPrivatePath(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, prm_Status, PRM_TenantID) VALUES ('SendSmsToSessionOwner', 'yes', 'Active', @p0)", tenant);
            Scalar("INSERT INTO Users (UserId, UserName, CompanyId, user_FirstName, user_lastName, user_MobileNo) VALUES (@p0, 'ravi', 1, 'Ravi', 'K', '9123456780')", tenant);
            Scalar("UPDATE gym_memberCommon SET meco_HostuserID = @p0 WHERE meco_Commonid = @p0", tenant);
            Scalar("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@p0, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:23200', 'GYM', '/send.aspx?')", tenant);
            using (SmsGateway.Gateway gateway = new SmsGateway.Gateway(23200))
            {
                gateway.Start();

                SaveBill(tenant, 500m, 500m);

                SmsGateway.GatewayRequest sms = Assert.Single(gateway.Requests);
                Assert.Equal("9123456780", sms.Query["mobilenumber"]);
                Assert.StartsWith("Asha Rao has purchased ", sms.Query["message"]);
            }
        }

        /// <summary>
        /// A new 30-day membership of type 1 from today (OverLappingChecker.SetActivationExpiryDate_Membership): the member's own
        /// later one of that type (days 10-39) is moved to start the day after it; with an appointment on day 12 it is refused.
        /// </summary>
        [Fact]
        public void OverlapCheck_MovesTheMembersLaterMembershipAfterTheNewOne()
        {
            Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType) " +
                "VALUES (@p0, @p0, @p0, 0, @p1, @p2, 1)", tenant, today.AddDays(10), today.AddDays(39));
            int later = Convert.ToInt32(Scalar("SELECT MAX(Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_MemberId = @p0", tenant));
            DataTable added = new DataTable();
            foreach (string c in new[] { "guid", "id", "memberproductinfoid", "mepi_productid", "mepi_prodtype", "validdays", "Mepi_ActivationDate", "mepi_expirydate" })
                added.Columns.Add(c);
            added.Rows.Add("g1", 1, 0, tenant, 1, 30, today.ToString("yyyy-MM-dd"), today.AddDays(29).ToString("yyyy-MM-dd"));
            string msg = "";

            DataSet ds = new OverLappingChecker().SetActivationExpiryDate_Membership(added, tenant, "", ref msg);

            Assert.Equal("", msg);
            DataRow moved = (DataRow)Assert.Single(ds.Tables[1].Rows);
            Assert.Equal(later, Convert.ToInt32(moved["mepi_memberproductinfoid"]));
            Assert.Equal(today.AddDays(30), moved["mepi_activationdate"]);
            Scalar("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, TenantId, MemberId, MemberProductInfoId, StartDate, StatusId) VALUES (@p0, @p0, @p0, @p1, @p2, 1)", tenant, later, today.AddDays(12));
            new OverLappingChecker().SetActivationExpiryDate_Membership(added, tenant, "", ref msg);
            Assert.StartsWith("One of the overlapping product has appointment", msg);
        }
    }
}
