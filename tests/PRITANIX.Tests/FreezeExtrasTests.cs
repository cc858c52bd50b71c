using System;
using System.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>Freeze extras (FreezeBLL, MembershipDetailsBLL, HelperBLL) on a membership of tenants 34100000-34199999.</summary>
    public class FreezeExtrasTests
    {
        private readonly Membership m = new Membership(new Random().Next(34100000, 34199999));

        private static T InTran<T>(Func<MySqlTransaction, T> work)
        {
            MySqlTransaction tran = DataProvider.GetTransaction();
            T result = work(tran);
            tran.Commit();
            return result;
        }

        /// <summary>
        /// A freeze of 1-10 May charged on the membership's bill: the bill carries a freeze charge (another
        /// bill does not), the freeze shows in the history, among the frozen periods and as the bill's freeze.
        /// </summary>
        [Fact]
        public void FreezeCharged_IsFoundByBillHistoryAndPeriod()
        {
            DateTime from = new DateTime(2027, 5, 1), to = new DateTime(2027, 5, 10);
            InTran(tran => FreezeBLL.SaveFreeze(m.Mepi.ToString(), m.Member, "g1", 10, from, to, 7, m.Bill, m.Tenant, "", "scheduled", m.Product, 0, 0, DateTime.Today, tran));

            Assert.True(FreezeBLL.CheckFreezeAdditionalPayment(m.Bill.ToString(), m.Tenant.ToString()));
            Assert.False(FreezeBLL.CheckFreezeAdditionalPayment((m.Bill + 1).ToString(), m.Tenant.ToString()));
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                Assert.True(MembershipDetailsBLL.ISFreezingAdditionalPayment(m.Bill.ToString(), m.Tenant.ToString(), con));
                Assert.False(MembershipDetailsBLL.ISFreezingAdditionalPayment((m.Bill + 1).ToString(), m.Tenant.ToString(), con));
            }
            Assert.Equal(from, FreezeBLL.GetMemberProductFreezeHistory(m.Member, m.Tenant, m.Mepi).Rows[0]["prfr_FreezFromDate"]);
            DataTable frozen = InTran(tran => FreezeBLL.Get_frozenMembership(m.Member.ToString(), m.Mepi.ToString(), "", tran));
            Assert.Equal("true", FreezeBLL.OverllapCheckWithfroozenMembership(frozen, Membership.Activation, new DateTime(2027, 5, 5))[0]);
            Assert.Equal("false", FreezeBLL.OverllapCheckWithfroozenMembership(frozen, Membership.Activation, new DateTime(2027, 5, 29))[0]);
            Assert.Equal(to, InTran(tran => FreezeBLL.getcancelfreezefromandtodate(m.Bill.ToString(), m.Member.ToString(), "", tran)).Rows[0]["FreezToDate"]);
        }

        /// <summary>
        /// The membership read singly, with its freeze limits and with the member's (another member's
        /// id finds none); its dates reset, its status and expiry set by the freeze, its upgrade date
        /// (none before an upgrade).
        /// </summary>
        [Fact]
        public void Membership_ReadResetAndUpgradeDate()
        {
            Assert.Equal("Gold 3 months", FreezeBLL.GetMepi_single(m.Tenant, m.Mepi).Rows[0]["prod_name"]);
            Assert.Single(MembershipDetailsBLL.Get_Memberproductinfo_getsingle(m.Tenant, m.Mepi, m.Member).Rows);
            Assert.Empty(MembershipDetailsBLL.Get_Memberproductinfo_getsingle(m.Tenant, m.Mepi, m.Member + 1).Rows);
            Assert.Equal(30, FreezeBLL.GetProductInfoForfreeze(m.Member.ToString(), m.Mepi.ToString(), "", "").Rows[0]["prod_max_freezing_day"]);
            Assert.Single(InTran(tran => FreezeBLL.GetMembership(m.Member.ToString(), m.Mepi.ToString(), "", tran)).Rows);

            string json = "[{\"Mepi_MemberProductInfoId\":" + m.Mepi + ",\"Mepi_ActivationDate\":\"2027-03-05\",\"Mepi_ExpiryDate\":\"2027-06-02\"}]";
            Assert.Equal(1, InTran(tran => FreezeBLL.ResetActivation_Expairydate_on_Freeze(json, tran)));
            DataTable updated = InTran(tran => FreezeBLL.GetFreezedMepiProductInfo_update(m.Mepi.ToString(), 3, new DateTime(2027, 6, 12), tran));
            Assert.Equal(new DateTime(2027, 6, 12), updated.Rows[0]["Mepi_ExpiryDate"]);
            Assert.Equal(new DateTime(2027, 3, 5), Membership.Scalar("SELECT Mepi_ActivationDate FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = @p0", m.Mepi));

            Assert.Null(FreezeBLL.TryGet_Memberproductinfo_upgradedDate(m.Mepi));
            Membership.Scalar("INSERT INTO gym_upgrade (upgd_TenantId, updg_MemberProductInfoFrom, updg_MemberProductInfoTo, updg_UpgradeDate) VALUES (@p0, 0, @p1, '2027-04-11')", m.Tenant, m.Mepi);
            Assert.Equal(new DateTime(2027, 4, 11), FreezeBLL.TryGet_Memberproductinfo_upgradedDate(m.Mepi));
        }

        /// <summary>The club's payment modes, those a freeze charge may be paid by, and whether card details are compulsory (006 reads it).</summary>
        [Fact]
        public void PaymentModes_AllAndForFreeze()
        {
            Membership.Scalar("INSERT INTO gym_paymenttype (pt_tenantid, pt_name, pt_status, pt_isrequired, pt_forfreeze) VALUES (@p0, 'cash', 1, 0, 1), (@p0, 'credit card', 1, 1, 1), (@p0, 'gift voucher', 1, 0, 0), (@p0, 'cheque', 0, 0, 1)", m.Tenant);
            Assert.Equal(3, HelperBLL.paymentType_Get(m.Tenant).Rows.Count);
            Assert.Equal(3, Payment.get_paymentType(m.Tenant).Rows.Count);
            Assert.Equal(2, HelperBLL.paymentType_Get_For_Freeze(m.Tenant).Rows.Count);
            Assert.Equal(1, Convert.ToInt32(HelperBLL.paymentType_Get(m.Tenant).Select("paty_type = 'credit card'")[0]["paty_isrequired"]));
        }
    }
}
