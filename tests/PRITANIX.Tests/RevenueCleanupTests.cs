using System;
using System.Reflection;
using MySql.Data.MySqlClient;
using NORROFEN;
using PRITANIX.RevenueRecgnition;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>Revenue clean-ups (RefundRev, FreezRev, ExpiryDateChange) and the upgrade's look-ups on tenants 34400000-34499999.</summary>
    public class RevenueCleanupTests
    {
        private readonly Membership m = new Membership(new Random().Next(34400000, 34499999));
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>A POS bill refunded: its product's value is still deferred while it is recognised later, not once it was.</summary>
        [Fact]
        public void RefundRev_PosBill_DeferredUntilRecognised()
        {
            int[] bills = new int[2];
            for (int i = 0; i < 2; i++)
            {
                bills[i] = Convert.ToInt32(Membership.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_AdditionalAmount) VALUES (@p0, @p1, 120); SELECT LAST_INSERT_ID()", m.Tenant, m.Member));
                Membership.Scalar("INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, DiscountAmount, RecognizedDate, TenantId, BillNo) VALUES (1, 1, 2020, 120, 0, @p0, @p1, @p2)",
                    DateTime.Today.AddDays(i == 0 ? 5 : -5), m.Tenant, bills[i]);
            }
            MySqlTransaction tran = DataProvider.GetTransaction();
            Assert.Equal(120m, new RefundRev(bills[0], 0, tran).DefferedValue);
            Assert.Equal(0m, new RefundRev(bills[1], 0, tran).DefferedValue);
            tran.Commit();
        }

        /// <summary>A POS bill (a locker sale of 120, tenant 39600000-39999999) refunded in full by ProcessRev: its revenue row keeps the refund.</summary>
        [Fact]
        public void RefundRev_ProcessRev_PosBill_RecordsTheRefund()
        {
            int tenant = new Random().Next(39600000, 40000000);
            object bill = Membership.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_AdditionalAmount) VALUES (@p0, @p0, 120); SELECT LAST_INSERT_ID()", tenant);
            Membership.Scalar("INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, DiscountAmount, RecognizedDate, TenantId, BillNo) VALUES (1, 1, 2020, 120, 0, @p0, @p1, @p2)", DateTime.Today.AddDays(5), tenant, bill);
            MySqlTransaction tran = DataProvider.GetTransaction();
            RefundRev.ProcessRev(Convert.ToInt32(bill), 120m, 7, tran);
            tran.Commit();
            Assert.Equal("0.00 120.00", Membership.Scalar("SELECT CONCAT(Amount, ' ', RefundAmount) FROM revenue_recognition_pos WHERE BillNo = @p0", bill));
        }

        /// <summary>
        /// The freeze's revenue delete (FreezRev.DeleteRevenue, set up as ProcessRevenueForFreez sets it)
        /// from April on: March stays. Its two parameters were both named p_memberprodinfoid before.
        /// </summary>
        [Fact]
        public void FreezRev_DeleteRevenue_FromTheFreezeMonth()
        {
            MySqlTransaction tran = DataProvider.GetTransaction();
            FreezRev rev = new FreezRev();
            typeof(FreezRev).GetField("MemberProdinfoId", Hidden).SetValue(rev, m.Mepi);
            typeof(FreezRev).GetField("_MinFreezDate", Hidden).SetValue(rev, new DateTime(2027, 4, 11));
            typeof(FreezRev).GetField("_tran", Hidden).SetValue(rev, tran);
            rev.DeleteRevenue();
            tran.Commit();
            Assert.Equal("3:31", m.Months());
        }

        /// <summary>The expiry change's revenue delete (ExpiryDateChange.DeleteRevenue): the open months go, the closed April stays.</summary>
        [Fact]
        public void ExpiryDateChange_DeleteRevenue_KeepsClosedMonths()
        {
            Membership.Scalar("INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year) VALUES (@p0, 4, 2027)", m.Tenant);
            MySqlTransaction tran = DataProvider.GetTransaction();
            object change = Activator.CreateInstance(typeof(ExpiryDateChange), Hidden, null,
                new object[] { Membership.Activation, new DateTime(2027, 5, 29), new DateTime(2027, 6, 29), m.Mepi, 7, tran }, null);
            typeof(ExpiryDateChange).GetMethod("DeleteRevenue").Invoke(change, null);
            tran.Commit();
            Assert.Equal("4:30", m.Months());
        }

        /// <summary>
        /// The products to upgrade a 900 membership to: the dearer one sold alone, not one sold only in a
        /// package nor a contract's product; the product types of the club's products.
        /// </summary>
        [Fact]
        public void Upgrade_ProductsAndTypes()
        {
            Membership.Scalar("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@p0, 'Swim')", m.Tenant);
            Membership.Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_StandAlone_info) VALUES (@p0, 'Platinum', @p3, @p3, 1300, 1), (@p1, 'Pack only', @p3, @p3, 1500, 0), (@p2, 'Yearly', @p3, @p3, 1400, 1)",
                m.Tenant + 1, m.Tenant + 2, m.Tenant + 3, m.Tenant);
            Membership.Scalar("INSERT INTO gym_contractmaster (Tenantid, TenantProductId, ContractName) VALUES (@p0, @p1, 'Yearly')", m.Tenant, m.Tenant + 3);
            Assert.Equal(m.Tenant + 1, ((System.Data.DataRow)Assert.Single(UpgradeBLL.GetDetails_ofProduct_Revised(m.Product, 900, m.Tenant, m.Tenant, "2027-04-11").Rows))["prod_productid"]);
            Assert.Equal("Swim", ((System.Data.DataRow)Assert.Single(UpgradeBLL.getallProd_type_bytenantid(m.Tenant).Rows))["prty_name"]);
        }
    }
}
