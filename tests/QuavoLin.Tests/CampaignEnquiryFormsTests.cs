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
    /// CampaignBLL's enquiry forms and look-ups on MariaDB: referred-by and organisation, member auto-complete,
    /// additional payments, campaign attributes, the group enquiry form and its edit form, the short enquiry
    /// save, member data and group names. Each test works on a tenant of its own.
    /// </summary>
    public class CampaignEnquiryFormsTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public CampaignEnquiryFormsTests()
        {
            // Steps of 10 reserve @t to @t + 9 for this test: @t + 1 and @t + 2 below, and @t + 5
            // as a tenant with no rows.
            lock (rnd) tenant = 30100000 + rnd.Next(90000) * 10;
            // Ann's organisation is stored as '@Acme', and the look-up returns it as 'Acme'.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_NameofOrg) VALUES (@t, @t, 'Ann', 'Lee', '+9876543210', '@Acme'), (@t + 1, @t, 'Bob', 'Ray', '555', 'Bolt')");
            // The status-0 group and the 'percent' payment exist to be left out of the lists.
            Sql("INSERT INTO gym_billingproductadditionalpaymentgroup (bpapg_id, bpapg_tenantid, bpapg_name, bpapg_status) VALUES (@t, @t, 'Lockers', 1), (@t + 1, @t, 'Old', 0)");
            Sql("INSERT INTO gym_billingproductadditionalpayment (bpap_id, bpap_tenantId, bpap_name, bpap_status, bpap_comp_type, bpap_group) VALUES (@t, @t, 'Locker', 1, 'fixed', @t), (@t + 1, @t, 'Towel', 1, 'fixed', @t), (@t + 2, @t, 'Kit', 1, 'percent', 0)");
            Sql("INSERT INTO gym_campaign (Camp_CampaignId, Camp_TenantId, Camp_Name, Camp_Status) VALUES (@t, @t, 'Summer', 1)");
            // This links Summer to the Locker payment, so Locker comes back Selected 1 and Towel
            // 0.
            Sql("INSERT INTO gym_campaignadditionalpayment (cap_CampaignId, cap_AdditionalPaymentId, cap_Price) VALUES (@t, @t, 50)");
            // The sort orders are inserted out of order. The form returns only its own page's
            // fields, in SortOrder.
            Sql("INSERT INTO MemberCommon_Fields (tenantid, Page_Name, Field_Name, SortOrder) VALUES (@t, 'groupenquiry', 'meco_MobileNo', 2), (@t, 'groupenquiry', 'meco_FirstName', 1), (@t, 'enquiry', 'meco_Source', 1)");
            Sql("INSERT INTO gym_contractgroup (cg_Id, TenantId, GroupName, MemberIds) VALUES (@t, @t, 'Lee family', '1,2'), (@t + 1, @t, 'Ray corp', '3')");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM gym_billingproductadditionalpaymentgroup WHERE bpapg_tenantid = @t");
            Sql("DELETE FROM gym_billingproductadditionalpayment WHERE bpap_tenantId = @t");
            Sql("DELETE FROM gym_campaignadditionalpayment WHERE cap_CampaignId = @t");
            Sql("DELETE FROM gym_campaign WHERE Camp_TenantId = @t");
            Sql("DELETE FROM MemberCommon_Fields WHERE tenantid = @t");
            Sql("DELETE FROM gym_contractgroup WHERE TenantId = @t");
        }

        void Sql(string sql) { TestDb.Scalar(sql, null, "@t", tenant); }

        static string Col(DataTable t, string c) { return string.Join(",", t.Rows.Cast<DataRow>().Select(r => r[c])); }

        [Fact]
        public void LookUps_ReferredByOrganisationMembersPaymentsAndGroups()
        {
            string t = tenant.ToString();
            Assert.Equal("Bob Ray", CampaignBLL.getreferredby(t, "Bo"));
            // No match gives an empty string, not null.
            Assert.Equal("", CampaignBLL.getreferredby(t, "Zed"));
            Assert.Equal("Acme", CampaignBLL.GetOrganasationBLL(t, "@A"));
            // The mobile number matches on a prefix that includes '+'. "bob" finds Bob, so the
            // name search ignores case.
            Assert.Equal("Ann Lee", Col(CampaignBLL.MemberDetailAutoBLL(t, "+98765", "1", 0).Tables[0], "Name"));
            Assert.Equal("Bob Ray", Col(CampaignBLL.MemberDetailAutoBLL(t, "bob", "1", 0).Tables[0], "Name"));
            Assert.Equal("Bob Ray", Col(CampaignBLL.MemberDetailAutoBLL(t, "", "1", 1).Tables[0], "Name"));
            Assert.Equal("Lockers", Col(CampaignBLL.BindAdditionalpaymentgroupBLL(t).Tables[0], "bpapg_name"));
            DataTable payments = CampaignBLL.BindAdditionalpaymentBLL(t, "", "fixed", tenant.ToString(), tenant.ToString()).Tables[0];
            Assert.Equal("Locker,Towel", Col(payments, "bpap_name"));
            Assert.Equal("1,0", Col(payments, "Selected"));
            DataSet attributes = CampaignBLL.GetCampaignAttributesBLL(tenant, tenant, 0);
            Assert.Equal("Summer", Col(attributes.Tables[0], "Camp_Name"));
            // cap_Price reads back as decimal; a double would not equal 50m.
            Assert.Equal(50m, attributes.Tables[1].Rows[0]["cap_Price"]);
            Assert.Equal("Ray corp", Col(CampaignBLL.GetGroupNameBLLAuto(tenant, 0, "Ray", "1").Tables[0], "GroupName"));
        }

        [Fact]
        public void GroupEnquiryForm_EditFormShortSaveAndMemberData()
        {
            string t = tenant.ToString();
            Assert.Equal("meco_FirstName,meco_MobileNo", Col(CampaignBLL.GetGroupEnquiryFormBLL(t, "groupenquiry").Tables[0], "Field_Name"));
            // This edits Bob (@t + 1): table 0 holds the two form fields, table 1 the member,
            // table 2 the campaigns.
            DataSet edit = CampaignBLL.GetEditgroupEnquiryBLL(t, (tenant + 1).ToString(), t, "groupenquiry");
            Assert.Equal(2, edit.Tables[0].Rows.Count);
            Assert.Equal("Bob", Col(edit.Tables[1], "meco_FirstName"));
            Assert.Equal("Summer", Col(edit.Tables[2], "Camp_Name"));

            int id;
            // getmemberdataBLL takes no transaction, so the save must be committed before it is
            // read back.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                id = CampaignBLL.ShortSaveEnquiryBLL(tran, new[] { new MySqlParameter("@meco_tenantid", tenant), new MySqlParameter("@meco_Firstname", "Cleo"),
                    new MySqlParameter("@meco_MobileNo", "777"), new MySqlParameter("@meco_Source", "Walk-in"), new MySqlParameter("@meco_CreatedBy", 5) });
                tran.Commit();
            }
            DataRow saved = CampaignBLL.getmemberdataBLL(t, id.ToString()).Rows[0];
            // The type comes back as Enquiry though none was passed.
            Assert.Equal(new object[] { "Cleo", "777", "Walk-in", "Enquiry" }, new[] { saved["meco_FirstName"], saved["meco_MobileNo"], saved["meco_Source"], saved["meco_Type"] });
            // Tenant @t + 5 has no rows, so the member is found only under its own tenant.
            Assert.Empty(CampaignBLL.getmemberdataBLL((tenant + 5).ToString(), id.ToString()).Rows);
        }
    }
}
