using System;
using MySql.Data.MySqlClient;
using NORROFEN;
using PRITANIX.RevenueRecgnition;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// The older revenue classes (BillCancelledRev, MembershipCancelledRev, RefundRev), RevenueCommon.GetTotalDeferred
    /// and FreezeBLL.GetMember_Products, which send fewer parameters than the procedures take.
    /// </summary>
    public class OlderRevenueClassTests
    {
        private readonly Membership m = new Membership(new Random().Next(18500000, 18999999));
        private static readonly DateTime Day = new DateTime(2027, 4, 11);

        /// <summary>Cancelling the bill removes the revenue of its membership and of its extra charge.</summary>
        [Fact]
        public void BillCancelledRev_RemovesTheBillsRevenue()
        {
            object charge = Membership.Scalar("INSERT INTO gym_billingadditionalpayment (adpy_tenantid, adpy_fkBillId, adpy_MemberId, adpy_Amount, adpy_PurchaseDate) VALUES (@p0, @p1, @p2, 100, @p3); SELECT LAST_INSERT_ID()", m.Tenant, m.Bill, m.Member, Membership.Activation);
            Membership.Scalar("INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, TenantId, MemberId, BillNo) VALUES (@p0, 3, 2027, 100, @p1, @p2, @p3)", charge, m.Tenant, m.Member, m.Bill);

            MySqlTransaction tran = DataProvider.GetTransaction();
            BillCancelledRev.ProcessRev(m.Bill, 7, tran);
            tran.Commit();

            Assert.Equal("", m.Months());
            Assert.Equal(0L, Membership.Scalar("SELECT COUNT(*) FROM revenue_recognition_pos WHERE BillNo = @p0", m.Bill));
        }

        /// <summary>
        /// Cancelled on 11 April: the 590 left (April's ten days and the 49 not yet earned) is recognised in
        /// April over those 59 days at 10 a day, May goes, the 900 stays whole.
        /// </summary>
        [Fact]
        public void MembershipCancelledRev_RecognisesTheRestInTheCancelledMonth()
        {
            MySqlTransaction tran = DataProvider.GetTransaction();
            MembershipCancelledRev.ProcessRev(m.Bill, 7, Day, m.Mepi, "cancel", tran);
            tran.Commit();

            Assert.Equal("3:31 4:59", m.Months());
            Assert.Equal(900m, m.Recognized());
        }

        /// <summary>
        /// A year's membership (tenant 43050001-43050999) of 10 a day from 11 March 2026 to 10 March 2027,
        /// cancelled on 20 March 2026: March recognises all 365 days' 3650, the later months go.
        /// </summary>
        [Fact]
        public void MembershipCancelledRev_YearMembershipCancelledInItsFirstMonth()
        {
            Membership own = new Membership(new Random().Next(43050001, 43051000));
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_ActivationDate = '2026-03-11', Mepi_ExpiryDate = '2027-03-10' WHERE Mepi_MemberProductInfoId = @p0; DELETE FROM revenue_recognition WHERE MemberProductInfoId = @p0", own.Mepi);
            for (DateTime month = new DateTime(2026, 3, 1); month.Year == 2026 || month.Month <= 3; month = month.AddMonths(1))
                Membership.Scalar("INSERT INTO revenue_recognition (MemberProductInfoId, Month, Year, Days, ValidDays, ActiveDays, PerDayValue, DiscountPerDayValue, RecognizedValue, IsSessionBased, NoofSessions, TenantId, MemberId, BillNo) VALUES (@p0, @p1, @p2, @p3, 365, @p4, 10, 0, @p4 * 10, 0, 0, @p5, @p6, @p7)",
                    own.Mepi, month.Month, month.Year, DateTime.DaysInMonth(month.Year, month.Month), month.Month != 3 ? DateTime.DaysInMonth(month.Year, month.Month) : month.Year == 2026 ? 21 : 10, own.Tenant, own.Member, own.Bill);

            MySqlTransaction tran = DataProvider.GetTransaction();
            MembershipCancelledRev.ProcessRev(own.Bill, 7, new DateTime(2026, 3, 20), own.Mepi, "cancel", tran);
            tran.Commit();

            Assert.Equal("3:365", own.Months());
            Assert.Equal(3650m, own.Recognized());
        }

        /// <summary>Cancelled on 15 June, after the expiry of 29 May: no day is left to spread over, and the revenue stays as it was.</summary>
        [Fact]
        public void MembershipCancelledRev_CancelledAfterExpiry_KeepsTheRevenue()
        {
            MySqlTransaction tran = DataProvider.GetTransaction();
            MembershipCancelledRev.ProcessRev(m.Bill, 7, new DateTime(2027, 6, 15), m.Mepi, "cancel", tran);
            tran.Commit();

            Assert.Equal("3:31 4:30 5:29", m.Months());
            Assert.Equal(900m, m.Recognized());
        }

        /// <summary>On 11 April 300 of the unearned 490 goes back: April keeps its ten days' 100 and the 190 kept over its 59 days, May goes.</summary>
        [Fact]
        public void RefundRev_SplitsTheRefundedMonth()
        {
            RefundRev rev = new RefundRev(m.Mepi, 0, m.Bill, false, Day);
            Assert.Equal(490m, rev.DefferedValue);

            MySqlTransaction tran = DataProvider.GetTransaction();
            RefundRev.ProcessRevMultileMembreshipsAndPosProd(7, tran, new[]
            {
                new CylaRio.Refund_Membership_Pos { MemberProductinfoid = m.Mepi.ToString(), additionalpaymentid = "0", isPosprod = "0", Refund = "300",
                    Deffered = rev.DefferedValue.ToString(), CurrentMonthRecognized = rev.CurrentMonthRecognized.ToString(),
                    CurrentRecognizedDays = rev.CurrentRecognizedDays.ToString(), NonRecognizedDays = rev.NonRecognizedDays.ToString(),
                    BillId = m.Bill.ToString(), RefundDate = Day }
            });
            tran.Commit();

            Assert.Equal("3:31 4:59", m.Months());
            Assert.Equal(290m, Membership.Scalar("SELECT RecognizedValue FROM revenue_recognition WHERE MemberProductInfoId = @p0 AND Month = 4", m.Mepi));
            Assert.Equal(300m, Membership.Scalar("SELECT RefundAmount FROM revenue_recognition WHERE MemberProductInfoId = @p0 AND Month = 4", m.Mepi));
            Assert.Equal(600m, m.Recognized());
        }

        /// <summary>
        /// A membership of April alone (tenant 43050001-43050999), frozen 20 to 22 April and refunded on 11 April:
        /// the ten days from 1 April are recognised, the freeze after the refund takes none of them.
        /// </summary>
        [Fact]
        public void RefundRev_OneMonthMembership_FreezeAfterTheRefundNotCounted()
        {
            Membership own = new Membership(new Random().Next(43050001, 43051000));
            Membership.Scalar("UPDATE gym_memberproductinfo SET Mepi_ActivationDate = '2027-04-01', Mepi_ExpiryDate = '2027-04-30' WHERE Mepi_MemberProductInfoId = @p0; DELETE FROM revenue_recognition WHERE MemberProductInfoId = @p0 AND Month <> 4", own.Mepi);
            Membership.Scalar("INSERT INTO Ac_MemberProduct_Freeze (Id, MemberProductInfoId, FreezFromDate, FreezToDate, tenantId, Status) VALUES (@p0, @p1, '2027-04-20', '2027-04-22', @p0, 'scheduled')", own.Tenant, own.Mepi);

            Assert.Equal(10, new RefundRev(own.Mepi, 0, own.Bill, false, Day).CurrentRecognizedDays);
        }

        /// <summary>
        /// With ten days frozen in late April the 900 is spread over 80 days (11.25 a day), and 39 unfrozen
        /// days from 11 April on are not yet earned; the membership is one the member may freeze.
        /// </summary>
        [Fact]
        public void TotalDeferred_AndProductsForFreeze()
        {
            Membership.Scalar("INSERT INTO Ac_MemberProduct_Freeze (Id, MemberProductInfoId, FreezFromDate, FreezToDate, tenantId, Status) VALUES (@p0, @p1, '2027-04-20', '2027-04-29', @p0, 'scheduled')", m.Tenant, m.Mepi);
            using (MySqlConnection con = DataProvider.GetConnection())
                Assert.Equal(438.75m, RevenueCommon.GetTotalDeferred(m.Bill, m.Mepi.ToString(), con, Day));
            Assert.Equal(m.Mepi, FreezeBLL.GetMember_Products(m.Member, m.Tenant).Rows[0]["Mepi_MemberProductInfoId"]);
        }
    }
}
