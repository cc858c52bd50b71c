using System;
using System.Data;
using System.IO;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System.Web;
using System.Web.Hosting;
using QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// RedisLibrary's cache as the back office uses it: at log-in SetMenus loads the user's access
    /// templates from MariaDB into the cache, and pages read the user's rights from the cache. Each test
    /// uses a user, tenant and template of its own. The menus themselves come from the web site's
    /// JsonTable.menu, written here into the site folder of a page request.
    /// </summary>
    public class RedisLibraryTests : IDisposable
    {
        /// <summary>
        /// The user and tenant share one random id, and the template id comes from the insert, so
        /// no two tests touch the same rows or cache keys.
        /// </summary>
        readonly int user, tenant, template;
        static readonly Random rnd = new Random();
        /// <summary>
        /// One folder per test process, so runs in separate processes don't write each other's
        /// JsonTable.menu.
        /// </summary>
        static readonly string site = Path.Combine(Path.GetTempPath(), "quavolin-site-" + System.Diagnostics.Process.GetCurrentProcess().Id) + "/";
        /// <summary>
        /// Modules by modu_orderby are Reports (1), Setup (2), Billing (3). The template grants no
        /// page of module 9, so GetMenus returns 5 then 2. Page 11 is never granted, and page 82
        /// only appears while the owner-change right is set.
        /// </summary>
        const string Menu = "{\"module\": \"[{'modu_id':2,'modu_name':'Billing','modu_orderby':3},{'modu_id':5,'modu_name':'Reports','modu_orderby':1},{'modu_id':9,'modu_name':'Setup','modu_orderby':2}]\", " +
            "\"modulepage\": \"[" + "{'mopa_id':10,'mopa_name':'New Bill','mopa_navigateUrl':'~/Bill.aspx','mopa_status':true,'mopa_moduleid':2,'mopa_featurestaus':'','mopa_featureurl':'','mopa_cssclass':'','mopa_sprint':''}," +
            "{'mopa_id':11,'mopa_name':'Refund','mopa_navigateUrl':'~/Refund.aspx','mopa_status':true,'mopa_moduleid':2,'mopa_featurestaus':'','mopa_featureurl':'','mopa_cssclass':'','mopa_sprint':''}," +
            "{'mopa_id':82,'mopa_name':'Owner','mopa_navigateUrl':'~/Owner.aspx','mopa_status':true,'mopa_moduleid':2,'mopa_featurestaus':'','mopa_featureurl':'','mopa_cssclass':'','mopa_sprint':''}," +
            "{'mopa_id':20,'mopa_name':'Sales','mopa_navigateUrl':'~/Sales.aspx','mopa_status':true,'mopa_moduleid':5,'mopa_featurestaus':'','mopa_featureurl':'','mopa_cssclass':'','mopa_sprint':''}]\"}";
        readonly RedisLibrary cache = new RedisLibrary();

        public RedisLibraryTests()
        {
            // Random isn't thread-safe and the instance is shared by every test of the class. The
            // id falls in 1,000,000,000 to 1,099,999,999, which is inside the int range.
            lock (rnd) user = 1000000000 + rnd.Next(100000000);
            tenant = user;
            Sql("INSERT INTO Users (UserId, UserName, user_FirstName, user_lastName, User_Logon) VALUES (@u, 'Desk', 'Dana', 'Desk', 'dana.desk')");
            // LAST_INSERT_ID runs in the same command as the insert, so it returns this template's
            // id. NoOfInstanceFreezingDays is given as the string '3', and the rights test expects
            // it back as "3".
            template = Convert.ToInt32(Scalar("INSERT INTO AccessTemplate (companyId, templateName, userDiscount, cancelbillsandreceipts, CanBeBillOwner, NoOfInstanceFreezingDays, changeCustomerOwner) " +
                "VALUES (7, 'Front desk', 12.5, 1, 1, '3', 1); SELECT LAST_INSERT_ID()"));
            // Links the user to a tenant with the same id, so GetUserAccessTemplateDT(user,
            // tenant) finds this template.
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@u, @u, @tp)");
            // Grants pages 10 and 82 of module 2 and page 20 of module 5. Page 11 and every page
            // of module 9 stay ungranted.
            Sql("INSERT INTO PageAccessTemplate (paac_templateId, paac_moduleID, paac_modulePageid) VALUES (@tp, 2, 10), (@tp, 2, 82), (@tp, 5, 20)");
        }

        public void Dispose()
        {
            // Child rows go before the template and the user they point to.
            Sql("DELETE FROM PageAccessTemplate WHERE paac_templateId = @tp");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_userId = @u");
            Sql("DELETE FROM AccessTemplate WHERE accesstemplateId = @tp");
            Sql("DELETE FROM Users WHERE UserId = @u");
            // Both keys SetMenus fills are removed, so no later test reads this test's rights.
            cache.DeleteKey("U_" + user);
            cache.DeleteKey("T_" + template);
            if (Directory.Exists(site)) Directory.Delete(site, true);
        }

        /// <summary>
        /// Every statement gets both parameters, whether it uses them or not.
        /// </summary>
        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@u", user, "@tp", template); }

        void Sql(string sql) { Scalar(sql); }

        /// <summary>Runs the call inside a page request of the web site whose folder holds JsonTable.menu.</summary>
        static T InPage<T>(Func<T> call)
        {
            Directory.CreateDirectory(site);
            // Written on each call, because Dispose removes the folder after every test.
            File.WriteAllText(Path.Combine(site, "JsonTable.menu"), Menu);
            // The page request takes its site folder from this value, which is where the menu file
            // is looked up.
            AppDomain.CurrentDomain.SetData(".appPath", site);
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", site, "default.aspx", "", TextWriter.Null));
            // The context is cleared in finally, so no other test runs inside this request.
            try { return call(); }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void WriteReadDelete_KeepAValueUnderItsKey()
        {
            string key = "K_" + user;
            Assert.Null(cache.ReadData(key));
            cache.WriteData(key, "one");
            cache.WriteData(key, "two");
            // A second instance reads the value, so it is stored in the cache itself and not in
            // the object.
            Assert.Equal("two", new RedisLibrary().ReadData(key));
            Assert.True(cache.DeleteKey(key));
            Assert.Null(cache.ReadData(key));
            // Deleting a key that is gone returns false.
            Assert.False(cache.DeleteKey(key));
        }

        [Fact]
        public void SetMenus_CachesTheUser_AndRightsAreReadFromTheCache()
        {
            cache.SetMenus(user, tenant.ToString(), "0", "1", "7");
            Sql("DELETE FROM AccessTemplate WHERE accesstemplateId = @tp");  // pages read the cache, not the database

            UsersCache cached = JsonConvert.DeserializeObject<UsersCache>(cache.ReadData("U_" + user));
            Assert.Equal("dana.desk", cached.ul);
            // exporttoexcel is left out of the template insert, and the rights read it as false.
            Assert.Equal(template, Assert.Single(cached.utal).tempid);
            DataRow rights = Assert.Single(cache.GetUserAccessTemplateDT(user, tenant).Rows.Cast<DataRow>());
            Assert.Equal("Front desk", rights["templateName"]);
            Assert.Equal(12.5m, Convert.ToDecimal(rights["userDiscount"]));
            Assert.True(Convert.ToBoolean(rights["cancelbillsandreceipts"]));
            Assert.True(Convert.ToBoolean(rights["CanBeBillOwner"]));
            Assert.False(Convert.ToBoolean(rights["exporttoexcel"]));
            Assert.Equal("3", rights["NoOfInstanceFreezingDays"]);
        }

        [Fact]
        public void GetUserAccessTemplateDT_IsEmptyBeforeSetMenusAndForAnUnlinkedTenant()
        {
            // With nothing cached the table is empty, not null.
            Assert.Equal(0, cache.GetUserAccessTemplateDT(user, tenant).Rows.Count);
            cache.SetMenus(user, tenant.ToString(), "0", "1", "7");
            // tenant + 1 has no UserTenantAccessLink row.
            Assert.Equal(0, cache.GetUserAccessTemplateDT(user, tenant + 1).Rows.Count);
        }

        [Fact]
        public void ResetAccessTemplateById_RefreshesTheCachedRightsOfAChangedTemplate()
        {
            cache.SetMenus(user, tenant.ToString(), "0", "1", "7");
            Sql("UPDATE AccessTemplate SET templateName = 'Manager', cancelbillsandreceipts = 0 WHERE accesstemplateId = @tp");
            // The database change is not seen until the template is reset in the cache.
            Assert.Equal("Front desk", cache.GetUserAccessTemplateDT(user, tenant).Rows[0]["templateName"]);

            cache.ResetAccessTemplateById(template);

            DataRow rights = cache.GetUserAccessTemplateDT(user, tenant).Rows[0];
            Assert.Equal("Manager", rights["templateName"]);
            Assert.False(Convert.ToBoolean(rights["cancelbillsandreceipts"]));
        }

        [Fact]
        public void GetMenus_ListsTheModulesOfTheCachedTemplateInMenuOrder()
        {
            cache.SetMenus(user, tenant.ToString(), "0", "1", "7");

            DataTable modules = InPage(() => cache.GetMenus(user, tenant.ToString(), "0", "1", "7"));

            Assert.Equal(new[] { 5, 2 }, modules.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["modu_id"])));
            // The tenant has no link to this user, so no module is listed.
            Assert.Equal(0, InPage(() => cache.GetMenus(user, (tenant + 1).ToString(), "0", "1", "7")).Rows.Count);
        }

        [Fact]
        public void GetSubMenus_ListsTheGrantedPagesOfTheModule_AndAddsOwnerChangeOnlyByRight()
        {
            cache.SetMenus(user, tenant.ToString(), "0", "1", "7");
            DataTable pages = InPage(() => cache.GetSubMenus(user, "2", tenant.ToString(), "7")).Tables[0];
            Assert.Equal(new[] { 10, 82 }, pages.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["mopa_id"])));
            // Page 82 keeps its id but is listed under a different name than in the menu file.
            Assert.Equal("Mass Client Rep Change", pages.Rows[1]["mopa_name"]);

            // Without changeCustomerOwner, page 82 drops out even though PageAccessTemplate still
            // grants it.
            Sql("UPDATE AccessTemplate SET changeCustomerOwner = 0 WHERE accesstemplateId = @tp");
            cache.ResetAccessTemplateById(template);
            pages = InPage(() => cache.GetSubMenus(user, "2", tenant.ToString(), "7")).Tables[0];
            Assert.Equal(new[] { 10 }, pages.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["mopa_id"])));
        }

        [Fact]
        public void GetSubMenus_AddsSessionOwnerChangeByItsOwnRight_NotByTheExportRight()
        {
            Sql("UPDATE AccessTemplate SET exporttoexcel = 1 WHERE accesstemplateId = @tp");
            cache.SetMenus(user, tenant.ToString(), "0", "1", "7");
            DataTable pages = InPage(() => cache.GetSubMenus(user, "2", tenant.ToString(), "7")).Tables[0];
            // The export right is on here, but page 82 still comes from changeCustomerOwner, which
            // the constructor set to 1.
            Assert.Equal(new[] { 10, 82 }, pages.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["mopa_id"])));

            Sql("UPDATE AccessTemplate SET exporttoexcel = 0, AddSessionOwner = 1 WHERE accesstemplateId = @tp");
            cache.ResetAccessTemplateById(template);
            pages = InPage(() => cache.GetSubMenus(user, "2", tenant.ToString(), "7")).Tables[0];
            // Page 130 is not in the menu file; it is added only by AddSessionOwner.
            Assert.Equal(new[] { 10, 82, 130 }, pages.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["mopa_id"])));
        }
    }
}
