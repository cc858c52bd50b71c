using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using AldeRix.CylaRio;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's access control (AccessControlBLL) on MariaDB, as the back office's pages call it.
    /// </summary>
    public class AccessControlBLLTests
    {
        /// <summary>The web front end's request and session (user 7), which the billing code reads.</summary>
        public AccessControlBLLTests()
        {
            // The billing code reads the request and session, so they are set before each test.
            BillingTestDb.Session();
        }

        /// <summary>
        /// A member enrolled in groups 3 and 9 of the company (and 5, not chosen) has 3 and 9 cleared in
        /// one transaction with the history row (and a staff user's templates); the club's address is where the notice goes.
        /// </summary>
        [Fact]
        public void ClearTemplates_ClearsChosenGroupsWritesHistoryAndFindsClubAddress()
        {
            // The member is tenant+1 and the staff user tenant+2. Each group's enrollment sits
            // under tenant+group, which the tenant table ties to the company id tenant.
            int tenant = NewTenant(), member = tenant + 1;
            foreach (int group in new[] { 3, 9, 5 })
            {
                // The machine key is made unique per tenant and group.
                Scalar("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, MachineKey, AuthGroupId, AuthGroupName) VALUES (@p0, @p1, @p2, @p3)", tenant, "k" + tenant + group, group, "Group " + group);
                Scalar("INSERT INTO Ac_MemberEnrollment (Tenantid, MemberId, AuthGroupid, Template, Template3) VALUES (@p0, @p1, @p2, 'finger', 'palm')", tenant + group, member, group);
                Scalar("INSERT INTO tenant (tent_tenantId, tent_CompanyId) VALUES (@p0, @p1)", tenant + group, tenant);
            }

            Scalar("INSERT INTO Ac_Users (UserId, TenantId, Template, Template3) VALUES (@p0, @p1, 'finger', 'palm')", tenant + 2, tenant);
            // All three calls share one transaction, and InTransaction returns the lambda's value:
            // here the history row id.
            int history = InTransaction(trans =>
            {
                Assert.Equal(1, AccessControlBLL.clearTemplate_Users(trans, tenant.ToString(), (tenant + 2).ToString()));
                // Only groups 3 and 9 are named, so 2 rows are cleared and group 5 keeps its
                // templates.
                Assert.Equal(2, AccessControlBLL.ac_MemberEnrollment_Cleartemplate(trans, tenant.ToString(), member.ToString(), "7", "2026-12-13 10:00:00", "3,9", tenant.ToString()));
                return AccessControlBLL.ClearTemplateHistory_Insert(trans, member.ToString(), "7", tenant.ToString(), "2026-12-13 10:00:00", "lost finger", "Desk");
            });

            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM Ac_MemberEnrollment WHERE MemberId = @p0 AND Template IS NOT NULL", member));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM Ac_Users WHERE UserId = @p0 AND (Template IS NOT NULL OR Template3 IS NOT NULL)", tenant + 2));
            Assert.Equal(5, Convert.ToInt32(Scalar("SELECT AuthGroupid FROM Ac_MemberEnrollment WHERE MemberId = @p0 AND Template IS NOT NULL", member)));
            Assert.Equal("lost finger", Scalar("SELECT Comment FROM ClearTemplateHistory WHERE ClearTemplateHistoryId = @p0 AND MemberId = @p1", history, member));
            // The expected address is built from the tenant id.
            Assert.Equal("club" + tenant + "@example.com", AccessControlBLL.GetRecipientEmailIdForClearTemplateIntimation(tenant.ToString()).Rows[0]["EmailId"]);

            // Group 5's enrollment is under tenant+5, and its palm template is still set, so
            // Template3 reads 1.
            DataTable types = InTransaction(trans => AccessControlBLL.GetMemberTemplatesTypes(trans, (tenant + 5).ToString(), member.ToString()));
            Assert.Equal(1, Convert.ToInt32(types.Rows[0]["Template3"]));
            DataTable groups = AccessControlBLL.GetAuthgroupdetails(tenant.ToString(), member.ToString(), tenant.ToString());
            // Every enrolled group comes back, the unchosen 5 included, in ascending id order.
            Assert.Equal(new[] { 3, 5, 9 }, groups.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["AuthGroupId"])));
        }

        /// <summary>
        /// A member gives back key fob 4711: the return is written as stock back in, the fob is no
        /// longer held by the member, and it is available to be issued again.
        /// </summary>
        [Fact]
        public void KeyFobReturn_WritesReturnAndFreesTheFob()
        {
            // The stock id equals the tenant, so the fob's stock row can be checked at the end.
            int tenant = NewTenant(), member = tenant + 1, stock = tenant;
            Scalar("INSERT INTO Stock_Record_Details (CenterId, RecordType, StockId, StockName, comments) VALUES (@p0, 'Inward', @p1, 'Key fobs', '4711')", tenant, stock);
            Scalar("INSERT INTO Stock_Record_Details (MemberId, CenterId, RecordType, StockId, StockName, StockStatus, GivenStock, comments) VALUES (@p2, @p0, 'Outward', @p1, 'Key fobs', 1, 1, '4711')", tenant, stock, member);
            // The outward row with GivenStock 1 means the member holds 4711, so it is not offered
            // for issue.
            Assert.Empty(InTransaction(trans => AccessControlBLL.GetfobDetails(trans, tenant.ToString(), "4711")).Rows);

            InTransaction(trans =>
            {
                DataRow held = AccessControlBLL.checkoutward_keyfob(trans, tenant.ToString(), member.ToString()).Rows[0];
                // The return row is built from the stock id the member holds.
                DataTable back = AccessControlBLL.GetmemberDetails(member.ToString(), tenant.ToString(), held["stockid"].ToString(), "7", "2026-12-13 10:00:00", "Desk");
                Assert.Equal(1, AccessControlBLL.stockreturn_Insert(trans, back));
                Assert.Equal(1, AccessControlBLL.Update_Stock_Record_Details(trans, tenant.ToString(), member.ToString(), held["keyfobno"].ToString()));
                return 0;
            });

            // ReturnStock is read as a decimal, hence 1m.
            Assert.Equal(1m, Scalar("SELECT ReturnStock FROM Stock_Record_Details WHERE CenterId = @p0 AND RecordType = 'Return' AND StockName = 'Key fobs'", tenant));
            Assert.Empty(InTransaction(trans => AccessControlBLL.checkoutward_keyfob(trans, tenant.ToString(), member.ToString())).Rows);
            // After the return, 4711 is offered again under its original stock id.
            Assert.Equal(stock, Convert.ToInt32(InTransaction(trans => AccessControlBLL.GetfobDetails(trans, tenant.ToString(), "4711")).Rows[0]["stockid"]));
        }
    
        /// <summary>
        /// A membership bill that hands the member key fob 4712, with key fob stock managed at the club:
        /// the fob goes out of stock to the member (an outward row holding its number), and a second
        /// bill does not hand out another.
        /// </summary>
        [Fact]
        public void KeyFobIssue_OnMembershipBill_TakesTheFobOutOfStock()
        {
            DateTime today = DateTime.Today;
            int tenant = NewTenant(), member = tenant + 1, stock = tenant;
            // SaveBill numbers bills, receipts and receipt groups from these formats, set for a
            // year starting on 1 January of the current year.
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Scalar("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@p0, @p1, @p2, 0, 1)",
                    tenant, kind, new DateTime(today.Year, 1, 1));
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@p0, @p1, 'Asha', 'Rao')", member, tenant);
            // With keyfobstock set to Yes, the bill takes the card number out of stock.
            Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, prm_Status, PRM_TenantID) VALUES ('keyfobstock', 'Yes', 'Active', @p0)", tenant);
            Scalar("INSERT INTO Stock_Record_Details (CenterId, RecordType, StockId, StockName, comments) VALUES (@p0, 'Inward', @p1, 'Key fobs', '4712')", tenant, stock);

            // Both bills carry card 4712. The check below expects exactly one outward row.
            for (int bill = 0; bill < 2; bill++)
                Assert.Contains("\"success\":\"true\"", purchase.SaveBill(new BillingModel
                {
                    Companyid = 1,
                    ClsBillingData = new ClsBillingData
                    {
                        CurrentDateTime = today, Purchasedate = today, Enquirydate = today, Tenantid = tenant, BillAtId = tenant, BillForId = tenant,
                        Memberid = member, Userid = 7, BillType = "membership", BillingAmt = "100", membershiptotal = "100", Additionalpaymentamt = "0",
                        ReceiptAmtPaid = "100", Balance = 0, productselected = "", hidcompulsoryfield = "", ReceiptComments = "", createdByName = "Desk",
                        posdecimal = 2, ac_CardNo = "4712"
                    },
                    ClsMembershipData = new[]
                    {
                        new ClsMembershipData
                        {
                            // Expiry is activation + 29 days for 30 valid days, counting the
                            // activation day.
                            Productid = "11", Mepi_ProductID = "11", ProductName = "Gold", Producttype = "1", Mepi_ProdType = "1", Mepi_tenantId = tenant.ToString(),
                            mepi_MemberId = member.ToString(), Mepi_packageId = "0", Mepi_CampaignID = "0", campaignid = "0",
                            Actdate = today.ToString("dd-MMM-yyyy"), Mepi_ActivationDate = today.ToString("dd-MMM-yyyy"),
                            Expdate = today.AddDays(29).ToString("dd-MMM-yyyy"), Mepi_ExpiryDate = today.AddDays(29).ToString("dd-MMM-yyyy"),
                            Validdays = "30", Mepi_ProdValidDays = "30", Mepi_NoOfSession = "0", basecost = "100", netcost = "100", Mepi_BaseCost = "100",
                            Mepi_ActualAmount = "100", Mepi_DiscountAmount = "0", Mepi_DiscountPercent = "0", Mepi_Status = "1", Mepi_CreatedBy = "7", Rowid = "1",
                            taxdetails = new List<TaxDetails>()
                        }
                    },
                    ClsFollowupData = new ClsFollowupData(),
                    ClsPaymentData = new[] { new ClsPaymentData { Bipy_tenantId = tenant.ToString(), Bipy_AmountPaid = "100", Bipy_PaymentType = "cash", Bipy_ChequeStatus = "cleared" } }
                }));

            Assert.Equal("4712", InTransaction(trans => AccessControlBLL.checkoutward_keyfob(trans, tenant.ToString(), member.ToString())).Rows[0]["keyfobno"]);
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM Stock_Record_Details WHERE CenterId = @p0 AND RecordType = 'Outward' AND GivenStock = 1", tenant));
            Assert.Empty(InTransaction(trans => AccessControlBLL.GetfobDetails(trans, tenant.ToString(), "4712")).Rows);
        }
    }
}
