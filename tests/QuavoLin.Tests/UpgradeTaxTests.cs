using System;
using System.Collections.Generic;
using AldeRix.CylaRio;
using CylaRio;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// UpgradeBLL's total tax under India's GST rules on MariaDB, through UpgradeMembership's
    /// pricing: CGST and SGST within the club's state, IGST across states. Each instance works on a
    /// tenant of its own (23.4M-23.5M; member, product and type ids derived from it), removed afterwards.
    /// </summary>
    public class UpgradeTaxTests : IDisposable
    {
        readonly int tenant, mepi;
        static readonly Random rnd = new Random();

        public UpgradeTaxTests()
        {
            // Tenants fall in 23400000-23499999. Ids up to 234999992 (tenant * 10 + 2) fit in int.
            lock (rnd) tenant = 23400000 + rnd.Next(100000);
            // The club is under India's compliance, in country 1, state 27. The member starts in
            // the same place.
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone, tent_TenantName, ComplainceName, tent_Country, tent_State) VALUES (@t, 'UTC', 'Club', 'India', 1, 27)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_Type, meco_addrCountry, meco_addrState) VALUES (@t, @t, 'Ann', 'member', 1, 27)");
            Sql("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@t * 10 + 1, 'Membership')");
            Sql(@"INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost, prod_ValidDays, prod_noofsessions, prod_taxdata) VALUES
                (@t * 10 + 1, 'Silver', @t * 10 + 1, @t, 8000, 365, 0, NULL),
                (@t * 10 + 2, 'Gold', @t * 10 + 1, @t, 12000, 365, 0,
                 '[{""name"":""CGST"",""percent"":9,""taxtype"":""CGST""},{""name"":""SGST"",""percent"":9,""taxtype"":""SGST""},{""name"":""IGST"",""percent"":12,""taxtype"":""IGST""}]')");
            Sql(@"INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_BaseCost, Mepi_ActualAmount, Mepi_Status,
                Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession, Mepi_ProdValidDays, Mepi_CreatedDate)
                VALUES (@t, @t, @t * 10 + 1, 8000, 8000, 1, CURDATE(), DATE_ADD(CURDATE(), INTERVAL 364 DAY), @t * 10 + 1, 0, 365, CURDATE())");
            // Sql returns the query's scalar, here the new product row's id.
            mepi = Convert.ToInt32(Sql("SELECT MAX(Mepi_MemberProductInfoId) FROM gym_memberproductinfo WHERE Mepi_tenantId = @t"));
        }

        public void Dispose()
        {
            foreach (string del in new[] { "DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t", "DELETE FROM gym_product WHERE prod_tenantid = @t",
                "DELETE FROM gym_producttype WHERE prty_Id = @t * 10 + 1", "DELETE FROM gym_memberCommon WHERE meco_tenantId = @t", "DELETE FROM tenant WHERE tent_tenantId = @t" })
                Sql(del);
        }

        object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        decimal Tax()
        {
            return new UpgradeMembership
            {
                MemberID = tenant, TenantID = tenant, Bill_ForTenantID = tenant, Bill_AtTenantID = tenant, Companyid = 1, Userid = 5,
                ProductId_To = tenant * 10 + 2, UpgradeType = Upgrade_Type.STANDARD, UpgradeDate = DateTime.Today,
                MemberproductIndoId_From = new List<int> { mepi }
            }.CalculateCost().TaxValue;
        }

        [Fact]
        public void TotalTax_FollowsTheMembersStateAndCountry()
        {
            // The difference is 12000 - 8000 = 4000. In the same state, CGST 9% plus SGST 9% gives
            // 720.
            Assert.Equal(720m, Tax());
            Sql("UPDATE gym_memberCommon SET meco_addrState = 29 WHERE meco_Commonid = @t");
            // In another state, IGST at 12% gives 480.
            Assert.Equal(480m, Tax());
            Sql("UPDATE gym_memberCommon SET meco_addrCountry = 2 WHERE meco_Commonid = @t");
            // In another country, the tax goes back to CGST plus SGST, giving 720.
            Assert.Equal(720m, Tax());
            Sql("UPDATE tenant SET ComplainceName = 'UAE' WHERE tent_tenantId = @t");
            // Outside India's compliance every listed tax applies: 9 + 9 + 12 = 30% of 4000 is
            // 1200.
            Assert.Equal(1200m, Tax());
        }
    }
}
