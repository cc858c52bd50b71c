using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using PRITANIX.RevenueRecgnition;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// A tenant of the 18M range with one member holding a 90-day membership of 900 (10 a day) from
    /// 1 March 2027, billed, with its revenue spread over March (31 days), April (30) and May (29).
    /// </summary>
    public class Membership
    {
        public static readonly string Conn = ConfigurationManager.AppSettings["ConnectionInfo"];
        public static readonly DateTime Activation = new DateTime(2027, 3, 1);
        public int Tenant, Member, Product, Mepi, Bill;

        public static object Scalar(string sql, params object[] values)
        {
            return BillingTestDb.Scalar(sql, values);
        }

        public Membership() : this(new Random().Next(9000000, 9249999) * 2) { }

        public Membership(int tenant)
        {
            Tenant = tenant;
            Member = Tenant * 10;
            Product = Tenant;
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency) VALUES (@p0, 'Test club', 'UTC', 'INR')", Tenant);
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@p0, @p1, 'Asha', 'Rao')", Member, Tenant);
            Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays, prod_min_freezing_day, prod_max_freezing_day) VALUES (@p0, 'Gold 3 months', 1, @p1, 900, 90, 7, 30)", Product, Tenant);
            Mepi = Convert.ToInt32(Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_packageId, Mepi_CampaignID, Mepi_GroupPaymentId, Mepi_BaseCost, Mepi_DiscountAmount, Mepi_ActualAmount, Mepi_BalanceAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession, Mepi_ProdValidDays) VALUES (@p0, @p1, @p2, 0, 0, 'g1', 900, 0, 900, 0, 1, @p3, @p4, 1, 0, 90); SELECT LAST_INSERT_ID()",
                Tenant, Member, Product, Activation, Activation.AddDays(89)));
            Bill = Convert.ToInt32(Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_CreatedDate, Bill_Amount, Bill_AdditionalAmount, Bill_Balance, Bill_No) VALUES (@p0, @p1, @p2, 900, 0, 0, 1); SELECT LAST_INSERT_ID()", Tenant, Member, Activation));
            Scalar("INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (@p0, @p1, @p2)", Tenant, Mepi, Bill);
            foreach (int[] m in new[] { new[] { 3, 31, 31 }, new[] { 4, 30, 30 }, new[] { 5, 31, 29 } })
                Scalar("INSERT INTO revenue_recognition (MemberProductInfoId, Month, Year, Days, ValidDays, ActiveDays, PerDayValue, DiscountPerDayValue, RecognizedValue, IsSessionBased, NoofSessions, TenantId, MemberId, BillNo) VALUES (@p0, @p1, 2027, @p2, 90, @p3, 10, 0, @p3 * 10, 0, 0, @p4, @p5, @p6)",
                    Mepi, m[0], m[1], m[2], Tenant, Member, Bill);
        }

        /// <summary>Active days of the membership's revenue rows, month by month ("3:31 4:30 5:29").</summary>
        public string Months(int mepi = 0)
        {
            return Convert.ToString(Scalar("SELECT GROUP_CONCAT(CONCAT(Month, ':', ActiveDays) ORDER BY Year, Month SEPARATOR ' ') FROM revenue_recognition WHERE MemberProductInfoId = @p0", mepi == 0 ? Mepi : mepi));
        }

        public decimal Recognized(int mepi = 0)
        {
            return Convert.ToDecimal(Scalar("SELECT IFNULL(SUM(RecognizedValue), 0) FROM revenue_recognition WHERE MemberProductInfoId = @p0", mepi == 0 ? Mepi : mepi));
        }
    }

    /// <summary>Upgrading a membership (UpgradeBLL, UpgradeRevenue) as the upgrade page does it.</summary>
    public class UpgradeTests
    {
        private readonly Membership m = new Membership();
        private static readonly DateTime Day = new DateTime(2027, 4, 11);

        /// <summary>The membership the bill of the upgrade gave: 90 days from the upgrade day, 410 paid on top.</summary>
        private int NewMembership(int product, DateTime from)
        {
            return Convert.ToInt32(Membership.Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_packageId, Mepi_CampaignID, Mepi_BaseCost, Mepi_DiscountAmount, Mepi_ActualAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession, Mepi_ProdValidDays) VALUES (@p0, @p1, @p2, 0, 0, 1300, 0, 410, 1, @p3, @p4, 1, 0, 90); SELECT LAST_INSERT_ID()",
                m.Tenant, m.Member, product, from, from.AddDays(89)));
        }

        private void Upgrade(int newMepi)
        {
            MySqlTransaction tran = DataProvider.GetTransaction();
            UpgradeDAL.updateMemberProductinfobyID(tran, new[] { m.Mepi }, 7, Day);
            UpgradeBLL.SaveUpgrade(tran, m.Tenant, new[] { m.Mepi.ToString() }, new[] { newMepi.ToString() }, Day, DateTime.Now, 7, m.Member, false, m.Tenant);
            UpgradeBLL.SaveAppointmentUpdate(tran, m.Mepi, newMepi, 7, Day);
            UpgradeBLL.UpdateMepiReviseActualAmount(tran, newMepi, 900);
            UpgradeRevenue.ProcessRev(Day, m.Mepi, newMepi, Membership.Activation, false, 7, tran);
            tran.Commit();
        }

        /// <summary>
        /// An adjustment upgrade on 11 April to a dearer product: the old membership ends, keeps March
        /// and ten days of April (410); its 490 not yet earned goes with the 410 paid into the new
        /// one, 10 a day from 11 April over 90 days, April to July; the booking of 20 April moves.
        /// </summary>
        [Fact]
        public void SaveUpgrade_MovesBookingsAndCarriesUnearnedValue()
        {
            int platinum = m.Product + 1;
            Membership.Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays) VALUES (@p0, 'Platinum', 1, @p1, 1300, 90)", platinum, m.Tenant);
            Membership.Scalar("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, ScheduleId, MemberId, StartDate, EndDate, TenantId, StatusId, MemberProductInfoId) VALUES (@p0, @p0, @p1, @p2, @p2, @p0, 1, @p3)", m.Tenant, m.Member, new DateTime(2027, 4, 20, 9, 0, 0), m.Mepi);
            Assert.Contains(UpgradeBLL.GetMemberProducts(m.Member, m.Tenant), p => p.Mepi_memberProductInfoId == m.Mepi);
            Assert.Contains(UpgradeBLL.GetUpgradeToProductsAndCampaign(m.Tenant, Day), p => p.prod_productid == platinum);
            Assert.Equal(0, UpgradeBLL.CheckFutureDatedfreez(m.Member, m.Mepi, Day).Rows.Count);
            int newMepi = NewMembership(platinum, Day);

            Upgrade(newMepi);

            Assert.Equal("adjustment", Membership.Scalar("SELECT updg_upgradetype FROM gym_upgrade WHERE updg_MemberProductInfoFrom = @p0 AND updg_MemberProductInfoTo = @p1", m.Mepi, newMepi));
            Assert.Equal(0, Membership.Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
            Assert.Equal(newMepi, Membership.Scalar("SELECT MemberProductInfoId FROM ScheduleXref_Members WHERE MemberId = @p0", m.Member));
            Assert.Equal("3:31 4:10", m.Months());
            Assert.Equal(410m, m.Recognized());
            Assert.Equal("4:20 5:31 6:30 7:9", m.Months(newMepi));
            Assert.Equal(900m, m.Recognized(newMepi));
            Assert.Equal(m.Mepi, RevenueCommon.GetUpgradeMemberProductinfoFromAndToDetails(newMepi).Rows[0]["MemberProductInfoFrom"]);
        }

        /// <summary>
        /// The upgrade's bill cancelled (BillCancelledRevenue): the new membership loses its revenue, and
        /// the old one runs again with April and May recognised as before.
        /// </summary>
        [Fact]
        public void BillCancelled_UndoesTheUpgrade()
        {
            int newMepi = NewMembership(m.Product, Day);
            int bill = Convert.ToInt32(Membership.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_CreatedDate, Bill_Amount, Bill_AdditionalAmount, Bill_Balance, Bill_No) VALUES (@p0, @p1, @p2, 410, 0, 0, 2); SELECT LAST_INSERT_ID()", m.Tenant, m.Member, Day));
            Membership.Scalar("INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (@p0, @p1, @p2)", m.Tenant, newMepi, bill);
            Upgrade(newMepi);

            MySqlTransaction tran = DataProvider.GetTransaction();
            BillCancelledRevenue.ProcessRev(bill, 7, tran);
            tran.Commit();

            Assert.Equal("", m.Months(newMepi));
            Assert.Equal("3:31 4:30 5:29", m.Months());
            Assert.Equal(900m, m.Recognized());
            Assert.Equal(1, Membership.Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
        }

        /// <summary>
        /// A standard upgrade (UpgradeRev) on 11 April: the new membership runs from then to the old
        /// expiry, 29 May, and earns the 490 not yet earned with the 410 paid over those 49 days.
        /// </summary>
        [Fact]
        public void UpgradeRev_StandardUpgradeRunsToTheOldExpiry()
        {
            int newMepi = NewMembership(m.Product, Day);
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_ExpiryDate = '2027-05-29' WHERE Mepi_MemberProductInfoId = @p0", newMepi);

            MySqlTransaction tran = DataProvider.GetTransaction();
            UpgradeRev.ProcessRev(Day, m.Mepi, newMepi, Membership.Activation, true, 7, tran);
            tran.Commit();

            Assert.Equal("3:31 4:10", m.Months());
            Assert.Equal("4:20 5:29", m.Months(newMepi));
            Assert.Equal(900m, m.Recognized(newMepi));
        }

        /// <summary>The membership held in a package, and a dearer package of two products offered to upgrade to.</summary>
        [Fact]
        public void Packages_HeldAndOffered()
        {
            int platinum = m.Product + 1;
            Membership.Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays) VALUES (@p0, 'Platinum', 1, @p1, 1300, 90)", platinum, m.Tenant);
            Membership.Scalar("INSERT INTO gym_package (pack_packageid, pack_name, pack_tenantid, pack_Total) VALUES (@p0, 'Gold pack', @p1, 900), (@p2, 'Family pack', @p1, 2200)", m.Tenant, m.Tenant, m.Tenant + 1);
            Membership.Scalar("INSERT INTO gym_packageproduct (pack_packageid, prod_Id) VALUES (@p0, @p1), (@p2, @p1), (@p2, @p3)", m.Tenant, m.Product, m.Tenant + 1, platinum);
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_packageId = @p0 WHERE Mepi_MemberProductInfoId = @p1", m.Tenant, m.Mepi);

            var held = UpgradeBLL.GetMemberPackage(m.Member, m.Tenant);
            Assert.Equal(m.Tenant, held.Single().PackageId);
            Assert.Equal(m.Mepi, held.Single().Packageproducts.Single().Mepi_memberProductInfoId);
            var offered = UpgradeBLL.GetUpgradeToPackage(m.Tenant, Day).Single(p => p.PackageId == m.Tenant + 1);
            Assert.Equal(2, offered.Packageproducts.Count);
        }

        /// <summary>Refused: another running membership of the type in the new window, and a freeze not yet over.</summary>
        [Fact]
        public void Checks_FindOverlapAndFutureFreeze()
        {
            int other = NewMembership(m.Product, new DateTime(2027, 6, 1));
            var cart = new CylaRio.UpgradeCart { Prod_ValidDays = 90, Prod_Type = "1" };
            var selected = new CylaRio.SelectedProduct { Mepi_memberProductInfoId = m.Mepi, mepi_memberId = m.Member, mepi_ActivationDate = Day.ToString("yyyy-MM-dd") };
            Assert.Equal(other, UpgradeBLL.CheckOverLappingProducts(cart, selected, m.Tenant, false).Rows[0]["Mepi_MemberProductInfoId"]);

            MySqlTransaction tran = DataProvider.GetTransaction();
            FreezeBLL.SaveFreeze(m.Mepi.ToString(), m.Member, "g1", 10, new DateTime(2027, 5, 1), new DateTime(2027, 5, 10), 7, 0, m.Tenant, "", "scheduled", m.Product, 0, 0, DateTime.Today, tran);
            tran.Commit();
            Assert.Equal(1, UpgradeBLL.CheckFutureDatedfreez(m.Member, m.Mepi, Day).Rows.Count);
        }
    }

    /// <summary>Terminating a member (MembershipDetailsBLL, MembershipCancelledRevenue) and revoking it.</summary>
    public class TerminationTests
    {
        private readonly Membership m = new Membership();

        /// <summary>
        /// Terminated on 11 April: the membership ends, the member is terminated with a history row,
        /// and the 490 not yet earned is recognised in April with its ten days earned (590), May
        /// going; revoking gives member and membership back and completes the history row.
        /// </summary>
        [Fact]
        public void Terminate_EndsMembershipsAndRecognisesTheRestThenRevoke()
        {
            DateTime day = new DateTime(2027, 4, 11);
            MySqlTransaction tran = DataProvider.GetTransaction();
            Assert.Equal(1, MembershipDetailsBLL.GetRevForTerminate(m.Member, tran));
            Assert.Equal(1, MembershipDetailsBLL.cancelallmemberproduct(m.Member, "moving away", 7, tran));
            int history = MembershipDetailsBLL.savememberTerminatehistory(m.Member, 7, day.ToString("yyyy-MM-dd"), "moving away", 7, null, null, tran);
            MembershipCancelledRevenue.ProcessRev(m.Bill, 7, day, m.Mepi, "terminate", tran);
            tran.Commit();

            Assert.Equal("Terminated", Membership.Scalar("SELECT meco_Status FROM gym_memberCommon WHERE meco_Commonid = @p0", m.Member));
            Assert.Equal(0, Membership.Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
            Assert.Equal("moving away", Membership.Scalar("SELECT metr_terminateReason FROM member_terminatehistory WHERE metr_Id = @p0", history));
            Assert.Equal("3:31 4:10", m.Months());
            Assert.Equal(590m, Membership.Scalar("SELECT RecognizedValue FROM revenue_recognition WHERE MemberProductInfoId = @p0 AND Month = 4", m.Mepi));
            Assert.Equal(900m, m.Recognized());

            tran = DataProvider.GetTransaction();
            Assert.Equal(1, MembershipDetailsBLL.memberterminateRevoke(m.Member, "revoke", tran));
            Assert.Equal(history, MembershipDetailsBLL.savememberTerminatehistory(m.Member, 7, null, null, 7, day.AddDays(3).ToString("yyyy-MM-dd"), "came back", tran));
            tran.Commit();
            Assert.Equal("Active", Membership.Scalar("SELECT meco_Status FROM gym_memberCommon WHERE meco_Commonid = @p0", m.Member));
            Assert.Equal(1, Membership.Scalar("SELECT Mepi_Status FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
            Assert.Equal("came back", Membership.Scalar("SELECT metr_revokeReason FROM member_terminatehistory WHERE metr_Id = @p0", history));
        }
    }

    /// <summary>A bill's cancellation (BillCancelledRevenue) and the close of an accounting month (CloseAccountingPerioud).</summary>
    public class BillCancelAndCloseTests
    {
        private readonly Membership m = new Membership();

        /// <summary>Cancelling the bill removes the revenue of its membership and of its extra charge.</summary>
        [Fact]
        public void BillCancelled_RemovesRevenueOfMembershipAndExtraCharge()
        {
            object charge = Membership.Scalar("INSERT INTO gym_billingadditionalpayment (adpy_tenantid, adpy_fkBillId, adpy_MemberId, adpy_Amount, adpy_PurchaseDate) VALUES (@p0, @p1, @p2, 100, @p3); SELECT LAST_INSERT_ID()", m.Tenant, m.Bill, m.Member, Membership.Activation);
            Membership.Scalar("INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, TenantId, MemberId, BillNo) VALUES (@p0, 3, 2027, 100, @p1, @p2, @p3)", charge, m.Tenant, m.Member, m.Bill);

            MySqlTransaction tran = DataProvider.GetTransaction();
            BillCancelledRevenue.ProcessRev(m.Bill, 7, tran);
            tran.Commit();

            Assert.Equal("", m.Months());
            Assert.Equal(0L, Membership.Scalar("SELECT COUNT(*) FROM revenue_recognition_pos WHERE BillNo = @p0", m.Bill));
        }

        /// <summary>
        /// March closed (once: closing it again changes nothing), April is the first open month, and
        /// cancelling the bill whose revenue has March in it is refused, its revenue kept.
        /// </summary>
        [Fact]
        public void CloseMonth_RefusesBillCancellationInIt()
        {
            Assert.Equal(1, CloseAccountingPerioud.CloseOpenRevenue(3, 2027, m.Tenant.ToString(), 7, DateTime.Now));
            Assert.Equal(0, CloseAccountingPerioud.CloseOpenRevenue(3, 2027, m.Tenant.ToString(), 7, DateTime.Now));
            DataTable open = CloseAccountingPerioud.GetOpenMinAndMaxMonthYear(m.Tenant);
            Assert.Equal("4/2027-5/2027", open.Rows[0]["MinMonth"] + "/" + open.Rows[0]["MinYear"] + "-" + open.Rows[0]["MaxMonth"] + "/" + open.Rows[0]["MaxYear"]);

            MySqlTransaction tran = DataProvider.GetTransaction();
            Exception refused = Assert.Throws<Exception>(() => BillCancelledRevenue.ProcessRev(m.Bill, 7, tran));
            tran.Rollback();

            Assert.Equal("Accounting period closed for the selected invoice date.", refused.Message);
            Assert.Equal("3:31 4:30 5:29", m.Months());
        }

        /// <summary>
        /// A membership made by upgrading two (tenant 43050001-43050999): the first on 11 April, the
        /// second on 15 March, a month since closed. Cancelling its bill is refused, the revenue kept.
        /// </summary>
        [Fact]
        public void BillCancelledRevenue_RefusesWhenALaterSourceIsInAClosedMonth()
        {
            Membership own = new Membership(new Random().Next(43050001, 43051000));
            string mepi = "INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType) VALUES (@p0, @p1, @p1, 1, @p2, @p3, 1); SELECT LAST_INSERT_ID()";
            int second = Convert.ToInt32(Membership.Scalar(mepi, own.Tenant, own.Member, new DateTime(2027, 3, 1), new DateTime(2027, 5, 29)));
            int upgraded = Convert.ToInt32(Membership.Scalar(mepi, own.Tenant, own.Member, new DateTime(2027, 4, 11), new DateTime(2027, 7, 9)));
            int bill = Convert.ToInt32(Membership.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_CreatedDate, Bill_Amount, Bill_AdditionalAmount, Bill_Balance, Bill_No) VALUES (@p0, @p1, '2027-04-11', 410, 0, 0, 2); SELECT LAST_INSERT_ID()", own.Tenant, own.Member));
            Membership.Scalar("INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (@p0, @p1, @p2)", own.Tenant, upgraded, bill);
            Membership.Scalar("INSERT INTO gym_upgrade (upgd_TenantId, updg_MemberProductInfoFrom, updg_MemberProductInfoTo, updg_UpgradeDate) VALUES (@p0, @p1, @p3, '2027-04-11'), (@p0, @p2, @p3, '2027-03-15')", own.Tenant, own.Mepi, second, upgraded);
            Membership.Scalar("INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year) VALUES (@p0, 3, 2027)", own.Tenant);

            MySqlTransaction tran = DataProvider.GetTransaction();
            Exception refused = Assert.Throws<Exception>(() => BillCancelledRevenue.ProcessRev(bill, 7, tran));
            tran.Rollback();

            Assert.Equal("Accounting period closed for the selected invoice date.", refused.Message);
            Assert.Equal("3:31 4:30 5:29", own.Months());
        }
    }

    /// <summary>Changing a membership's expiry date (ExpiryDateChangeRevenue, ExpiryDateChange).</summary>
    public class ExpiryDateChangeTests
    {
        private readonly Membership m = new Membership();

        /// <summary>
        /// With March closed, the expiry moves from 29 May to 27 July: March keeps its 310, and the
        /// 590 of the open months is spread over the 118 days left (5 a day), April to July; moved
        /// back to 29 May (ExpiryDateChange), the 590 goes back over April and May.
        /// </summary>
        [Fact]
        public void ExpiryDateChange_SpreadsOpenValueOverTheNewDays()
        {
            DateTime oldExpiry = Membership.Activation.AddDays(89), newExpiry = new DateTime(2027, 7, 27);
            CloseAccountingPerioud.CloseOpenRevenue(3, 2027, m.Tenant.ToString(), 7, DateTime.Now);

            MySqlTransaction tran = DataProvider.GetTransaction();
            FreezeBLL.FreezedProductInfo_update(m.Mepi.ToString(), m.Tenant, 0, newExpiry, tran);
            ExpiryDateChangeRevenue.ProcesRev(Membership.Activation, oldExpiry, newExpiry, m.Mepi, 7, tran);
            tran.Commit();

            Assert.Equal("3:31 4:30 5:31 6:30 7:27", m.Months());
            Assert.Equal(5m, Membership.Scalar("SELECT PerDayValue FROM revenue_recognition WHERE MemberProductInfoId = @p0 AND Month = 7", m.Mepi));
            Assert.Equal(900m, m.Recognized());

            tran = DataProvider.GetTransaction();
            FreezeBLL.FreezedProductInfo_update(m.Mepi.ToString(), m.Tenant, 0, oldExpiry, tran);
            ExpiryDateChange.ProcesRev(Membership.Activation, newExpiry, oldExpiry, m.Mepi, 7, tran);
            tran.Commit();

            Assert.Equal("3:31 4:30 5:29", m.Months());
            Assert.Equal(900m, m.Recognized());
        }

        /// <summary>
        /// Frozen 20 to 29 April (tenant 43050001-43050999), the expiry moves from 29 May to 8 June: the 900
        /// is spread at 10 a day over the 90 unfrozen days, April keeping 20 of them.
        /// </summary>
        [Fact]
        public void ExpiryDateChangeRevenue_WithAFreeze_LeavesTheFrozenDaysOut()
        {
            Membership own = new Membership(new Random().Next(43050001, 43051000));
            Membership.Scalar("INSERT INTO Ac_MemberProduct_Freeze (Id, MemberProductInfoId, FreezFromDate, FreezToDate, tenantId, Status) VALUES (@p0, @p1, '2027-04-20', '2027-04-29', @p0, 'scheduled')", own.Tenant, own.Mepi);
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_ExpiryDate = '2027-06-08' WHERE Mepi_MemberProductInfoId = @p0", own.Mepi);

            MySqlTransaction tran = DataProvider.GetTransaction();
            ExpiryDateChangeRevenue.ProcesRev(Membership.Activation, Membership.Activation.AddDays(89), new DateTime(2027, 6, 8), own.Mepi, 7, tran);
            tran.Commit();

            Assert.Equal("3:31 4:20 5:31 6:8", own.Months());
            Assert.Equal(900m, own.Recognized());
        }

        /// <summary>
        /// With March to May all closed (tenant 43050001-43050999), the expiry moves from 29 May to 27 July
        /// (ExpiryDateChange): the closed months keep their 900, June and July are added.
        /// </summary>
        [Fact]
        public void ExpiryDateChange_AllMonthsClosed_KeepsThem()
        {
            Membership own = new Membership(new Random().Next(43050001, 43051000));
            Membership.Scalar("INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year) VALUES (@p0, 3, 2027), (@p0, 4, 2027), (@p0, 5, 2027)", own.Tenant);
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_ExpiryDate = '2027-07-27' WHERE Mepi_MemberProductInfoId = @p0", own.Mepi);

            MySqlTransaction tran = DataProvider.GetTransaction();
            ExpiryDateChange.ProcesRev(Membership.Activation, Membership.Activation.AddDays(89), new DateTime(2027, 7, 27), own.Mepi, 7, tran);
            tran.Commit();

            Assert.Equal("3:31 4:30 5:29 6:30 7:27", own.Months());
            Assert.Equal(900m, own.Recognized());
        }
    }

    /// <summary>Refunding memberships and extra charges of a bill (RefundRevenue).</summary>
    public class RefundTests
    {
        private readonly Membership m = new Membership();

        /// <summary>
        /// On 11 April 300 of the membership's unearned 490 and the whole 100 of an extra charge due
        /// in May go back: April recognises its ten days plus the 190 kept (290) with the refund
        /// beside it, May goes, and the extra charge keeps nothing.
        /// </summary>
        [Fact]
        public void Refund_MembershipAndExtraCharge()
        {
            DateTime day = new DateTime(2027, 4, 11);
            object charge = Membership.Scalar("INSERT INTO gym_billingadditionalpayment (adpy_tenantid, adpy_fkBillId, adpy_MemberId, adpy_Amount, adpy_PurchaseDate) VALUES (@p0, @p1, @p2, 100, @p3); SELECT LAST_INSERT_ID()", m.Tenant, m.Bill, m.Member, Membership.Activation);
            Membership.Scalar("INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, RecognizedDate, TenantId, MemberId, BillNo) VALUES (@p0, 5, 2027, 100, '2027-05-01', @p1, @p2, @p3)", charge, m.Tenant, m.Member, m.Bill);
            RefundRevenue membership = new RefundRevenue(m.Mepi, 0, m.Bill, false, day);
            RefundRevenue pos = new RefundRevenue(0, Convert.ToInt32(charge), m.Bill, true, day);
            Assert.Equal(490m, membership.DefferedValue);
            Assert.Equal(100m, pos.DefferedValue);

            MySqlTransaction tran = DataProvider.GetTransaction();
            RefundRevenue.ProcessRevMultileMembreshipsAndPosProd(7, tran, new[]
            {
                new CylaRio.Refund_Membership_Pos { MemberProductinfoid = m.Mepi.ToString(), additionalpaymentid = "0", isPosprod = "0", Refund = "300",
                    Deffered = membership.DefferedValue.ToString(), CurrentMonthRecognized = membership.CurrentMonthRecognized.ToString(),
                    CurrentRecognizedDays = membership.CurrentRecognizedDays.ToString(), NonRecognizedDays = membership.NonRecognizedDays.ToString(),
                    BillId = m.Bill.ToString(), RefundDate = day, ActivationDate = "2027-03-01", ExpiryDate = "2027-05-29" },
                new CylaRio.Refund_Membership_Pos { MemberProductinfoid = "0", additionalpaymentid = charge.ToString(), isPosprod = "1", Refund = "100",
                    Deffered = pos.DefferedValue.ToString(), CurrentMonthRecognized = "0", CurrentRecognizedDays = "0", NonRecognizedDays = "0",
                    BillId = m.Bill.ToString(), RefundDate = day, PosRecognizedDate = new DateTime(2027, 5, 1) }
            });
            tran.Commit();

            Assert.Equal("3:31 4:10", m.Months());
            Assert.Equal(290m, Membership.Scalar("SELECT RecognizedValue FROM revenue_recognition WHERE MemberProductInfoId = @p0 AND Month = 4", m.Mepi));
            Assert.Equal(300m, Membership.Scalar("SELECT RefundAmount FROM revenue_recognition WHERE MemberProductInfoId = @p0 AND Month = 4", m.Mepi));
            Assert.Equal(600m, m.Recognized());
            Assert.Equal(0m, Membership.Scalar("SELECT Amount FROM revenue_recognition_pos WHERE AdditionalPaymentId = @p0", charge));
        }
    }

    /// <summary>Memberships moved out of the way of one sold over them (OverLappingChecker).</summary>
    public class OverlapTests
    {
        private readonly Membership m = new Membership();

        /// <summary>A membership of the same type sold from 1 February to 31 March 2027, over the held one (not started yet).</summary>
        private OverLappingChecker Checker(MySqlTransaction tran)
        {
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_Status = 2 WHERE Mepi_MemberProductInfoId = @p0", m.Mepi);
            var sold = new List<AldeRix.CylaRio.ClsCheckOverlappingProducts> { new AldeRix.CylaRio.ClsCheckOverlappingProducts
                { MemberProductinfoid = "0", Mepi_ActivationDate = "2027-02-01", Mepi_ExpiryDate = "2027-03-31", mepi_prodtype = 1, Mepi_tenantid = m.Tenant, Mepi_MemberId = m.Member } };
            return new OverLappingChecker(sold, "", 7) { tran = tran };
        }

        /// <summary>
        /// The held membership is found overlapping, then moved to start the day after the new one
        /// ends (1 April, its 90 days to 29 June), its revenue recognised again over April to June.
        /// </summary>
        [Fact]
        public void AdjustOverlappingMembership_MovesTheHeldOneAfterTheNew()
        {
            bool ok = false; string msg = "";
            MySqlTransaction tran = DataProvider.GetTransaction();
            DataTable found = Checker(tran).AdjustOverlappingMembership(false, ref ok, ref msg);
            Assert.Equal(m.Mepi, found.Rows[0]["mepi_memberproductinfoid"]);

            Checker(tran).AdjustOverlappingMembership(true, ref ok, ref msg);
            tran.Commit();

            Assert.True(ok, msg);
            Assert.Equal(new DateTime(2027, 4, 1), Membership.Scalar("SELECT Mepi_ActivationDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
            Assert.Equal(new DateTime(2027, 6, 29), Membership.Scalar("SELECT Mepi_ExpiryDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
            Assert.Equal("4:30 5:31 6:29", m.Months());
            Assert.InRange(m.Recognized(), 899.95m, 900.05m);
        }

        /// <summary>Without a transaction of the caller's, the checker's own one is committed: the held membership stays moved.</summary>
        [Fact]
        public void AdjustOverlappingMembership_OnItsOwnTransaction_KeepsTheMove()
        {
            bool ok = false; string msg = "";
            Checker(null).AdjustOverlappingMembership(true, ref ok, ref msg);

            Assert.True(ok, msg);
            Assert.Equal(new DateTime(2027, 4, 1), Membership.Scalar("SELECT Mepi_ActivationDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
        }

        /// <summary>A booking of the held membership on 10 March would fall outside its new dates: refused, nothing moved.</summary>
        [Fact]
        public void AdjustOverlappingMembership_RefusesWhenABookingFallsOutside()
        {
            Membership.Scalar("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, ScheduleId, MemberId, StartDate, EndDate, TenantId, StatusId, MemberProductInfoId) VALUES (@p0, @p0, @p1, @p2, @p2, @p0, 1, @p3)", m.Tenant, m.Member, new DateTime(2027, 3, 10, 9, 0, 0), m.Mepi);
            bool ok = true; string msg = "";
            MySqlTransaction tran = DataProvider.GetTransaction();
            Checker(tran).AdjustOverlappingMembership(true, ref ok, ref msg);
            tran.Commit();

            Assert.False(ok);
            Assert.Equal("One of the overlapping product has appointment which does not lie between new activation and expiry date", msg);
            Assert.Equal(Membership.Activation, Membership.Scalar("SELECT Mepi_ActivationDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
        }
    }

    /// <summary>The membership page's details (MembershipDetailsBLL).</summary>
    public class MembershipDetailsTests
    {
        private readonly Membership m = new Membership();

        /// <summary>
        /// Two trainers of the club: the membership's sessions go to one and then the other, and the
        /// member's client representative changes, each change kept in its history.
        /// </summary>
        [Fact]
        public void SessionOwnerAndClientRep_ChangeWithHistory()
        {
            int asha = m.Tenant + 1, ravi = -(m.Tenant + 1);
            foreach (object[] u in new[] { new object[] { asha, "Asha K" }, new object[] { ravi, "Ravi M" } })
            {
                Membership.Scalar("INSERT INTO Users (UserId, UserName) VALUES (@p0, @p1)", u[0], u[1]);
                Membership.Scalar("INSERT INTO UserAccessTemplate (UserId, TenantId) VALUES (@p0, @p1)", u[0], m.Tenant);
            }
            var page = new MembershipDetailsBLL { TenantId = m.Tenant, tenantid = m.Tenant, ClubId = m.Tenant.ToString(), MemberProductInfoId = m.Mepi, Memberid = m.Member,
                CreatedBy = asha, userid = asha, UpdatedDate = DateTimeOffset.Now, CreatedDate = DateTime.Now };
            Assert.Equal(2, page.fillBillOwnerDropdown().Rows.Count);
            Assert.Equal(2, page.ClientRepGetAll().Tables[0].Rows.Count);

            page.SessionOwner = asha;
            page.SessionOwner_Update();
            page.SessionOwner = ravi;
            page.SessionOwner_Update();
            page.NewHostUserId = ravi;
            page.ClientRep_Update();

            Assert.Equal("Ravi M", page.CurrentSessionOwnerDetails().Rows[0]["SessionOwnerName"]);
            DataTable owners = page.SessionOwnerHistory();
            Assert.Equal(2, owners.Rows.Count);
            Assert.Equal("Asha K", owners.Rows[1]["OldOwner"]);
            Assert.Equal("Ravi M", page.ClientRepHistoryGetAll().Rows[0]["NewClientRep"]);
            Assert.Equal(ravi, Convert.ToInt32(Membership.Scalar("SELECT meco_HostuserID FROM gym_memberCommon WHERE meco_Commonid = @p0", m.Member)));
        }

        /// <summary>Ten sessions: one booked, one used and one booking cancelled leave nine available, eight not booked.</summary>
        [Fact]
        public void SessionCounts()
        {
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_NoOfSession = 10 WHERE Mepi_MemberProductInfoId = @p0", m.Mepi);
            foreach (int[] b in new[] { new[] { 1, 0 }, new[] { 1, 1 }, new[] { 3, 0 } })
                Membership.Scalar("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, ScheduleId, MemberId, StartDate, EndDate, TenantId, StatusId, MemberProductInfoId, Used) VALUES (@p0, @p0, @p1, @p2, @p2, @p0, @p3, @p4, @p5)",
                    m.Tenant, m.Member, new DateTime(2027, 3, 10), b[0], m.Mepi, b[1]);

            var sessions = MembershipDetailsBLL.Get_sessionDetails(m.Member, m.Tenant, m.Mepi);

            Assert.Equal("9 1 8 1", sessions.available + " " + sessions.booked + " " + sessions.unbooked + " " + sessions.used);
        }

        /// <summary>A company product with its copy at the club, its prices and the two times of day it may be used.</summary>
        [Fact]
        public void CompanyProduct_WithCentresAndTimings()
        {
            int copy = m.Product + 1;
            Membership.Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_nonmemberprice, prod_ValidDays, prod_copyid) VALUES (@p0, 'Gold 3 months', 1, @p1, 950, 1100, 90, @p2)", copy, m.Tenant, m.Product);
            Membership.Scalar("INSERT INTO gym_productusagetiming (prut_productid, prut_starttime, prut_endtime) VALUES (@p0, '06:00', '10:00'), (@p0, '17:00', '21:00')", m.Product);

            var product = new MembershipDetailsBLL().Get_CompanyProductsById(m.Product);

            Assert.Equal(90, product.validdays);
            Assert.Equal(new[] { m.Tenant }, product.accessiblecenters);
            Assert.Equal(1100m, product.centers.Single(c => c.id == m.Tenant).nonmemberprice);
            Assert.Equal("06:00-10:00 17:00-21:00", string.Join(" ", product.timings.Select(t => t.start + "-" + t.end)));
        }

        /// <summary>
        /// The member's memberships by state: the one of the bill not started yet (blue), one expired
        /// in 2025 and one upgraded (red).
        /// </summary>
        [Fact]
        public void MembershipStatus_CountsEachState()
        {
            foreach (int year in new[] { 2025, 2026 })
                Membership.Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType) VALUES (@p0, @p1, @p2, 1, @p3, @p4, 1)",
                    m.Tenant, m.Member, m.Product, new DateTime(year, 1, 1), new DateTime(year, 3, 31));
            Membership.Scalar("INSERT INTO gym_upgrade (upgd_TenantId, updg_MemberProductInfoFrom, updg_MemberProductInfoTo) SELECT @p0, MAX(Mepi_MemberProductInfoId), @p1 FROM gym_memberproductinfo WHERE Mepi_MemberId = @p2", m.Tenant, m.Mepi, m.Member);

            string json = new MembershipDetailsBLL().GetMembershipDetails(m.Tenant, 1, 7, m.Member);

            DataTable counts = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(json).Tables[1];
            Assert.Equal("all:3 grey:0 red:2 blue:1 green:0", string.Join(" ", counts.Rows.Cast<DataRow>().Select(r => r["prodstatus"] + ":" + r["Total"])));
            Assert.Equal("In-Active", MembershipDetailsBLL.getMembershipStatus(m.Bill.ToString(), m.Tenant.ToString(), "", DataProvider.GetConnection()).Rows[0]["prodstatus"]);
        }
    }

    /// <summary>A membership handed to another member (TransferRevenue).</summary>
    public class TransferTests
    {
        private readonly Membership m = new Membership();

        /// <summary>
        /// Handed on 11 April to another member, whose membership runs from the 12th to 29 May: the giver
        /// keeps March and April to the 11th (420), the 480 not yet earned goes to the receiver, 10 a day.
        /// </summary>
        [Fact]
        public void Transfer_MovesUnearnedValueToTheReceiver()
        {
            DateTime day = new DateTime(2027, 4, 11);
            int receiver = m.Member + 1;
            Membership.Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@p0, @p1, 'Ravi', 'Menon')", receiver, m.Tenant);
            int received = Convert.ToInt32(Membership.Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_GroupPaymentId, Mepi_ActualAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession, Mepi_ProdValidDays) VALUES (@p0, @p1, @p2, 'g2', 0, 1, @p3, @p4, 1, 0, 48); SELECT LAST_INSERT_ID()",
                m.Tenant, receiver, m.Product, day.AddDays(1), new DateTime(2027, 5, 29)));

            MySqlTransaction tran = DataProvider.GetTransaction();
            TransferRevenue.ProcessRev(day, m.Member, receiver, "", "", "g1", "g2", 7, tran);
            tran.Commit();

            Assert.Equal("3:31 4:11", m.Months());
            Assert.Equal(420m, m.Recognized());
            Assert.Equal("4:19 5:29", m.Months(received));
            Assert.Equal(480m, m.Recognized(received));
        }
    }

    /// <summary>The revenue forecast report (RevenueForecastReportBLL).</summary>
    public class RevenueForecastTests
    {
        /// <summary>The club's membership revenue month by month: 310 in March, 300 in April, 290 in May.</summary>
        [Fact]
        public void Forecast_GivesTheRevenueOfEachMonth()
        {
            Membership m = new Membership();
            DataTable months = RevenueForecastReportBLL.ProductTypeSalesCommissionGetAll(m.Tenant.ToString(), "1", "2027-01-01", "2027-12-31").Tables[0];
            Assert.Equal("3:310.00 4:300.00 5:290.00", string.Join(" ", months.Rows.Cast<DataRow>().Select(r => r["Month"] + ":" + r["Revenue"])));
        }
    }

    /// <summary>Freezing a membership (FreezeBLL, FreezeRevenue, FreezRev) as the membership page does it.</summary>
    public class FreezeTests
    {
        private readonly Membership m = new Membership();
        private static readonly DateTime From = new DateTime(2027, 4, 10), To = new DateTime(2027, 4, 19);

        private int chargeBill;

        /// <summary>The freeze with its charge of 50, billed on 1 March and recognised when the freeze starts.</summary>
        private int Freeze()
        {
            chargeBill = Convert.ToInt32(Membership.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_CreatedDate, Bill_Amount, Bill_AdditionalAmount, Bill_Balance, Bill_No) VALUES (@p0, @p1, @p2, 0, 50, 0, 3); SELECT LAST_INSERT_ID()", m.Tenant, m.Member, Membership.Activation));
            Membership.Scalar("INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, RecognizedDate, TenantId, MemberId, BillNo) VALUES (1, 3, 2027, 50, '2027-03-01', @p0, @p1, @p2)", m.Tenant, m.Member, chargeBill);
            MySqlTransaction tran = DataProvider.GetTransaction();
            int id = FreezeBLL.SaveFreeze(m.Mepi.ToString(), m.Member, "g1", 10, From, To, 7, chargeBill, m.Tenant, "travel", "scheduled", m.Product, 0, 0, DateTime.Today, tran);
            FreezeBLL.FreezedProductInfo_update(m.Mepi.ToString(), m.Tenant, 0, new DateTime(2027, 6, 8), tran);
            FreezeBLL.cancelAppoinment(m.Member.ToString(), m.Mepi.ToString(), From.ToString("yyyy-MM-dd"), To.ToString("yyyy-MM-dd"), 3, tran);
            FreezeRevenue.ProcessRev(From, To, new DateTime(2027, 6, 8), true, false, From, chargeBill, m.Mepi, 7, tran);
            tran.Commit();
            return id;
        }

        /// <summary>
        /// Ten days frozen in April: the expiry moves to 8 June, and April keeps 20 days of revenue
        /// while 8 days go to June, the 900 staying whole; the freeze charge is recognised in April; the
        /// booking in the freeze is cancelled; the freeze shows in the history.
        /// </summary>
        [Fact]
        public void SaveFreeze_MovesExpiryAndSplitsRevenue()
        {
            Assert.Contains("Gold 3 months", FreezeBLL.GetMemberProducts(m.Member, m.Tenant, m.Mepi.ToString()));
            DataTable check = FreezeBLL.GetMemberProductInfo_ForFreeze_validation(m.Member, m.Tenant, m.Mepi.ToString(), 7, From, To, 0);
            Assert.Equal("", check.Rows[0]["Message"]);
            Membership.Scalar("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, ScheduleId, MemberId, StartDate, EndDate, TenantId, StatusId, MemberProductInfoId) VALUES (@p0, @p0, @p1, @p2, @p2, @p0, 1, @p3)", m.Tenant, m.Member, From.AddDays(2).AddHours(9), m.Mepi);

            int id = Freeze();

            Assert.True(id > 0);
            Assert.Equal(new DateTime(2027, 6, 8), Membership.Scalar("SELECT Mepi_ExpiryDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
            Assert.Equal("3:31 4:20 5:31 6:8", m.Months());
            Assert.Equal(900m, m.Recognized());
            Assert.Equal(4, Membership.Scalar("SELECT Month FROM revenue_recognition_pos WHERE BillNo = @p0", chargeBill));
            Assert.Equal(3, Convert.ToInt32(Membership.Scalar("SELECT StatusId FROM ScheduleXref_Members WHERE MemberId = @p0", m.Member)));
            Assert.Contains("travel", FreezeBLL.GetFreezedProductHistory(m.Member, m.Tenant, m.Mepi.ToString()));
        }

        /// <summary>A saved freeze written to its history as created is shown there as created, not cancelled.</summary>
        [Fact]
        public void CreateFreeze_HistoryShowsItCreated()
        {
            int id = Freeze();
            MySqlTransaction tran = DataProvider.GetTransaction();
            FreezeBLL.MemberProduct_Freeze_History_insert(tran, id, "createfreeze");
            tran.Commit();
            Assert.Contains("\"RecordFrom\":\"Freeze Created\"", FreezeBLL.GetFreezedProductHistory(m.Member, m.Tenant, m.Mepi.ToString()));
        }

        /// <summary>
        /// Refused: a freeze shorter than the product's 7 days, one overlapping a saved freeze, and
        /// a period with a booking or a visit to the club.
        /// </summary>
        [Fact]
        public void Validation_RefusesShortOverlappingBookedOrVisited()
        {
            Assert.Equal("Minimum freeze days is 7", FreezeBLL.GetMemberProductInfo_ForFreeze_validation(m.Member, m.Tenant, m.Mepi.ToString(), 7, From, From.AddDays(2), 0).Rows[0]["Message"]);
            int id = Freeze();
            Assert.Equal("Freeze overlaps another freeze of the membership", FreezeBLL.GetMemberProductInfo_ForFreeze_validation(m.Member, m.Tenant, m.Mepi.ToString(), 7, To, To.AddDays(8), 0).Rows[0]["Message"]);
            Assert.Equal(1, FreezeBLL.checkFreezeOverllaping(m.Member, m.Mepi, To, To.AddDays(8), 0).Rows.Count);
            Assert.Equal(0, FreezeBLL.checkFreezeOverllaping(m.Member, m.Mepi, To, To.AddDays(8), id).Rows.Count);

            DateTime later = new DateTime(2027, 5, 3);
            Membership.Scalar("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, ScheduleId, MemberId, StartDate, EndDate, TenantId, StatusId, MemberProductInfoId, Used) VALUES (@p0, @p0, @p1, @p2, @p2, @p3, 1, @p4, 0)", m.Tenant, m.Member, later.AddHours(9), m.Tenant, m.Mepi);
            Membership.Scalar("INSERT INTO Ac_MemberTimeStamp (MemberID, MemberTenantId, `TimeStamp`) VALUES (@p0, @p1, @p2)", m.Member, m.Tenant, later.AddDays(2).AddHours(7));
            Assert.Equal(1, FreezeBLL.checkAppoinment(m.Member.ToString(), m.Mepi.ToString(), later.ToString("yyyy-MM-dd"), later.AddDays(9).ToString("yyyy-MM-dd")).Tables[0].Rows.Count);
            Assert.Equal(1, FreezeBLL.check_attended_club(m.Member, m.Mepi, later, later.AddDays(9)).Rows.Count);
            Assert.Equal(0, FreezeBLL.check_attended_club(m.Member, m.Mepi, From, To).Rows.Count);
        }

        /// <summary>
        /// Cancelling the freeze, which the club allows, gives the expiry back, records it in the freeze's history, and
        /// FreezRev rebuilds April on: 30 days in April, May to 29 days, no June.
        /// </summary>
        [Fact]
        public void CancelFreeze_RestoresExpiryAndRevenue()
        {
            int id = Freeze();
            Membership.Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, prm_Status, PRM_TenantID) VALUES ('cancel freeze', 'Yes', 'active', @p0)", m.Tenant);
            Assert.True(FreezeBLL.CancreateFreez(m.Tenant));
            Assert.Equal(From, FreezeBLL.getFreez_freezid(id).Rows[0]["prfr_FreezFromDate"]);

            MySqlTransaction tran = DataProvider.GetTransaction();
            FreezeBLL.MemberProduct_Freeze_Status_update(tran, id, m.Tenant, "Cancelled", "back early", Tuple.Create(From, To));
            FreezeBLL.MemberProduct_Freeze_History_insert(tran, id, "cancelfreeze");
            FreezeBLL.Update_Mepi_IncAttempt(tran, m.Mepi, Membership.Activation.AddDays(89), 1);
            FreezRev.ProcessRevenueForFreez(From, To, m.Mepi, 7, false, true, From, 0, false, false, tran);
            tran.Commit();

            Assert.Equal(Membership.Activation.AddDays(89), Membership.Scalar("SELECT Mepi_ExpiryDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));
            Assert.Equal("3:31 4:30 5:29", m.Months());
            Assert.Equal(900m, m.Recognized());
            Assert.Contains("Freeze Cancelled", FreezeBLL.GetFreezedProductHistory(m.Member, m.Tenant, m.Mepi.ToString()));
        }
    }
}
