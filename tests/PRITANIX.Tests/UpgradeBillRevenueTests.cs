using System;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>An upgrade billed through purchase.SaveBill and recognised by UpgradeRevenue (tenants 34000000-34099999).</summary>
    public class UpgradeBillRevenueTests
    {
        /// <summary>
        /// The 11 April upgrade to a 1300 membership billed in the same transaction: the new membership
        /// has one revenue row a month (April to July), not the bill's schedule and the upgrade's both.
        /// </summary>
        [Fact]
        public void UpgradeBilled_NewMembershipRecognisedOnce()
        {
            BillingTestDb.Session();
            var m = new Membership(new Random().Next(34000000, 34099999));
            DateTime day = new DateTime(2027, 4, 11);
            foreach (string kind in new[] { "bill", "receipt", "receiptgroup" })
                Membership.Scalar("INSERT INTO gym_billsandpaymentsformat (bpf_TenantId, bpf_HeaderInfo, FinancialYear, format, NormalFormatStartNumber) VALUES (@p0, @p1, @p2, 0, 1)", m.Tenant, kind, new DateTime(2027, 1, 1));
            BillingModel bill = BillingTestDb.MembershipBill(m.Tenant, 1300m, 1300m);
            bill.ClsBillingData.Memberid = bill.ClsBillingData.BillForId = m.Member;
            bill.ClsBillingData.CurrentDateTime = bill.ClsBillingData.Purchasedate = day;
            ClsMembershipData ms = bill.ClsMembershipData[0];
            ms.mepi_MemberId = m.Member.ToString();
            ms.Actdate = ms.Mepi_ActivationDate = day.ToString("dd-MMM-yyyy");
            ms.Expdate = ms.Mepi_ExpiryDate = day.AddDays(89).ToString("dd-MMM-yyyy");

            MySqlTransaction tran = DataProvider.GetTransaction();
            purchase.SaveBill(bill, tran);
            int newMepi = Convert.ToInt32(new MySqlCommand("SELECT MAX(Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_MemberId = " + m.Member, tran.Connection, tran).ExecuteScalar());
            UpgradeBLL.SaveUpgrade(tran, m.Tenant, new[] { m.Mepi.ToString() }, new[] { newMepi.ToString() }, day, DateTime.Now, 7, m.Member, false, m.Tenant);
            UpgradeRevenue.ProcessRev(day, m.Mepi, newMepi, Membership.Activation, false, 7, tran);
            tran.Commit();

            Assert.Equal("4:20 5:31 6:30 7:9", m.Months(newMepi));
            Assert.Equal(490m + 1300m, Math.Round(m.Recognized(newMepi)));
            Assert.Equal("3:31 4:10", m.Months());
        }
    }
}
