using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using QuavoLin;
using Xunit;
using static QuavoLin.Tests.TestDb;
using Users = AldeRix.QuavoLin.Users;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The member screens' jobs of 006's MemberCommonBLL on MariaDB: a club (id = company) with a user and a
    /// member holding two memberships (one frozen over the test day), as the member page calls them.
    /// </summary>
    public class MemberScreensTests : IDisposable
    {
        const int tenant = 21000500, club2 = 21000501, user = 21000502, member = 21000503, other = 21000504;
        /// <summary>
        /// 10 March falls inside Gold, which runs the whole year, and inside Swim's freeze from 5
        /// to 15 March.
        /// </summary>
        const string day = "2026-03-10";

        public MemberScreensTests()
        {
            // Because the ids are fixed, rows left by a run that stopped before its cleanup would
            // clash with the inserts, so cleanup runs first.
            Dispose();
            TestDb.WebRequest("http://127.0.0.1/MemberCommon_ff.aspx");
            HttpContext.Current.Session["UserID"] = user;
            HttpContext.Current.Session["CompanyID"] = tenant;
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name) VALUES (@t, 'Fit Co')");
            // Alpha's account manager is the user and its mobile digit is 8. Beta has neither.
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId, tent_Timezone, tent_AccountManager, tent_mobiledigit) VALUES " +
                "(@t, 'Alpha Club', @t, 'UTC', @t + 2, 8), (@t + 1, 'Beta Club', @t, 'UTC', NULL, NULL)");
            Sql("INSERT INTO Users (UserId, UserName, CompanyId, Department, user_status) VALUES (@t + 2, 'Ann Lee', @t, 'Sales', 1)");
            // The user is linked to both clubs but has an access template only at Alpha.
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 2, @t, 1), (@t + 2, @t + 1, 1)");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, Canthisusereditclientprofilepage) VALUES (@t + 2, @t, 1)");
            // Zoe's home club is Beta though her tenant is Alpha. Bob has no mobile and no club.
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_Type, meco_Clubid) VALUES " +
                "(@t + 3, @t, 'Zoe', 'Hart', '9100000001', 'Member', @t + 1), (@t + 4, @t, 'Bob', 'Ray', NULL, 'Enquiry', NULL)");
            Sql("INSERT INTO gym_product (prod_Id, prod_name) VALUES (@t, 'Gold'), (@t + 1, 'Swim')");
            // Gold is type 1 for all of 2026 with the user as session owner. Swim is type 2 for
            // March only, with no owner.
            Sql("INSERT INTO gym_memberproductinfo (Mepi_MemberProductInfoId, Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ProdType, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_SessionOwner) VALUES " +
                "(@t, @t, @t + 3, @t, 1, '2026-01-01', '2026-12-31', @t + 2), (@t + 1, @t, @t + 3, @t + 1, 2, '2026-03-01', '2026-03-31', NULL)");
            Sql("INSERT INTO Ac_MemberProduct_Freeze (Id, MemberProductInfoId, tenantId, FreezFromDate, FreezToDate, Status) VALUES (@t, @t + 1, @t, '2026-03-05', '2026-03-15', 'Frozen')");
        }

        public void Dispose()
        {
            // The web context is cleared first so the next test starts without this one's session.
            HttpContext.Current = null;
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM gym_enquiryhistory WHERE enhi_tenantId = @t");
            Sql("DELETE FROM ElasticSearch_ErrorLog WHERE MemberId IN (@t + 3, @t + 4)");
            Sql("DELETE FROM MemberCommon_Fields WHERE tenantid = @t");
            Sql("DELETE FROM Tenant_Language WHERE tenantid = @t");
            Sql("DELETE FROM otp_setting WHERE otp_tenantid = @t OR otp_companyid = @t");
            Sql("DELETE FROM gym_Parameters WHERE PRM_TenantID IN (@t, @t + 1)");
            Sql("DELETE FROM Ac_MemberTimeStamp WHERE TimeStampTenantid = @t");
            Sql("DELETE FROM Ac_MemberProduct_Freeze WHERE tenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            Sql("DELETE FROM gym_product WHERE prod_Id IN (@t, @t + 1)");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE UserId = @t + 2");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_userId = @t + 2");
            Sql("DELETE FROM Users WHERE UserId = @t + 2");
            Sql("DELETE FROM tenant WHERE tent_tenantId IN (@t, @t + 1)");
            Sql("DELETE FROM Company WHERE comp_CompanyId = @t");
        }

        static object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        static void Sql(string sql) { Scalar(sql); }

        [Fact]
        public void CheckIn_ListsTheRunningMembershipsAndRecordsTheCheckIn()
        {
            bool found;
            // 14:05 at offset zero shows as 02:05 PM in a UTC club.
            string html = new MemberCommonBLL().FillMemberCheckin(Convert.ToString(tenant), Convert.ToString(member), day, new DateTimeOffset(2026, 3, 10, 14, 5, 0, TimeSpan.Zero), out found);
            Assert.True(found);
            Assert.Contains("<div>Gold</div>", html);
            Assert.Contains("<div>Ann Lee</div>", html);
            Assert.Contains("MemberProductInfoid='" + tenant + "'", html);
            // The frozen Swim membership shows as Suspended, with no MemberProductInfoid to
            // choose.
            Assert.Contains("<div>Suspended</div>", html);
            Assert.DoesNotContain("MemberProductInfoid='" + (tenant + 1) + "'", html);
            Assert.Contains("value='02:05 PM'", html);
            // Bob holds no membership, so nothing is found.
            new MemberCommonBLL().FillMemberCheckin(Convert.ToString(tenant), Convert.ToString(other), day, DateTimeOffset.Now, out found);
            Assert.False(found);

            int id;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                id = MemberCommonBLL.Checkin_Insert(tran, P("@TenantId", tenant, "@MemberId", member, "@MemberProductInfoId", tenant, "@ProductId", tenant,
                    "@ProductType", 1, "@CheckInDate", new DateTime(2026, 3, 10, 14, 5, 0), "@CreatedBy", user));
                tran.Commit();
            }
            // A check-in made this way is stored with TimeType Manual.
            Assert.Equal("Manual|" + member, Scalar("SELECT CONCAT(TimeType, '|', MemberID) FROM Ac_MemberTimeStamp WHERE AutoId = " + id + " AND TimeStampTenantid = @t"));
        }

        [Fact]
        public void FreezeStatusOnADay_AndTheMembershipsValidity()
        {
            // The freeze runs from 5 to 15 March, so 10 March gives a row and 20 March none.
            // Validity is the reverse: frozen on the 10th, valid on the 20th, before the 31 March
            // expiry.
            using (var r = MemberCommonBLL.GetFreezeStatus_onDate(P("@MemberProductInfoId", tenant + 1, "@OnDate", new DateTime(2026, 3, 10))))
                Assert.True(r.Read());
            using (var r = MemberCommonBLL.GetFreezeStatus_onDate(P("@MemberProductInfoId", tenant + 1, "@OnDate", new DateTime(2026, 3, 20))))
                Assert.False(r.Read());
            using (var r = MemberCommonBLL.ValidateMembership_ByMemberProductInfoId(P("@MemberProductInfoId", tenant + 1, "@OnDate", new DateTime(2026, 3, 10))))
                Assert.False(r.Read());
            using (var r = MemberCommonBLL.ValidateMembership_ByMemberProductInfoId(P("@MemberProductInfoId", tenant + 1, "@OnDate", new DateTime(2026, 3, 20))))
                Assert.True(r.Read());
        }

        [Fact]
        public void OtpSkipSettings_OfTheClubTheCompanyAndThePage()
        {
            // One club-level setting covers the enquiry page over SMS at priority 2, and one
            // company-level group has no page. The company id equals the tenant id.
            Sql("INSERT INTO otp_setting (otp_tenantid, otp_companyid, otp_setting_groupname, otp_setting_pagename_otp, otp_for, otp_setting_priority) VALUES " +
                "(@t, NULL, 'enquirysms', 'enquiry', 'SMS', 2), (NULL, @t, 'membersms', NULL, NULL, 1)");
            Assert.True(TwoFactorVerification.HasOTPrights(tenant, "enquirysms"));
            // membersms exists only at company level, so only the company-level lookup finds it.
            Assert.False(TwoFactorVerification.HasOTPrights(tenant, "membersms"));
            Assert.True(TwoFactorVerification.HasOTPrights_CompanyLevel(tenant, "membersms", "otp_setting_priority"));
            DataTable dt = MemberCommonBLL.CheckOTPskipsettings_checkbox(P("@otp_tenantid", tenant, "@otp_setting_pagename_otp", "enquiry", "@memberid", Convert.ToString(member), "@otpfor", "SMS"));
            Assert.Equal(2, Convert.ToInt32(Assert.Single(dt.Rows.Cast<DataRow>())["otp_setting_priority"]));
            // The same page over Email matches no setting.
            Assert.Empty(MemberCommonBLL.CheckOTPskipsettings_checkbox(P("@otp_tenantid", tenant, "@otp_setting_pagename_otp", "enquiry", "@memberid", "", "@otpfor", "Email")).Rows);
        }

        [Fact]
        public void CentresOfTheUser_WithTheirMastersAndAccountManagers()
        {
            // Only the occupation class comes back, as the second table.
            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_TEXT, PRM_Value, PRM_TenantID) VALUES ('occupation', 'Doctor', 'D', @t), ('other', 'X', 'X', @t)");
            DataSet ds = MemberCommonBLL.Center_AssignedToUser_GetAll(Convert.ToString(user), "", "-1", "", "", 1);
            // Clubs come back in name order, and Alpha carries its account manager's name.
            Assert.Equal(new[] { "Alpha Club", "Beta Club" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["tent_Name"]).ToArray());
            Assert.Equal("Ann Lee", ds.Tables[0].Rows[0]["AccountManager"]);
            Assert.Equal("Doctor", Assert.Single(ds.Tables[1].Rows.Cast<DataRow>())["PRM_TEXT"]);
            // The newer lookup returns only Alpha, though the user is linked to both clubs.
            ds = MemberCommonBLL.Center_AssignedToUser_GetAll_New(Convert.ToString(user), "", Convert.ToString(user), "", "");
            Assert.Equal("Alpha Club", Assert.Single(ds.Tables[0].Rows.Cast<DataRow>())["tent_Name"]);
        }

        [Fact]
        public void PosEnquiryForm_IsBuiltFromTheClubsFields()
        {
            Sql("INSERT INTO MemberCommon_Fields (tenantid, Page_Name, Field_Name, Field_Caption, ControlType, Req_Validate, SortOrder) VALUES " +
                "(@t, 'enquirypos', 'meco_FirstName', 'First Name', 'text', 1, 1), (@t, 'enquirypos', 'meco_EmailAddress', 'E-mail', 'email', 0, 2)");
            // The output is sections joined by #@@#. The first holds the field markup and the
            // fourth the club's mobile digit, 8 here.
            string[] parts = MemberCommonBLL.CreatePersonalInfo_POS_Dynamic(Convert.ToString(tenant)).Split(new[] { "#@@#" }, StringSplitOptions.None);
            Assert.Contains("First Name", parts[0]);
            Assert.Contains("E-mail", parts[0]);
            Assert.Equal("8", parts[3]);
        }

        [Fact]
        public void PosAndWebEnquiries_SaveTheClientWithHisFollowup()
        {
            MemberCommonBLL b = new MemberCommonBLL();
            b.meco_tenantid = tenant; b.TimeZone = "UTC"; b.meco_Firstname = "Pia"; b.meco_Lastname = "Stone"; b.meco_MobileNo = "9300000001";
            b.meco_EnquiryDate = new DateTime(2026, 3, 10); b.meco_CreatedBy = Convert.ToString(user); b.meco_Type = "Enquiry"; b.meco_maritalstatus = "0";
            b.followuptype = "Call"; b.followupstatus = "Open"; b.callcomments = "POS walk-in"; b.nextfollowupdate = new DateTime(2026, 3, 12);
            b.assignto = Convert.ToString(user); b.FollowupRequired = true;
            var web = new AldeRix.CylaRio.MemberCommon_WebPurchase { meco_tenantid = tenant, meco_Firstname = "Web", meco_Lastname = "Buyer", meco_MobileNo = "9300000002",
                meco_EnquiryDate = new DateTime(2026, 3, 11), meco_CreatedDate = new DateTimeOffset(2026, 3, 11, 15, 30, 0, TimeSpan.Zero), meco_Type = "Member",
                followuptype = "Call", followupstatus = "Open", callcomments = "Bought online", FollowupRequired = true };
            int pos, bought;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                pos = b.SaveEnquiry_POS(tran);
                // Saving the web purchase again with its new id must update that row, giving the
                // same id back and leaving one 'Web' row in the table.
                bought = b.SaveEnquiry_WebPurchase(tran, web);
                web.meco_Commonid = bought;
                Assert.Equal(bought, b.SaveEnquiry_WebPurchase(tran, web));
                tran.Commit();
            }
            Assert.Equal("Pia|9300000001|Enquiry|1", Scalar("SELECT CONCAT(meco_FirstName, '|', meco_MobileNo, '|', meco_Type, '|', meco_FollowupReq) FROM gym_memberCommon WHERE meco_tenantId = @t AND meco_Commonid = " + pos));
            Assert.Equal("POS walk-in", Scalar("SELECT fol_Comments FROM gym_followup WHERE fol_TenantId = @t AND fol_MemberId = " + pos + " AND fol_AssignTo = @t + 2"));
            // The created time is stored as given, 15:30 at offset zero.
            Assert.Equal("Web|2026-03-11 15:30:00", Scalar("SELECT CONCAT(meco_FirstName, '|', meco_CreatedDate) FROM gym_memberCommon WHERE meco_tenantId = @t AND meco_Commonid = " + bought));
            Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM gym_memberCommon WHERE meco_tenantId = @t AND meco_FirstName = 'Web'")));
            Assert.Equal("Bought online", Scalar("SELECT fol_Comments FROM gym_followup WHERE fol_TenantId = @t AND fol_MemberId = " + bought));

            // UpdateEnquiryHistory overwrites an existing history row in place.
            Sql("INSERT INTO gym_enquiryhistory (enhi_commonId, enhi_tenantId, enhi_Source, enhi_EnquiryType) VALUES (" + pos + ", @t, 'Walk-in', 'Gym')");
            b.meco_EnquiryType = "Pool"; b.meco_Source = "Web";
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                b.UpdateEnquiryHistory(tran, pos);
                tran.Commit();
            }
            Assert.Equal("Pool|Web", Scalar("SELECT CONCAT(enhi_EnquiryType, '|', enhi_Source) FROM gym_enquiryhistory WHERE enhi_commonId = " + pos));
        }

        [Fact]
        public void WebPurchase_StoresAnIssuedAccessCardAsIssued()
        {
            var web = new AldeRix.CylaRio.MemberCommon_WebPurchase { meco_tenantid = tenant, meco_Firstname = "Card", meco_Lastname = "Holder", meco_MobileNo = "9300000003",
                meco_EnquiryDate = new DateTime(2026, 3, 11), meco_CreatedDate = new DateTimeOffset(2026, 3, 11, 15, 30, 0, TimeSpan.Zero), meco_Type = "Member", meco_accesscardissued = true };
            int id;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                id = new MemberCommonBLL().SaveEnquiry_WebPurchase(tran, web);
                tran.Commit();
            }
            Assert.Equal("1", Convert.ToString(Scalar("SELECT meco_accesscardissued FROM gym_memberCommon WHERE meco_Commonid = " + id)));
        }

        [Fact]
        public void FormLookups_ReferrerOrganisationLanguageTypeAndMobile()
        {
            // Zoe's language is the English row, whose id equals the tenant id.
            Sql("UPDATE gym_memberCommon SET meco_NameofOrg = 'Acme', meco_clientlanguage = @t WHERE meco_Commonid = @t + 3");
            Sql("INSERT INTO Tenant_Language (id, tenantid, name) VALUES (@t, @t, 'English'), (@t + 1, @t, 'Arabic')");
            MemberCommonBLL b = new MemberCommonBLL();
            string referrers = b.GetReferredBy(tenant, "Har");
            Assert.Contains("\"name\": \"Zoe Hart\"", referrers);
            Assert.DoesNotContain("Bob", referrers);
            // Lower-case 'acme' still selects the stored 'Acme'.
            Assert.Equal("<option selected = 'selected' value='Acme'>Acme</option>", b.PopulateOrganization(tenant, "acme"));
            // The markup must match exactly, spacing included, with the member's language selected
            // and the other listed after it.
            Assert.Equal("<option selected = 'selected' value='" + tenant + "'>English</option><option  value='" + (tenant + 1) + "'>Arabic</option>",
                MemberCommonBLL.Populateclientlanguage_static(tenant, member));
            Assert.Equal("Enquiry", b.GetMemberType(other).Rows[0]["meco_Type"]);
            // Unlike CheckDuplicateMobileNoNew, this check leaves no member out.
            Assert.True(MemberCommonBLL.CheckDuplicateMobileNo(tenant, "9100000001"));
            Assert.False(MemberCommonBLL.CheckDuplicateMobileNo(tenant, "9100000009"));
        }

        [Fact]
        public void PurchaseCheck_NeedsTheRequiredFieldsWhenTheUserMayEditProfiles()
        {
            DataTable fields = new DataTable();
            fields.Columns.Add("Section"); fields.Columns.Add("Field_Name");
            fields.Rows.Add("Contact_Info", "meco_MobileNo"); fields.Rows.Add("Personal_Info", "meco_FirstName");
            MemberCommonBLL b = new MemberCommonBLL();
            // Zoe has both required fields. Bob has no mobile, which fails only while the user may
            // edit profiles.
            Assert.True(b.Checkurl_NewPurchasePage(member, tenant, b.MemberCommon_All(member, tenant, Convert.ToString(user)), new DataView(fields)));
            Assert.False(b.Checkurl_NewPurchasePage(other, tenant, b.MemberCommon_All(other, tenant, Convert.ToString(user)), new DataView(fields)));
            // Without the edit right, the check no longer holds Bob back.
            Sql("UPDATE UserAccessTemplate SET Canthisusereditclientprofilepage = 0 WHERE UserId = @t + 2");
            Assert.True(b.Checkurl_NewPurchasePage(other, tenant, b.MemberCommon_All(other, tenant, Convert.ToString(user)), new DataView(fields)));
        }

        [Fact]
        public void PurchaseCheck_PassesACompleteMember_WhenNoContactFieldIsRequired()
        {
            DataTable fields = new DataTable();
            fields.Columns.Add("Section"); fields.Columns.Add("Field_Name");
            fields.Rows.Add("Personal_Info", "meco_FirstName");
            MemberCommonBLL b = new MemberCommonBLL();
            Assert.True(b.Checkurl_NewPurchasePage(member, tenant, b.MemberCommon_All(member, tenant, Convert.ToString(user)), new DataView(fields)));
        }

        [Fact]
        public void SearchIndex_TakesTheMember_AndARefusalIsLogged()
        {
            using (var server = new SearchServer.SearchServer(19211))
            {
                server.Start();
                string response = "";
                Assert.True(MemberCommonBLL.Elastic_MemberDataUpdate("members", member, ref response));
                Assert.Contains("\"result\":\"created\"", response);
                var doc = server.Document("members", Convert.ToString(member));
                Assert.Equal("Zoe", doc["meco_Firstname"]);
                Assert.Equal("Beta Club", doc["meco_homeclubtenantname"]);

                // Elasticsearch index names must be lower case, so "Members" is refused, and
                // response keeps the 400 reply that gets logged next.
                Assert.False(MemberCommonBLL.Elastic_MemberDataUpdate("Members", member, ref response));
                MemberCommonBLL.BLL_ElasticSearch_ErrorLog(member, response, "update");
                Assert.Contains("400", Convert.ToString(Scalar("SELECT response FROM ElasticSearch_ErrorLog WHERE MemberId = @t + 3 AND optType = 'update'")));

                string file = Path.Combine(Path.GetTempPath(), "bulk" + tenant + ".json");
                // Both ids go in one comma-separated push through the temporary file, which must
                // be gone afterwards.
                response = new MemberCommonBLL().GetDataForBulKPushByClientIds("http://127.0.0.1:19211/_bulk", "members", "POST", member + "," + other, file);
                Assert.Contains("\"errors\":false", response);
                // The bulk path writes the first name as meco_firstname, unlike the single
                // update's meco_Firstname.
                Assert.Equal("Bob", server.Document("members", Convert.ToString(other))["meco_firstname"]);
                // Bob has no club id, so his home club name comes back as his tenant's, Alpha.
                Assert.Equal("Alpha Club", server.Document("members", Convert.ToString(other))["meco_homeclubtenantname"]);
                Assert.False(File.Exists(file));
            }
        }
    }
}
