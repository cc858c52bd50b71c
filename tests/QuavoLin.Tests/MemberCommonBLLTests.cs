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
    /// MemberCommonBLL's member-record jobs on MariaDB, called as the back office's member page calls
    /// them. Each test works on a tenant of its own (unique ids), which it removes afterwards.
    /// </summary>
    public class MemberCommonBLLTests : IDisposable
    {
        readonly int tenant, member, other, user;
        static readonly Random rnd = new Random();

        public MemberCommonBLLTests()
        {
            // One Random is shared by every test instance and Random is not thread-safe, hence the
            // lock.
            lock (rnd) tenant = 300000 + rnd.Next(300000);
            member = tenant; other = tenant + 1000000; user = tenant;
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@t, 'UTC')");
            Sql("INSERT INTO Users (UserId, UserName, UserLanguage) VALUES (@t, 'Desk', 'en-US')");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, Canthisusereditclientprofilepage) VALUES (@t, @t, 1)");
            // Ann is the member, referred by Bob, an enquiry of the same tenant. Reads resolve her
            // referrer to "Bob Ray".
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_Type, meco_ReferredBy) VALUES (@t, @t, 'Ann', 'Lee', '9000000001', 'Member', @t + 1000000), (@t + 1000000, @t, 'Bob', 'Ray', '9000000002', 'Enquiry', NULL)");
        }

        /// <summary>
        /// Rows that point at the member go before the member, and the user and tenant go last.
        /// </summary>
        public void Dispose()
        {
            Sql("DELETE FROM Member_Images WHERE TenantId = @t");
            Sql("DELETE FROM gym_enquiryhistory WHERE enhi_tenantId = @t");
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            Sql("DELETE FROM Users WHERE UserId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        void Sql(string sql) { Scalar(sql); }

        DataRow Read(int id)
        {
            // The user id goes in as text, and the row also carries that user's rights and
            // language. Null means no row, as for another tenant.
            DataTable dt = new MemberCommonBLL().MemberCommon_All(id, tenant, Convert.ToString(user));
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>The member page's profile form, filled as the page fills it before saving.</summary>
        MemberCommonBLL Profile()
        {
            MemberCommonBLL b = new MemberCommonBLL();
            b.meco_tenantid = tenant; b.TimeZone = "UTC"; b.meco_CreatedBy = Convert.ToString(user);
            b.meco_Firstname = "Anna"; b.meco_Lastname = "Lee-Park"; b.meco_MiddleName = "M";
            b.meco_MobileNo = "9000000009"; b.meco_Emailaddress = "anna@example.org"; b.meco_Gender = "F";
            // The birth date comes as text with a time, and only the date 1990-03-05 is kept.
            b.meco_DateOfBirth = "1990-03-05 14:20"; b.meco_EnquiryDate = new DateTime(2026, 1, 2);
            // An empty spouse name is the cleared field that the save stores as NULL.
            b.meco_Type = "Member"; b.meco_SpouseName = ""; b.meco_ReferredBy = other; b.meco_clientlanguage = 2;
            return b;
        }

        int Save(MemberCommonBLL b, int id)
        {
            // Without the commit the transaction rolls back on dispose, and the reads would not
            // see the save.
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // Returns the member id when the row was written, and 0 when the id does not
                // belong to the form's tenant.
                int r = b.Update_MemberCommon(tran, id);
                tran.Commit();
                return r;
            }
        }

        [Fact]
        public void ReadMember_GivesTheRecordWithReferrerAndTheUsersRights()
        {
            DataRow r = Read(member);

            Assert.Equal("Ann", r["FirstName"]);
            Assert.Equal("Lee", r["Lastname"]);
            Assert.Equal("9000000001", r["meco_MobileNo"]);
            Assert.Equal("Member", r["Type"]);
            Assert.Equal("Bob Ray", r["Referedby"]);
            Assert.Equal("1", Convert.ToString(r["CanEditRec"]));
            Assert.Equal("1", Convert.ToString(r["Changable"]));
            Assert.Equal("en-US", r["UserLanguage"]);
        }

        [Fact]
        public void ReadMember_OfAnotherTenantOrAfterAPurchase_IsHiddenOrLocked()
        {
            Assert.Empty(new MemberCommonBLL().MemberCommon_All(member, tenant + 1, Convert.ToString(user)).Rows);

            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID) VALUES (@t, @t, 1)");
            Sql("UPDATE UserAccessTemplate SET Canthisusereditclientprofilepage = 0 WHERE TenantId = @t");
            DataRow r = Read(member);
            Assert.Equal("0", Convert.ToString(r["Changable"]));
            Assert.Equal("0", Convert.ToString(r["CanEditRec"]));
        }

        [Fact]
        public void MemberDetails_GivesTheRecordAndTheAgeOnTheDay()
        {
            Sql("UPDATE gym_memberCommon SET meco_DateOfBirth = '1990-03-05' WHERE meco_Commonid = @t");

            // Born 1990-03-05 and asked on 2026-03-04, the day before the birthday, the age is 35,
            // not 36.
            DataTable dt = MemberCommonBLL.Get_MemberCommonDetails(member, Convert.ToString(tenant), new DateTime(2026, 3, 4, 18, 0, 0));

            DataRow r = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("Ann", r["meco_FirstName"]);
            Assert.Equal(35, Convert.ToInt32(r["meco_Age"]));
            Assert.Empty(MemberCommonBLL.Get_MemberCommonDetails(member, Convert.ToString(tenant + 1), DateTime.Now).Rows);
        }

        [Fact]
        public void SaveProfile_WritesTheFormToTheMember()
        {
            Assert.Equal(member, Save(Profile(), member));

            DataRow r = Read(member);
            Assert.Equal("Anna", r["meco_FirstName"]);
            Assert.Equal("Lee-Park", r["meco_LastName"]);
            Assert.Equal("M", r["meco_MiddleName"]);
            Assert.Equal("9000000009", r["meco_MobileNo"]);
            Assert.Equal("anna@example.org", r["meco_EmailAddress"]);
            Assert.Equal(new DateTime(1990, 3, 5), r["meco_DateOfBirth"]);
            Assert.Equal(new DateTime(2026, 1, 2), r["meco_EnrollmentDate"]);
            // The form's creator is what the update records as the updater.
            Assert.Equal(Convert.ToString(user), r["meco_UpdatedBy"]);
            Assert.Equal(2, Convert.ToInt32(r["meco_clientlanguage"]));
            Assert.Equal("Bob Ray", r["Referedby"]);
        }

        [Fact]
        public void SaveProfile_StoresClearedFieldsAsNull_AndLeavesAnotherTenantsMemberAlone()
        {
            Sql("UPDATE gym_memberCommon SET meco_SpouseName = 'Sam' WHERE meco_Commonid = @t");
            Save(Profile(), member);
            Assert.Equal(DBNull.Value, Read(member)["meco_SpouseName"]);

            MemberCommonBLL b = Profile();
            // Bob belongs to tenant, not tenant + 1, so this save must touch nothing and return 0.
            b.meco_tenantid = tenant + 1;
            Assert.Equal(0, Save(b, other));
            Assert.Equal("Bob", Read(other)["meco_FirstName"]);
        }

        [Fact]
        public void NewEnquiry_CreatesTheClientWithFollowupAndHistory()
        {
            MemberCommonBLL b = Profile();
            b.meco_Source = "Walk-in"; b.meco_EnquiryType = "Membership"; b.meco_Status = "Enquiry"; b.meco_CreatedDate = DateTimeOffset.Now;
            b.followuptype = "Call"; b.followupstatus = "Open"; b.callcomments = "Wants yoga"; b.nextfollowupdate = new DateTime(2026, 1, 5);
            // A marital status of "0" is read back as NULL.
            b.assignto = Convert.ToString(user); b.FollowupRequired = true; b.contactype = "Phone"; b.meco_maritalstatus = "0";

            int id;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // The history row needs the id SaveEnquiry returns, so it comes second, in the
                // same transaction.
                id = b.SaveEnquiry(tran);
                b.SaveEnquiryHistory(tran, id);
                tran.Commit();
            }

            DataRow r = Read(id);
            Assert.Equal("Anna", r["FirstName"]);
            Assert.Equal("9000000009", r["meco_MobileNo"]);
            Assert.Equal(new DateTime(2026, 1, 2), r["meco_enquiryDate"]);
            Assert.Equal("1", Convert.ToString(r["FollowupReq"]));
            Assert.Equal("Phone", r["meco_contactype"]);
            Assert.Equal(DBNull.Value, r["meco_maritalstatus"]);
            // user has the tenant's id, so @t also matches the follow-up's assignee.
            Assert.Equal("Wants yoga", Scalar("SELECT fol_Comments FROM gym_followup WHERE fol_TenantId = @t AND fol_MemberId = " + id + " AND fol_AssignTo = @t"));
            Assert.Equal("Walk-in", Scalar("SELECT enhi_Source FROM gym_enquiryhistory WHERE enhi_tenantId = @t AND enhi_commonId = " + id));
        }

        [Fact]
        public void DuplicateMobile_IsAnotherMembersNumberOnly()
        {
            // The member passed is left out of the check. Bob's number counts as a duplicate,
            // Ann's own does not, and no number counts across tenants.
            Assert.True(MemberCommonBLL.CheckDuplicateMobileNoNew(tenant, "9000000002", Convert.ToString(member)));
            Assert.False(MemberCommonBLL.CheckDuplicateMobileNoNew(tenant, "9000000001", Convert.ToString(member)));
            Assert.False(MemberCommonBLL.CheckDuplicateMobileNoNew(tenant + 1, "9000000002", Convert.ToString(member)));
        }

        [Fact]
        public void ChangePhoto_RecordsTheUploadAtTheClubsTimeAsTheMembersPhoto()
        {
            MemberCommonBLL b = new MemberCommonBLL();
            b.ImageExtension = ".jpg"; b.meco_CreatedBy = Convert.ToString(user); b.meco_tenantid = tenant;

            long id = b.SavePhoto(member);

            Assert.True(id > 0);
            Assert.Equal(".jpg", Scalar("SELECT ImageExtension FROM Member_Images WHERE ImageId = " + id + " AND MemberId = @t AND TenantId = @t"));
            DateTime at = Convert.ToDateTime(Scalar("SELECT UploadedDate FROM Member_Images WHERE ImageId = " + id));
            // The tenant's zone is UTC, so the upload time must sit near UtcNow. Two minutes
            // either way allows for the run.
            Assert.InRange(at, DateTime.UtcNow.AddMinutes(-2), DateTime.UtcNow.AddMinutes(2));
            Assert.Equal(".jpg", Read(member)["meco_ImageExtension"]);
        }
    }
}
