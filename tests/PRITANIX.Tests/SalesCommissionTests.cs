using System;
using System.Data;
using CylaRio;
using MySql.Data.MySqlClient;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// SalesCommissionPlanBLL on MariaDB: a month's plan with product-wise target slabs and its sales reps,
    /// the reads of it, the commission report from the bills the reps own, and the commission processed
    /// and approved.
    /// </summary>
    public class SalesCommissionTests
    {
        /// <summary>
        /// A fresh tenant for each test instance, in the 19000000–19999999 range.
        /// </summary>
        readonly int tenant = Web.NewTenant();

        [Fact]
        public void Plan_Report_ProcessAndApprove()
        {
            // One number is used as the id of the user, product type and product, each in its own
            // table. The second user is tenant + 1.
            int rep = tenant, type = tenant, product = tenant;
            string month = DateTime.Now.ToString("yyyy-MM");
            // Only the first user can be a client rep, which is why SalesRepGetAll returns one
            // row.
            Web.Scalar("INSERT INTO Users (UserId, UserName, user_CanBeClientRep) VALUES (@p0, 'Ravi', 1), (@p0 + 1, 'Front desk', 0)", rep);
            Web.Scalar("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@p0, @p0, 1), (@p0 + 1, @p0, 1)", tenant);
            Web.Scalar("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@p0, 'Membership')", type);
            Web.Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid, prod_basecost) VALUES (@p0, 'Gold 3 months', @p0, @p0, 900)", product);
            // Three bills owned by the rep, each linked to the product at 1000. The report should
            // show 3 units worth 3000.
            for (int i = 0; i < 3; i++)
            {
                object bill = Web.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_CreatedDate, BillOwner) VALUES (@p0, @p0, NOW(), @p1); SELECT LAST_INSERT_ID()", tenant, rep.ToString());
                object mepi = Web.Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActualAmount) VALUES (@p0, @p0, @p1, 1000); SELECT LAST_INSERT_ID()", tenant, product);
                Web.Scalar("INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (@p0, @p1, @p2)", tenant, mepi, bill);
            }

            Assert.Equal("Membership", SalesCommissionPlanBLL.ProductTypeSalesCommissionGetAll(tenant.ToString()).Rows[0]["prty_name"]);
            Assert.Equal("Gold 3 months", SalesCommissionPlanBLL.ProductSalesCommissionGetAll(tenant.ToString(), type.ToString()).Rows[0]["prod_name"]);
            DataTable reps = SalesCommissionPlanBLL.SalesRepGetAll(tenant.ToString());
            Assert.Equal(1, reps.Rows.Count);
            Assert.Equal("Ravi", reps.Rows[0]["UserName"]);

            int plan;
            // Plan, slabs and reps are written in one transaction. If an assert fails before
            // Commit, disposing the transaction rolls it all back.
            using (MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                plan = SalesCommissionPlanBLL.SalesCommissionPlanInsert(tran, new Plan { TenantID = tenant, PlanMonth = month, PlanName = "Spring push", CommissionOn = "units", PlanStatus = "active", CommissionType = "slab", PlanType = "product" });
                // Two slabs: units 1–2 earn an amount of 50, and units 3–10 earn 5 percent. The
                // return value is the count of slab rows inserted.
                Assert.Equal(2, SalesCommissionPlanBLL.ProductWiseTargetUnitInsert(tran, tenant, plan, new[]
                {
                    new TargetUnitsWiseProducts { ProductTypeID = type.ToString(), ProductID = product.ToString(), TargetUnitFrom = "1", TargetUnitNo = "1", TargetUnitTo = "2", TargetUnitValue = "50", TargetUnitType = "amount" },
                    new TargetUnitsWiseProducts { ProductTypeID = type.ToString(), ProductID = product.ToString(), TargetUnitFrom = "3", TargetUnitNo = "2", TargetUnitTo = "10", TargetUnitValue = "5", TargetUnitType = "percent" }
                }));
                Assert.Equal(1, SalesCommissionPlanBLL.SalesRepWithTargetUnitsInsert(tran, tenant, plan, new[] { new SalesRepWithTargetUnits { SalesRepID = rep.ToString(), TargetUnits = "3" } }));
                tran.Commit();
            }

            Assert.Equal("Spring push", SalesCommissionPlanBLL.getplancommisondetails(tenant.ToString(), month, "active").Rows[0]["PlanName"]);
            DataSet details = SalesCommissionPlanBLL.commissionplandetailsbyidgetAll(plan.ToString());
            Assert.Equal(2, details.Tables[1].Rows.Count);
            Assert.Equal(rep, Convert.ToInt32(details.Tables[2].Rows[0]["SalesRepID"]));
            Assert.Equal("Gold 3 months", SalesCommissionPlanBLL.commissionplandetails_planwise(plan.ToString()).Tables[0].Rows[0]["prod_name"]);
            Assert.Equal("Ravi", SalesCommissionPlanBLL.GetSalesRepByPlan(plan.ToString()).Tables[0].Rows[0]["UserName"]);

            DataRow sold = SalesCommissionPlanBLL.GetSalescommissionReport(plan.ToString(), month, rep.ToString(), "report", tenant.ToString()).Tables[0].Rows[0];
            Assert.Equal(3L, Convert.ToInt64(sold["UnitSold"]));
            Assert.Equal(3000m, Convert.ToDecimal(sold["UnitSoldWorth"]));
            // 3 units fall in the 3–10 slab, so the commission is 5% × 3000 = 150.
            Assert.Equal(150m, Convert.ToDecimal(sold["CommissionEarn"]));

            using (MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                // Processes the commission with the report's own figures: 3 units, 3000 worth, 150
                // earned.
                Assert.True(SalesCommissionPlanBLL.ProcessCommission(tran, plan, month, rep, "3", "3000", "150", "0", "", "150", 7) > 0);
                Assert.Equal(1, SalesCommissionPlanBLL.ApproveCommission(tran, plan, month, rep, 7));
                // User tenant + 1 has no processed commission for this plan, so approving for that
                // user changes no rows.
                Assert.Equal(0, SalesCommissionPlanBLL.ApproveCommission(tran, plan, month, rep + 1, 7));
                tran.Commit();
            }
            // "0" is passed for both rep and tenant. The second table holds the processed totals.
            DataRow total = SalesCommissionPlanBLL.GetSalescommissionReport(plan.ToString(), month, "0", "report", "0").Tables[1].Rows[0];
            Assert.Equal("150", total["processCommision"]);
            Assert.Equal(7, Convert.ToInt32(total["approvedby"]));
        }
    }
}
