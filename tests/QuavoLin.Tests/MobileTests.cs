using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.CylaRio.Api;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;
using ApiAppointment = AldeRix.QuavoLin.Api.Appointment;
using ApiClass = AldeRix.QuavoLin.Api.Class;
using ApiCommon = AldeRix.QuavoLin.Api.Common;
using ApiCompany = AldeRix.QuavoLin.Api.Company;
using ApiProspect = AldeRix.QuavoLin.Api.Prospect;
using Malderix = AldeRix.QuavoLin.Malderix;
using ClassModel = AldeRix.CylaRio.Api.Class;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The owner's mobile dashboard (Malderix) and the members' mobile API (Api.*) on MariaDB: a company with
    /// one club (ids = tenant), its admin who is also a trainer, and two members.
    /// </summary>
    public class MobileTests : IDisposable
    {
        const int tenant = 21000600, admin = 21000601, member = 21000602, member2 = 21000603;
        int purpose;

        public MobileTests()
        {
            Dispose();
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name, comp_ShortName, comp_Status) VALUES (@t, 'Fit Co', 'FC', 1)");
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId, tent_Timezone, tent_AdminUserId) VALUES (@t, 'Alpha Club', @t, 'UTC', @t + 1)");
            Sql("INSERT INTO Users (UserId, UserName, User_Logon, CompanyId, user_password, user_status) VALUES (@t + 1, 'Ann Lee', 'ann', @t, 'pw', 1)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 1, @t, 1)");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, User_appointmentsrights, CantakeAppointment, canusercreateedit_class, canusereditmaxbook_and_wait, ChangeStatusOfNoShow) VALUES (@t + 1, @t, 'edit anybody', 1, 1, 1, 1)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_enquiryDate, meco_fbuserid) VALUES " +
                "(@t + 2, @t, 'Zoe', 'Hart', '9100000001', '2026-03-10', '555'), (@t + 3, @t, 'Bob', 'Ray', '9100000002', '2026-03-02', NULL)");
            Sql("INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_AppliedDate) VALUES (@t, 1, 100.40, '2026-03-10 09:00'), (@t, 2, 50, '2026-03-03 09:00'), (@t, 3, 70, '2026-02-27 09:00')");
            Sql("INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_Status, fol_NextDate) VALUES (@t, @t + 2, 'Closed', '2026-03-10'), (@t, @t + 3, 'Open', '2026-03-10'), (@t, @t + 3, 'Closed', '2026-03-04')");
            Sql("INSERT INTO Schedule_Purpose (PurposeName, TenantId, CompanyId, PurposeType, AllowRoomOverlapping, AllowTrainerOverlapping, MaxCapacity, MaxWaitList) VALUES ('Yoga', @t, @t, 'unpaid', 1, 1, 10, 2)");
            purpose = Convert.ToInt32(Scalar("SELECT PurposeId FROM Schedule_Purpose WHERE TenantId = @t"));
        }

        public void Dispose()
        {
            Sql("DELETE FROM AutoAppointmentWith WHERE tenantid = @t");
            Sql("DELETE FROM ScheduleXref_Members WHERE TenantId = @t");
            Sql("DELETE FROM ScheduleXref_Users WHERE TenantId = @t");
            Sql("DELETE FROM Schedule_History WHERE TenantId = @t");
            Sql("DELETE FROM Schedule WHERE TenantId = @t");
            Sql("DELETE FROM Schedule_Purpose WHERE TenantId = @t");
            Sql("DELETE FROM Api_Feedback WHERE Tenantid = @t");
            Sql("DELETE FROM Api_Log WHERE tenantid = @t");
            Sql("DELETE FROM API_TenantConfiguration WHERE Tenantid = @t");
            Sql("DELETE FROM Member_DeviceDetails WHERE tenantid = @t");
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM gym_billingpayment WHERE Bipy_tenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            Sql("DELETE FROM UserTenantAccessLink WHERE utal_tenantId = @t");
            Sql("DELETE FROM Users WHERE UserId = @t + 1");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
            Sql("DELETE FROM Company WHERE comp_CompanyId = @t");
        }

        static object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        static void Sql(string sql) { Scalar(sql); }

        static MySqlParameter[] Day() { return new[] { new MySqlParameter("@UserId", admin), new MySqlParameter("@CurrentDate", new DateTime(2026, 3, 10, 18, 0, 0)) }; }

        [Fact]
        public void Dashboard_CollectionsEnquiriesAndFollowupsOfTheDayAndMonth_AndTheLogin()
        {
            DataTable dt = null;
            string html = Malderix.GetCollection(Day(), ref dt);
            Assert.Contains(">Alpha Club</a>", html);
            Assert.Contains("<strong>100</strong>", html);
            Assert.Contains("<strong>150.4</strong>", html);
            html = Malderix.GetCollection_Tenantwise(new[] { new MySqlParameter("@TenantId", tenant), new MySqlParameter("@CurrentDate", new DateTime(2026, 2, 27)) }, ref dt);
            Assert.Contains("<strong>70</strong>", html);

            html = Malderix.GetEnquiry(Day());
            Assert.Contains("<strong>1</strong></td><td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>2</strong>", html);
            html = Malderix.GetTodayFollowup(Day());
            Assert.Contains("<strong>1</strong></td><td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  ><strong>1</strong>", html);
            html = Malderix.GetMontlyFollowup(Day());
            Assert.Contains("data-priority='1'><strong>2</strong></td>", html);

            Assert.Contains("You don't have permission", Malderix.GetEnquiry(new[] { new MySqlParameter("@UserId", admin + 100), new MySqlParameter("@CurrentDate", DateTime.Now) }));

            Func<string, bool> login = pw => Malderix.MLoginBLL(new[] { new MySqlParameter("@username", "ann"), new MySqlParameter("@companyid", tenant), new MySqlParameter("@password", pw) });
            Assert.True(login("pw"));
            Assert.False(login("bad"));
        }

        [Fact]
        public void AuthenticateRequest_AcceptsOnlyATenantsEnabledApiKey()
        {
            string key = null;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                IntegerationBLL.SavesettingtenantintegerationBLL(new APITenantCongig { CompanyID = tenant, Tenantid = tenant, Status = true, IntegerationTypeID = 1, CreatedDate = DateTime.Now, Createdby = admin }, tran, ref key);
                tran.Commit();
            }

            Assert.True(ApiCommon.AuthenticateRequest(new Authentication { authenticationkey = key }));
            Assert.False(ApiCommon.AuthenticateRequest(new Authentication { authenticationkey = "k" }));
        }

        [Fact]
        public void ApiCommonCompanyAndProspect_ReadAndWriteForTheApp()
        {
            DataRow a = Assert.Single(ApiCommon.TenantAdminDetails_Get(tenant).Rows.Cast<DataRow>());
            Assert.Equal("Ann Lee|Alpha Club", a["adminname"] + "|" + a["tenantname"]);
            Assert.Equal(1, ApiCommon.Trackmode_Update("gym_memberCommon", "meco_TrackMode", "app", "meco_Commonid = " + member));
            Assert.Equal("app", Scalar("SELECT meco_TrackMode FROM gym_memberCommon WHERE meco_Commonid = @t + 2"));
            Assert.True(ApiCommon.Api_Log(member, tenant, new DateTime(2026, 3, 10, 8, 0, 0), "UTC", "app", "2.1", "14", "phone", "X1", "{}") > 0);
            Assert.Equal("2.1", Scalar("SELECT appversion FROM Api_Log WHERE tenantid = @t AND memberid = @t + 2"));

            DataRow c = Assert.Single(ApiCompany.GetCompanyByCompanyId(tenant, null).Rows.Cast<DataRow>());
            Assert.Equal("Fit Co|FC", c["name"] + "|" + c["shortname"]);
            Assert.Empty(ApiCompany.GetCompanyByCompanyId(tenant, false).Rows);
            Assert.True(ApiCompany.StoreFeedbackDetails(new FeedBackModel { FeedbackByID = member, Tenantid = tenant, Companyid = tenant, FeedbackContent = "Great club", MobileNo = "9100000001" }) > 0);
            Assert.Equal("Great club", Scalar("SELECT FeedbackContent FROM Api_Feedback WHERE Tenantid = @t"));

            DataRow d = Assert.Single(ApiProspect.LinkMember_DeviceDetails_Insert(new DeviceDetailModel { mobileno = "9100000001", device = "android", tockenkey = "tok", tenantid = tenant, memberid = member }).Rows.Cast<DataRow>());
            Assert.Equal("tok", d["tockenkey"]);
            Assert.Equal("Zoe", Assert.Single(ApiProspect.MemberById_Get(member).Rows.Cast<DataRow>())["meco_FirstName"]);
            DataSet ds = ApiProspect.MemberByMobileNo_Get("9100000002", Convert.ToString(tenant));
            Assert.Equal("Bob", Assert.Single(ds.Tables[0].Rows.Cast<DataRow>())["meco_FirstName"]);
            Assert.Empty(ApiProspect.MemberByMobileNo_Get("9100000002", "1").Tables[0].Rows);
            Assert.Equal("777", Convert.ToString(Assert.Single(ApiProspect.MemberFbId_Update(new SaveFbIdModel { logmemberid = member2, fbid = 777 }).Rows.Cast<DataRow>())["meco_fbuserid"]));
        }

        /// <summary>A property of the anonymous answer the API gives.</summary>
        static object Prop(object o, string name) { return o.GetType().GetProperty(name).GetValue(o); }

        Appointment Booking(DateTime start)
        {
            return new Appointment { memberid = member, tenantid = tenant, startdate = start, enddate = start.AddHours(1), hostuserid = admin, purposeid = purpose,
                purposename = "Yoga", timezone = "UTC", comments = "", companyid = tenant, ismember = true, tenantname = "Alpha Club", userid = admin,
                userlogon = "ann", sessionowner = "manual", trackmode = "app", noofrecords = 10 };
        }

        [Fact]
        public void Appointment_IsRefusedWhenInvalid_BookedFromTheApp_AndListed()
        {
            DateTime start = DateTime.UtcNow.Date.AddDays(2).AddHours(10);
            Appointment bad = Booking(start);
            bad.memberid = 0; bad.enddate = start.AddDays(1);
            Assert.Equal(new[] { "memberid is invalid", "startdate and enddate should be the same day" }, ApiAppointment.Validate_Appointment_Create(bad));
            bad = Booking(start); bad.enddate = start.AddHours(-1);
            Assert.Contains("startdate cannot be greater than enddate", ApiAppointment.Validate_Appointment_Create(bad));
            Assert.Empty(ApiAppointment.Validate_Appointment_Create(Booking(start)));

            bad = Booking(start); bad.enddate = start;
            Assert.Equal("Start time needs to be less then end time.", Prop(ApiAppointment.CreateAppointmentMobels(bad), "message"));

            object r = ApiAppointment.CreateAppointmentMobels(Booking(start));
            Assert.True((bool)Prop(r, "result"), (string)Prop(r, "message"));
            long id = (long)Prop(r, "ScheduleId");
            Assert.Equal(Convert.ToString(member), Convert.ToString(Scalar("SELECT MemberId FROM ScheduleXref_Members WHERE Xref_ScheduleId = " + id)));

            Appointment auto = Booking(start.AddHours(3));
            auto.sessionowner = "auto";
            Assert.True((bool)Prop(ApiAppointment.CreateAppointmentMobels(auto), "result"));
            Assert.Equal(Convert.ToString(admin), Convert.ToString(Scalar("SELECT appointmentwithid FROM AutoAppointmentWith WHERE tenantid = @t AND purposeid = " + purpose)));

            Appointment list = Booking(DateTime.UtcNow.Date);
            DataRow row = ApiAppointment.GetMemberApointment(list).Rows[0];
            Assert.Equal(2, ApiAppointment.GetMemberApointment(list).Rows.Count);
            Assert.Equal(id, Convert.ToInt64(row["appointmentid"]));
            Assert.Equal("Yoga", row["purposename"]);
        }

        long CreateClass(DateTime start) { return TestDb.CreateClass(tenant, admin, purpose, start, 2); }

        ClassModel Join(long classid, DateTime start, params int[] members)
        {
            return new ClassModel { classid = classid, tenantid = tenant, purposeid = purpose, purposename = "Yoga", startdate = start, enddate = start.AddMinutes(45),
                trackmode = "app", roomname = "select", classmembers = members.Select(m => new ClassMembers { memberid = m, statusid = 1 }).ToList(),
                classhosts = new List<ClassHosts> { new ClassHosts { hostid = admin } },
                tenantadmin = new TenantAdmin { adminid = admin, adminlogon = "ann", tenantid = tenant, tenantname = "Alpha Club", tenanttimezone = "UTC", companyid = tenant } };
        }

        [Fact]
        public void Class_RefusalsBookingAndTheClubsAndMembersClasses()
        {
            DateTime start = DateTime.UtcNow.Date.AddDays(3).AddHours(9);
            long xref = CreateClass(start);

            Assert.Equal(new[] { "class not found", "memberid 21000602 appears 2 times", "memberid 21000602 appears 2 times" },
                ApiClass.Validate_AddMemberToClass_Create(Join(xref + 1000, start, member, member)));
            Assert.Equal(new[] { "classid is invalid", "at least one member is required" }, ApiClass.Validate_AddMemberToClass_Create(Join(0, start)));
            Assert.Empty(ApiClass.Validate_AddMemberToClass_Create(Join(xref, start, member)));

            Response r = ApiClass.AddMemberToClass(Join(xref, start, member, member2, member2 + 1));
            Assert.False(r.success);
            Assert.Equal("Can't add attendee more than class capacity 2", r.message);
            r = ApiClass.AddMemberToClass(Join(xref, start, member));
            Assert.True(r.success, r.message);
            Assert.Equal(Convert.ToString(member), Convert.ToString(Scalar("SELECT GROUP_CONCAT(MemberId) FROM ScheduleXref_Members WHERE Xref_ScheduleId = " + xref)));

            Assert.Equal("Zoe Hart", Assert.Single(ApiClass.AttendeesByClass_Get(xref).Rows.Cast<DataRow>())["membername"]);
            Assert.Equal(xref, Convert.ToInt64(Assert.Single(ApiClass.GetClubClassList(new ClubClassList { noofrecords = 5, tenantid = tenant, startdate = DateTime.UtcNow }).Rows.Cast<DataRow>())["xrefscheduleid"]));
            Assert.Equal(1, Convert.ToInt32(Assert.Single(ApiClass.GetClubClasses(member, 5, tenant, null).Rows.Cast<DataRow>())["memberstatus"]));
            Assert.Single(ApiClass.GetMemberClasses(member, 5, tenant, null).Rows);
            Assert.Empty(ApiClass.GetMemberClasses(member2, 5, tenant, null).Rows);
            Assert.Single(ApiClass.FBFriendsClasses_Get(new List<long> { 555 }, 5, tenant, DateTime.UtcNow).Rows);
        }
    }
}
