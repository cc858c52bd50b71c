using System;
using AldeRix.QuavoLin;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006 FreezeBLL's freeze template and chargeable freeze settings on MariaDB, as the freeze page
    /// reads them. Each instance works on a tenant of its own (23.999M-24.0M), removed afterwards.
    /// </summary>
    public class FreezeTemplateTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public FreezeTemplateTests()
        {
            // Tenants fall in 23,999,000-23,999,998.
            lock (rnd) tenant = 23999000 + rnd.Next(999);
        }

        public void Dispose()
        {
            foreach (string del in new[] { "DELETE FROM MembershipTemplate WHERE CompanyId = @t", "DELETE FROM MembershipTemplateAccess WHERE TenantId = @t",
                "DELETE FROM gym_freezesetting WHERE fs_tenantid = @t", "DELETE FROM gym_Parameters WHERE PRM_TenantID = @t" })
                Sql(del);
        }

        object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        bool Templates(out string period, out string unit, out string fixedDay, out string variableDays)
        {
            // "unset" shows whether the call wrote the refs at all.
            period = unit = fixedDay = variableDays = "unset";
            return FreezeBLL.FunSetMembershipTemplates(tenant, ref period, ref unit, ref fixedDay, ref variableDays);
        }

        [Fact]
        public void ChargeableFreeze_ReadsTheTemplateTheParameterAndTheCycle()
        {
            string period, unit, fixedDay, variableDays;
            Sql("INSERT INTO MembershipTemplate (CompanyId, TemplateName, OptionName, OptionValue) VALUES (@t, 'Freeze', 'freeze', 'no')");
            // The access row links the tenant to its own template.
            Sql("INSERT INTO MembershipTemplateAccess (TemplateId, TenantId) SELECT TemplateId, @t FROM MembershipTemplate WHERE CompanyId = @t");
            // The spaces and capital are kept on purpose: ' Yes ' must still count as chargeable.
            Sql("INSERT INTO gym_Parameters (PRM_TenantID, PRM_Class, PRM_Value, prm_Status) VALUES (@t, 'ChargebleFreeze', ' Yes ', 'Active')");
            Sql("INSERT INTO gym_freezesetting (fs_tenantid, freezecycletext, freezecyclevalue, freezefixedcycleDate, freezevariableDays) VALUES (@t, 'M', 0, 5, 3)");
            // The template's freeze option is 'no', so the call returns false and leaves the refs
            // untouched.
            Assert.False(Templates(out period, out unit, out fixedDay, out variableDays));
            Assert.Equal("unset", period);

            Sql("UPDATE MembershipTemplate SET OptionValue = 'yes' WHERE CompanyId = @t");
            Assert.True(Templates(out period, out unit, out fixedDay, out variableDays));
            // A cycle value of 0 reads as period "1", the unit comes back lower case, and an 'M'
            // cycle reports no variable days though 3 are stored.
            Assert.Equal(new[] { "1", "m", "5", "" }, new[] { period, unit, fixedDay, variableDays });

            Sql("UPDATE gym_freezesetting SET freezecycletext = 'd', freezecyclevalue = 15 WHERE fs_tenantid = @t");
            Assert.True(Templates(out period, out unit, out fixedDay, out variableDays));
            // A 'd' cycle reports its own value, 15, and the stored variable days, 3.
            Assert.Equal(new[] { "15", "d", "5", "3" }, new[] { period, unit, fixedDay, variableDays });

            // The parameter off: not chargeable, and the settings come back empty.
            Sql("UPDATE gym_Parameters SET PRM_Value = 'no' WHERE PRM_TenantID = @t");
            Assert.False(Templates(out period, out unit, out fixedDay, out variableDays));
            // With the parameter off, the refs are overwritten with null rather than left alone.
            Assert.Null(period);
        }
    }
}
