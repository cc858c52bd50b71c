using System;
using System.Collections.Generic;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using CylaRio;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// Pricing an upgrade of a member's product on MariaDB, through UpgradeMembership as the back
    /// office calls it. Each test works on a tenant of its own (member, product and type ids derived from it).
    /// </summary>
    public class UpgradeMembershipTests : IDisposable
    {
        readonly int tenant, silver, gold, mepi;
        readonly DateTime activated = DateTime.Today.AddDays(-10);
        static readonly Random rnd = new Random(Guid.NewGuid().GetHashCode());

        public UpgradeMembershipTests()
        {
            lock (rnd) tenant = 2566000 + rnd.Next(33000);
            silver = tenant * 10 + 1; gold = tenant * 10 + 2;
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_TenantName) VALUES (@t, 'UTC', 'Test club')");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_Type) VALUES (@t, @t, 'Ann', 'member')");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@t * 10 + 1, 'Membership')");
            Sql(@"INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays, prod_noofsessions, prod_taxdata) VALUES
                (@t * 10 + 1, 'Silver', @t * 10 + 1, @t, 8000, 365, 20, NULL),
                (@t * 10 + 2, 'Gold', @t * 10 + 1, @t, 12000, 365, 30, '[{""name"":""VAT"",""percent"":5,""taxtype"":""VAT""}]')");
            Sql(@"INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_BaseCost, Mepi_ActualAmount, Mepi_Status,
                Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession, Mepi_ProdValidDays, Mepi_CreatedDate)
                VALUES (@t, @t, @t * 10 + 1, 8000, 8000, 1, @a, DATE_ADD(@a, INTERVAL 364 DAY), @t * 10 + 1, 20, 365, @a)");
            mepi = Convert.ToInt32(Scalar("SELECT MAX(Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_tenantId = @t"));
            Sql("INSERT INTO ServiceSeanceAllocation (MemberProductInfoId, MemberId, TenantId, PurposeId, TotalNoofSession, TotalUsed) VALUES (" + mepi + ", @t, @t, 1, 20, 6)");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_upgrade WHERE upgd_TenantId = @t");
            Sql("DELETE FROM revenue_closedperiod WHERE rcp_TenantId = @t");
            Sql("DELETE FROM revenue_recognition WHERE TenantId = @t");
            Sql("DELETE FROM gym_package WHERE pack_packageid = @t * 10 + 5");
            Sql("DELETE FROM gym_transferhistory WHERE TransferFrom_MemberId = @t");
            Sql("DELETE FROM Ac_MemberProduct_Freeze WHERE tenantId = @t");
            Sql("DELETE FROM ServiceSeanceAllocation WHERE TenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            Sql("DELETE FROM gym_product WHERE prod_tenantid = @t");
            Sql("DELETE FROM gym_producttype WHERE prty_Id = @t * 10 + 1");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant, "@a", activated); }

        void Sql(string sql) { Scalar(sql); }

        UpgradeMembership ToGold()
        {
            return new UpgradeMembership
            {
                MemberID = tenant, TenantID = tenant, Bill_ForTenantID = tenant, Bill_AtTenantID = tenant, Companyid = 1, Userid = 5,
                ProductId_To = gold, UpgradeType = Upgrade_Type.STANDARD, UpgradeDate = DateTime.Today,
                MemberproductIndoId_From = new List<int> { mepi }
            };
        }

        [Fact]
        public void StandardUpgrade_ChargesTheDifferenceAndKeepsTheTerm()
        {
            UpgradeCost_Resonse cost = ToGold().CalculateCost();

            Assert.Equal(4000m, cost.NetCost);
            Assert.Equal(200m, cost.TaxValue);
            Assert.Equal(activated, cost.New_ActivationDate);
            Assert.Equal(activated.AddDays(364), cost.New_ExpiryDate);
            Assert.Equal(24, cost.Sessions);
        }

        [Fact]
        public void Discount_IsTakenOffTheNetCostBeforeTax()
        {
            UpgradeCost_Resonse cost = ToGold().CalculateCost(500);

            Assert.Equal(3500m, cost.NetCost);
            Assert.Equal(500m, cost.DiscountAmount);
            Assert.Equal(175m, cost.TaxValue);
        }

        [Fact]
        public void Upgrade_IsRefusedForAFrozenTransferredOrAlreadyUpgradedProduct()
        {
            Sql("INSERT INTO gym_transferhistory (From_MemberProductInfoID, To_MemberProductInfoID, TransferFrom_MemberId, TransferTo_MemberId, TransferDate) VALUES (0, " + mepi + ", @t, @t, @a)");
            Assert.Equal("You Cannot Statndard Upgrade transfered Membership", Assert.Throws<Exception>(() => ToGold().CalculateCost()).Message);

            Sql("INSERT INTO Ac_MemberProduct_Freeze (Id, CustomerId, tenantId, MemberProductInfoId, FreezFromDate, FreezToDate) VALUES (@t, @t, @t, " + mepi + ", @a, DATE_ADD(CURDATE(), INTERVAL 5 DAY))");
            Assert.Equal("Product cant be upgraded in the freeze period,", Assert.Throws<Exception>(() => ToGold().CalculateCost()).Message);

            Sql("INSERT INTO gym_upgrade (upgd_TenantId, updg_MemberProductInfoFrom) VALUES (@t, " + mepi + ")");
            Assert.Equal("Allready Upgraded Once!", Assert.Throws<Exception>(() => ToGold().CalculateCost()).Message);
        }

        [Fact]
        public void StandardUpgrade_IsRefusedInsideTheProductsLockingDaysOnly()
        {
            Sql("UPDATE gym_product SET prod_upgradelockingdays = 30 WHERE prod_Id = @t * 10 + 1");
            Assert.Equal("Product cant be upgraded before 30 days", Assert.Throws<Exception>(() => ToGold().CalculateCost()).Message);

            Sql("UPDATE gym_product SET prod_upgradelockingdays = 5 WHERE prod_Id = @t * 10 + 1");
            Assert.Equal(4000m, ToGold().CalculateCost().NetCost);
        }

        [Fact]
        public void Upgrade_BackDatedIntoAClosedAccountingMonth_IsRefused()
        {
            Sql("UPDATE gym_memberproductinfo SET Mepi_ActivationDate = CURDATE() - INTERVAL 2 MONTH, Mepi_CreatedDate = CURDATE() - INTERVAL 2 MONTH WHERE Mepi_tenantId = @t");
            Sql("INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year) VALUES (@t, MONTH(CURDATE() - INTERVAL 1 MONTH), YEAR(CURDATE() - INTERVAL 1 MONTH))");
            UpgradeMembership upgrade = ToGold();
            upgrade.UpgradeDate = DateTime.Today.AddMonths(-1);

            Assert.Equal("Accounting period closed for the selected upgrade date.", Assert.Throws<Exception>(() => upgrade.CalculateCost()).Message);
        }

        [Fact]
        public void AdjustmentUpgrade_FromAPackage_CreditsEveryProductAndGivesTheTargetsSessions()
        {
            Sql("INSERT INTO gym_package (pack_packageid, pack_name) VALUES (@t * 10 + 5, 'Duo')");
            Sql(@"INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_packageId, Mepi_GroupPaymentId, Mepi_ActualAmount,
                Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_CreatedDate) VALUES
                (@t, @t, @t * 10 + 1, @t * 10 + 5, 'duo', 3000, 1, @a, CURDATE() + INTERVAL 19 DAY, @t * 10 + 1, @a),
                (@t, @t, @t * 10 + 1, @t * 10 + 5, 'duo', 1500, 1, @a, CURDATE() + INTERVAL 19 DAY, @t * 10 + 1, @a)");
            // 100 and 50 a day, 20 days left: 2000 and 1000 not yet recognised.
            Sql(@"INSERT INTO revenue_recognition (MemberProductInfoId, Month, Year, ValidDays, PerDayValue, DiscountPerDayValue, IsSessionBased, TenantId, MemberId)
                SELECT Mepi_MemberProductInfoId, MONTH(CURDATE()), YEAR(CURDATE()), 30, Mepi_ActualAmount / 30, 0, 0, @t, @t FROM gym_memberproductinfo WHERE Mepi_packageId = @t * 10 + 5");
            UpgradeMembership upgrade = ToGold();
            upgrade.UpgradeType = Upgrade_Type.ADJUSTMENT;
            upgrade.Mepi_packageid = tenant * 10 + 5;
            upgrade.MemberproductIndoId_From = new List<int> { mepi + 1, mepi + 2 };
            UpgradeCost_Resonse cost = upgrade.CalculateCost();

            Assert.Equal(12000m - 3000m, cost.NetCost);
            Assert.Equal(30, cost.Sessions);
        }
    }
}
