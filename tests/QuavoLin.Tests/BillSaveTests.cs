using System;
using System.Collections.Generic;
using System.Web;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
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

        /// <summary>
        /// An offer of two bills (the purchase page's call in its transaction): the first makes the offer's group and answers
        /// its id (proc_FamilyOrCorpMembership_Insert), the second bill is linked to it (proc_UpdateGroupMembership_Details).
        /// </summary>
        [Fact]
        public void OfferBills_AreKeptInOneGroup()
        {
            BillingresPonse first = null;
            for (int i = 0; i < 2; i++)
            {
                BillingModel model = Bill(today);
                model.offerbilltype = 1; model.offerbillcount = 2; model.offercurrentbillcount = i;
                model.ClsBillingData.offerid = "9"; model.ClsBillingData.offername = "Family of two";
                model.ClsBillingData.groupMembershipID = i == 0 ? 0 : Convert.ToInt32(first.GroupMembershipID);
                model.ClsMembershipData[0].Mepi_ProductID = model.ClsMembershipData[0].Productid = (i == 0 ? tenant : tenant * 10).ToString();
                using (MySql.Data.MySqlClient.MySqlTransaction tran = DataProvider.GetTransaction())
                {
                    string result = AldeRix.QuavoLin.purchase.SaveBill(model, tran);
                    if (i == 0) first = Newtonsoft.Json.JsonConvert.DeserializeObject<BillingresPonse>(result);
                    tran.Commit();
                }
            }

            Assert.Equal("Family of two", Sql("SELECT GroupName FROM gym_groupmembership WHERE GroupMembershipID = @p0", first.GroupMembershipID));
            Assert.Equal(2L, Sql("SELECT COUNT(*) FROM gym_groupmembershipdetails WHERE GroupMembershipID = @p0 AND MemberID = @t", first.GroupMembershipID));
            Assert.Equal(first.billno, Convert.ToString(Sql("SELECT BillNo FROM gym_groupmembershipdetails WHERE GroupMembershipID = @p0 AND IsMaster = 1", first.GroupMembershipID)));
        }

        /// <summary>
        /// An offer of two bills, counted from 0 as above: its accounting export is staged once, with the last bill
        /// (proc_oracle_insert_into_invoice_receipt_corporate).
        /// </summary>
        [Fact]
        public void OfferBills_StageTheAccountingExportWithTheLastBill()
        {
            BillingresPonse[] res = new BillingresPonse[2];
            for (int i = 0; i < 2; i++)
            {
                BillingModel model = Bill(today);
                model.offerbilltype = 1; model.offerbillcount = 2; model.offercurrentbillcount = i;
                model.ClsBillingData.offerid = "9"; model.ClsBillingData.offername = "Family of two";
                model.ClsBillingData.groupMembershipID = i == 0 ? 0 : Convert.ToInt32(res[0].GroupMembershipID);
                model.ClsMembershipData[0].Mepi_ProductID = model.ClsMembershipData[0].Productid = (i == 0 ? tenant : tenant * 10).ToString();
                using (MySql.Data.MySqlClient.MySqlTransaction tran = DataProvider.GetTransaction())
                {
                    res[i] = Newtonsoft.Json.JsonConvert.DeserializeObject<BillingresPonse>(AldeRix.QuavoLin.purchase.SaveBill(model, tran));
                    tran.Commit();
                }
            }

            Assert.Equal(res[1].billno, Convert.ToString(Sql("SELECT GROUP_CONCAT(oir_BillId) FROM oracle_invoice_receipt WHERE oir_Type = 'invoice' AND oir_TenantId = @t")));
        }

        /// <summary>
        /// A bill with a key fob at a club that issues them (savekeyfobs: the member's card issued), a loyalty card linked and two
        /// loyalty transactions redeemed against its receipt (LoyaltyProgram), then its membership cancelled (UpdateMemberProductStatus).
        /// </summary>
        [Fact]
        public void KeyFobLoyaltyAndStatus_OfABill()
        {
            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, prm_Status, PRM_TenantID) VALUES ('keyfobstock', 'Yes', 'Active', @t)");
            BillingModel model = Bill(today);
            model.ClsBillingData.ac_CardNo = "4712";
            Newtonsoft.Json.Linq.JObject bill = Newtonsoft.Json.Linq.JObject.Parse(AldeRix.QuavoLin.purchase.SaveBill(model));
            Assert.Equal((short)1, Sql("SELECT meco_accesscardissued FROM gym_memberCommon WHERE meco_Commonid = @t"));
            Sql("INSERT INTO gym_loyaltytransaction (MemberID, Points) VALUES (@t, 10), (@t, 20)");
            string ids = Convert.ToString(Sql("SELECT GROUP_CONCAT(LoyaltyTransactionID) FROM gym_loyaltytransaction WHERE MemberID = @t"));

            using (MySql.Data.MySqlClient.MySqlTransaction tran = DataProvider.GetTransaction())
            {
                Assert.Equal(1, AldeRix.QuavoLin.LoyaltyProgram.FunLinkLoyaltyCard(tran, new LoyaltyProgramInfo { LoyaltyProgramCode = 3, LoyaltyProgramCardNo = "LC-1", TenantID = tenant,
                    MemberID = tenant, MobileNo = "9876543210", Status = 1, CreatedBy = 7, CreatedDate = DateTime.Now }));
                Assert.Equal(2, AldeRix.QuavoLin.LoyaltyProgram.FunUpdateRedemtionDetails(tran, ids, (string)bill["receiptid"]));
                tran.Commit();
            }
            Assert.Equal(1, ClsMemberBilling.UpdateMemberProductStatus((int)bill["billno"], tenant, "cancelled at the desk", 7, DateTime.Now, "Billing", "Cancelled", 2, today.ToString("dd-MMM-yyyy")));

            Assert.Equal("LC-1", Sql("SELECT LoyaltyProgramCardNo FROM gym_loyaltycard WHERE MemberID = @t"));
            Assert.Equal(2L, Sql("SELECT COUNT(*) FROM gym_loyaltytransaction WHERE MemberID = @t AND IsRedeemed = 1 AND ReceiptID = @p0", (string)bill["receiptid"]));
            Assert.Equal(2, Sql("SELECT m.Mepi_Status FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = @p0", (string)bill["billno"]));
        }

        /// <summary>
        /// At a club that tells session owners of their members' purchases (SendSmsToSessionOwner), the bill saved by the
        /// one-argument SaveBill sends the member's owner an SMS through the club's gateway (getSessionOwnerDetails).
        /// </summary>
        [Fact]
        public void MembershipBill_TellsTheSessionOwnerBySms()
        {
            TestDb.PlugInsInBin();
            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, prm_Status, PRM_TenantID) VALUES ('SendSmsToSessionOwner', 'yes', 'Active', @t)");
            Sql("INSERT INTO Users (UserId, UserName, CompanyId, user_FirstName, user_lastName, user_MobileNo) VALUES (@t, 'ravi', 1, 'Ravi', 'K', '9123456780')");
            Sql("UPDATE gym_memberCommon SET meco_HostuserID = @t WHERE meco_Commonid = @t");
            Sql("INSERT INTO sms_providersettings (tenantid, ClassName, username, password, providerIPAddress, senderid, AdditionalURL) VALUES (@t, 'SmsCountry', 'gymuser', 'secret', '127.0.0.1:23850', 'GYM', '/send.aspx?')");
            using (SmsGateway.Gateway gateway = new SmsGateway.Gateway(23850))
            {
                gateway.Start();

                Assert.Contains("\"success\":\"true\"", AldeRix.QuavoLin.purchase.SaveBill(Bill(today)));

                SmsGateway.GatewayRequest sms = Assert.Single(gateway.Requests);
                Assert.Equal("9123456780", sms.Query["mobilenumber"]);
                Assert.StartsWith("Asha Rao has purchased Membership", sms.Query["message"]);
            }
        }

        /// <summary>
        /// A package of Silver upgraded to the Gold package (UpgradeMembership.Upgrade, package to package) while the member also
        /// holds a Silver membership of his own to day 5: Gold starts on day 6 (proc_Get_Activation_Expiry_Dates_OverlappingProduct).
        /// </summary>
        [Fact]
        public void PackageUpgrade_StartsAfterTheMembersOverlappingMembership()
        {
            Sql("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid, pack_Total) VALUES (@t, 'Silver pack', @t, 500), (@t * 10, 'Gold pack', @t, 800)");
            Sql("INSERT INTO gym_packageproduct (pack_packageid, prod_Id, Price) VALUES (@t, @t, 500), (@t * 10, @t * 10, 800)");
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_packageId, Mepi_BaseCost, Mepi_ActualAmount, Mepi_Status, " +
                "Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_ProdValidDays, Mepi_CreatedDate) VALUES " +
                "(@t, @t, @t, 0, 500, 500, 1, @p0, @p1, @t, 30, @p0), (@t, @t, @t, @t, 500, 500, 1, @p2, @p3, @t, 30, @p2)",
                today.AddDays(-20), today.AddDays(5), today.AddDays(-10), today.AddDays(19));
            int mepi = Convert.ToInt32(Sql("SELECT MAX(Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_MemberId = @t"));
            Sql("UPDATE gym_memberCommon SET meco_EnrollmentDate = @p0 WHERE meco_Commonid = @t", today.AddDays(-20));

            BillingresPonse res = new UpgradeMembership { MemberID = tenant, TenantID = tenant, Bill_ForTenantID = tenant, Bill_AtTenantID = tenant, Companyid = 1, Userid = 7,
                PackageId_To = tenant * 10, Mepi_packageid = tenant, UpgradeType = Upgrade_Type.STANDARD, UpgradeDate = today, MemberproductIndoId_From = new List<int> { mepi },
                Payment = new UC_Payment { amount = 300, paymenttype = "cash" } }.Upgrade();

            Assert.Equal(today.AddDays(6), Sql("SELECT Mepi_ActivationDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", res.Insmembershipids[0]));
        }

        /// <summary>
        /// A contract whose instalment due today was already billed in advance for a month (getnextinstallmentdateforcontract_old
        /// over proc_getAdvanceandfreeperiodforcontract): the next instalment falls a month on.
        /// </summary>
        [Fact]
        public void AdvancePeriod_PutsTheNextInstalmentAMonthOn()
        {
            Sql("INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, Status, NextInstallmentDate) VALUES (@t, @t, @t, 'active', @p0)", today);
            int mc = Convert.ToInt32(Sql("SELECT MemberContractid FROM gym_membercontract WHERE MemberId = @t"));
            Assert.Contains("\"success\":\"true\"", AldeRix.QuavoLin.purchase.SaveBill(Bill(today)));
            Sql("UPDATE gym_billing SET Bill_ContractID = @p0 WHERE Bill_MemberCommonID = @t", mc);

            DateTime next = new ClsMemberBilling { MemberContractId = mc, Memberid = tenant, Tenantid = tenant }.getnextinstallmentdateforcontract_old(today, today.AddMonths(1).AddDays(-1));

            Assert.Equal(today.AddDays(1).AddMonths(1).AddDays(-1), next);
        }
    }
}
