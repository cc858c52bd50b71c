using System;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's masters on MariaDB: categories and groups, regions, a company's product types (with the refusal of
    /// a name the company has), the bill's incentive row and the automatic trainer of an appointment.
    /// </summary>
    public class MastersTests : IDisposable
    {
        const int company = 21000300, trainer1 = 21000301, trainer2 = 21000302, purpose = 21000303;
        /// <summary>
        /// A per-run suffix keeps names in Category and CategoryGroup apart between runs. Those
        /// tables are not keyed by company, so the test removes its own rows there.
        /// </summary>
        static readonly string stamp = Guid.NewGuid().ToString("N").Substring(0, 8);

        public MastersTests()
        {
            // With fixed ids, a run that stopped before cleanup would leave rows behind, so they
            // are cleared before inserting.
            Dispose();
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId) VALUES (@t, 'Alpha Club', @t)");
            Sql("INSERT INTO Users (UserId, UserName, CompanyId, user_status) VALUES (@t + 1, 'Tom', @t, 1), (@t + 2, 'Tia', @t, 1)");
            // Both users can take appointments, but only the first is linked to the tenant through
            // UserTenantAccessLink.
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, CantakeAppointment) VALUES (@t + 1, @t, 1), (@t + 2, @t, 1)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 1, @t, 1)");
        }

        public void Dispose()
        {
            // Dependent rows go first, and the tenant row goes last.
            Sql("DELETE FROM AutoAppointmentWith WHERE tenantid = @t");
            Sql("DELETE FROM ScheduleXref_Users WHERE TenantId = @t");
            Sql("DELETE FROM Schedule WHERE TenantId = @t");
            Sql("DELETE FROM IncentiveBillDetail WHERE TenantId = @t");
            Sql("DELETE FROM CompanyProductType WHERE companyid = @t");
            Sql("DELETE FROM ProductTypeGroup WHERE companyid = @t");
            Sql("DELETE FROM Regions WHERE CompanyId = @t");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_tenantId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            Sql("DELETE FROM Users WHERE CompanyId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        static object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", company); }

        static void Sql(string sql) { Scalar(sql); }

        [Fact]
        public void Categories_GroupsAndRegions()
        {
            string name = "Cardio " + stamp;
            Categories.InsertCategory(name, true);
            DataRow c = Categories.GetAllCategories().Rows.Cast<DataRow>().Single(r => (string)r["CategoryName"] == name);
            int id = Convert.ToInt32(c["CategoryID"]);
            Assert.Contains(Categories.GetCategories().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["CategoryID"]) == id);
            // Making the category inactive drops it from GetCategories, while its row and its new
            // name stay in Category.
            Categories.UpdateCategory(id, name + "!", false);
            Assert.DoesNotContain(Categories.GetCategories().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["CategoryID"]) == id);
            Assert.Equal(name + "!", Scalar("SELECT CategoryName FROM Category WHERE CategoryID = " + id));

            // Levels are passed as a JSON array of category id and level; "F" is the group gender.
            Categories.SaveCategoryGroup("Group " + stamp, "[{\"categoryID\":" + id + ",\"level\":1}]", "F", true);
            Assert.Contains(Categories.GetCategoryGroups().Rows.Cast<DataRow>(), r => (string)r["GroupName"] == "Group " + stamp && (string)r["GroupGender"] == "F");
            Assert.Contains(Categories.GetCategoryGroups(company).Rows.Cast<DataRow>(), r => (string)r["GroupName"] == "Group " + stamp);

            Sql("INSERT INTO Regions (RegionName, CompanyId) VALUES ('North', @t)");
            Assert.Equal("North", Assert.Single(Categories.GetAllRegions(company).Rows.Cast<DataRow>())["RegionName"]);
            // The group is removed before the category it refers to.
            Sql("DELETE FROM CategoryGroup WHERE GroupName = 'Group " + stamp + "'");
            Sql("DELETE FROM Category WHERE CategoryID = " + id);
        }

        /// <summary>
        /// The arguments are pairs of name and id, where id 0 means a new type. Every row gets this
        /// company, status true, the first trainer as user, and group "Fitness". Rows("Gym", 0,
        /// "Pool", 0) gives two rows.
        /// </summary>
        static DataTable Rows(params object[] nameAndId)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("CompanyProducttypeid", typeof(int)); dt.Columns.Add("companyid", typeof(int));
            dt.Columns.Add("producttypename"); dt.Columns.Add("status", typeof(bool)); dt.Columns.Add("userid", typeof(int));
            dt.Columns.Add("groupname");
            for (int i = 0; i < nameAndId.Length; i += 2) dt.Rows.Add(nameAndId[i + 1], company, nameAndId[i], true, trainer1, "Fitness");
            return dt;
        }

        [Fact]
        public void ProductTypes_AreSavedOnce_ADuplicateNameRefused_AndGrouped()
        {
            // Neither name exists yet, so nothing is reported.
            Assert.Empty(ProductTypemasterBLL.VerifyDuplicateProductTypenameDAL(Rows("Gym", 0, "Pool", 0)).Rows);
            DataSet saved;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                saved = ProductTypemasterBLL.SaveProductTyeMasterBLL(Rows("Gym", 0, "Pool", 0), tran);
                tran.Commit();
            }
            Assert.Equal(2, saved.Tables[0].Rows.Count);
            // The saved rows come back in input order, each with its new id.
            int gym = Convert.ToInt32(saved.Tables[0].Rows[0]["CompanyProducttypeid"]), pool = Convert.ToInt32(saved.Tables[0].Rows[1]["CompanyProducttypeid"]);

            // Gym clashes with a saved type and Spa appears twice in the batch. Each name is
            // reported once.
            Assert.Equal(new[] { "Gym", "Spa" }, ProductTypemasterBLL.VerifyDuplicateProductTypenameDAL(Rows("Gym", 0, "Spa", 0, "Spa", 0)).Rows.Cast<DataRow>().Select(r => (string)r["producttypename"]).ToArray());
            // A row with its own id keeping its own name is not a duplicate.
            Assert.Empty(ProductTypemasterBLL.VerifyDuplicateProductTypenameDAL(Rows("Gym", gym)).Rows);
            // Renaming Pool to Gym clashes with the saved Gym.
            Assert.Equal("Gym", Assert.Single(ProductTypemasterBLL.VerifyDuplicateProductTypenameDAL(Rows("Gym", pool)).Rows.Cast<DataRow>())["producttypename"]);

            DataTable upd = Rows("Swimming", pool);
            // Swimming becomes inactive, so the active-only list below returns Gym alone.
            upd.Rows[0]["status"] = false;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                ProductTypemasterBLL.UpdateProductTyeMasterBLL(upd, tran);
                Assert.True(Convert.ToInt32(ProductTypemasterBLL.VerifyDuplicateGroupnameandsaveBLL(Rows("Gym", gym, "Swimming", pool), tran).Tables[0].Rows[0]["Result"]) > 0);
                // In the same transaction, a second call with Gym alone gives a Result of 0.
                Assert.Equal(0, Convert.ToInt32(ProductTypemasterBLL.VerifyDuplicateGroupnameandsaveBLL(Rows("Gym", gym), tran).Tables[0].Rows[0]["Result"]));
                tran.Commit();
            }
            DataTable list = ProductTypemasterBLL.GetProducttypelistBLL(company, null, null).Tables[0];
            Assert.Equal(new[] { "Gym|1|Fitness", "Swimming|0|Fitness" }, list.Rows.Cast<DataRow>().Select(r => r["producttypename"] + "|" + Convert.ToInt32(r["status"]) + "|" + r["groupname"]).ToArray());
            Assert.Equal("Gym", Assert.Single(ProductTypemasterBLL.GetProducttypelistBLL(company, null, true).Tables[0].Rows.Cast<DataRow>())["producttypename"]);
            // Only the first trainer has a tenant access link, and it names this tenant.
            Assert.Equal("Alpha Club", Assert.Single(ProductTypemasterBLL.GettenantlistBLL(company, trainer1).Rows.Cast<DataRow>())["tent_TenantName"]);
        }

        [Fact]
        public void IncentiveRow_IsWrittenInTheBillsTransaction()
        {
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // The tenant and sales rep are passed as strings; the bill id is 77 and the
                // receipt id is 78.
                IncentivePlan.IncentiveBillDetailInsert(tran, 77, Convert.ToString(company), Convert.ToString(trainer2), new DateTimeOffset(2026, 3, 1, 10, 0, 0, TimeSpan.Zero), 78);
                tran.Commit();
            }
            Assert.Equal(trainer2 + "|78", Scalar("SELECT CONCAT(SalesRepId, '|', ReceiptId) FROM IncentiveBillDetail WHERE TenantId = @t AND BillId = 77"));
        }

        [Fact]
        public void AutoTrainer_IsAFreeTrainerInTurn()
        {
            var start = new DateTimeOffset(2026, 3, 2, 10, 0, 0, TimeSpan.Zero);
            // This lists the trainers free for the hour from start. The last argument is passed
            // through, and free(trainer1) below leaves the first trainer out.
            Func<int?, int[]> free = with => Apppointmenttrainer.getavailabletrainer(purpose, start, start.AddHours(1), company, company, with)
                .Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["UserId"])).ToArray();
            // With no auto appointment yet, both trainers are free in id order.
            Assert.Equal(new[] { trainer1, trainer2 }, free(null));

            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // The first trainer is recorded as the one auto-assigned, which returns 1.
                Assert.Equal(1, Apppointmenttrainer.updateautoappointwiththime(company, purpose, 0, trainer1, trainer1, "Create", start, tran));
                tran.Commit();
            }
            // After being assigned, the first trainer moves to the end of the turn.
            Assert.Equal(new[] { trainer2, trainer1 }, free(null));
            Assert.Equal(new[] { trainer2 }, free(trainer1));

            // A schedule of the second trainer from 10:30 to 11:30 overlaps the 10:00 to 11:00
            // slot, so only the first trainer is free.
            Sql("INSERT INTO Schedule (Xref_ScheduleId, TenantId, StartDate, EndDate) VALUES (@t, @t, '2026-03-02 10:30', '2026-03-02 11:30')");
            Sql("INSERT INTO ScheduleXref_Users (Xref_ScheduleId, UserId, TenantId, StartDate, EndDate) VALUES (@t, @t + 2, @t, '2026-03-02 10:30', '2026-03-02 11:30')");
            Assert.Equal(new[] { trainer1 }, free(null));
        }
    }
}
