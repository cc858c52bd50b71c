using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.CylaRio.Api;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using Xunit;
using ApiClass = AldeRix.QuavoLin.Api.Class;
using ClassModel = AldeRix.CylaRio.Api.Class;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The mobile API's class update when the class already has members, and the centre filter by city, on
    /// MariaDB: a company (id = club, 31000300) in Muscat with a second club in Sohar, its admin trainer
    /// (t + 1) and three members (t + 2 .. t + 4).
    /// </summary>
    public class ClassBookingAndCityFilterTests : IDisposable
    {
        /// <summary>
        /// The three members are t + 2 .. t + 4 and Beta Club is t + 5, so its id meets no user or
        /// member.
        /// </summary>
        const int tenant = 31000300, admin = tenant + 1, member = tenant + 2;
        int purpose;

        public ClassBookingAndCityFilterTests()
        {
            // Ids are fixed, so rows left by an earlier run are removed first.
            Dispose();
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name, comp_Status) VALUES (@t, 'Fit Co', 1)");
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId, tent_Timezone, tent_City, tent_status) VALUES (@t, 'Alpha Club', @t, 'UTC', 'Muscat', 1), (@t + 5, 'Beta Club', @t, 'UTC', 'Sohar', 1)");
            Sql("INSERT INTO Users (UserId, UserName, User_Logon, CompanyId, user_status) VALUES (@t + 1, 'Ann Lee', 'ann', @t, 1)");
            Sql("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@t + 1, @t, 1), (@t + 1, @t + 5, 1)");
            // The admin may create, edit and book classes at Alpha only.
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, User_appointmentsrights, CantakeAppointment, canusercreateedit_class, canusereditmaxbook_and_wait, ChangeStatusOfNoShow) VALUES (@t + 1, @t, 'edit anybody', 1, 1, 1, 1)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t + 2, @t, 'Zoe', 'Hart'), (@t + 3, @t, 'Bob', 'Ray'), (@t + 4, @t, 'Hal', 'Ray')");
            // Capacity 10 and no waitlist, so every booking here gets a place.
            Sql("INSERT INTO Schedule_Purpose (PurposeName, TenantId, CompanyId, PurposeType, AllowRoomOverlapping, AllowTrainerOverlapping, MaxCapacity, MaxWaitList) VALUES ('Yoga', @t, @t, 'unpaid', 1, 1, 10, 0)");
            // The purpose id is assigned by the database and read back by tenant.
            purpose = Convert.ToInt32(Sql("SELECT PurposeId FROM Schedule_Purpose WHERE TenantId = @t"));
        }

        public void Dispose()
        {
            // Bookings, hosts and history go before their Schedule, the schedule before its
            // purpose, and clubs before the company.
            foreach (string t in new[] { "ScheduleXref_Members WHERE TenantId = @t", "ScheduleXref_Users WHERE TenantId = @t", "Schedule_History WHERE TenantId = @t",
                "Schedule WHERE TenantId = @t", "Schedule_Purpose WHERE TenantId = @t", "gym_memberCommon WHERE meco_tenantId = @t", "UserAccessTemplate WHERE TenantId = @t",
                "UserTenantAccessLink WHERE utal_userId = @t + 1", "Users WHERE UserId = @t + 1", "tenant WHERE tent_tenantId IN (@t, @t + 5)", "Company WHERE comp_CompanyId = @t" })
                Sql("DELETE FROM " + t);
        }

        static object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        /// <summary>
        /// Every member given is sent with the same status.
        /// </summary>
        ClassModel Join(long classid, DateTime start, byte status, params int[] members)
        {
            return new ClassModel { classid = classid, tenantid = tenant, purposeid = purpose, purposename = "Yoga", startdate = start, enddate = start.AddMinutes(45),
                trackmode = "app", roomname = "select", classmembers = members.Select(m => new ClassMembers { memberid = m, statusid = status }).ToList(),
                classhosts = new List<ClassHosts> { new ClassHosts { hostid = admin } },
                tenantadmin = new TenantAdmin { adminid = admin, adminlogon = "ann", tenantid = tenant, tenantname = "Alpha Club", tenanttimezone = "UTC", companyid = tenant } };
        }

        long CreateClass(DateTime start) { return TestDb.CreateClass(tenant, admin, purpose, start, 5); }

        /// <summary>
        /// Bookings as "memberId:statusId", in member order, joined by commas.
        /// </summary>
        string Booked(long xref) { return Convert.ToString(Sql("SELECT GROUP_CONCAT(CONCAT(MemberId, ':', StatusId) ORDER BY MemberId) FROM ScheduleXref_Members WHERE Xref_ScheduleId = " + xref)); }

        [Fact]
        public void ClassUpdate_BooksEachAddedMember_AndChangesAnExistingMembersStatus()
        {
            // Three days ahead at 09:00 UTC keeps the class in the future.
            DateTime start = DateTime.UtcNow.Date.AddDays(3).AddHours(9);
            long xref = CreateClass(start);
            Response r = ApiClass.AddMemberToClass(Join(xref, start, 1, member, member + 1));
            Assert.True(r.success, r.message);
            r = ApiClass.AddMemberToClass(Join(xref, start, 1, member + 2));
            Assert.True(r.success, r.message);
            Assert.Equal(member + ":1," + (member + 1) + ":1," + (member + 2) + ":1", Booked(xref));

            // Sending an already booked member again adds no second booking.
            r = ApiClass.AddMemberToClass(Join(xref, start, 1, member + 1));
            Assert.True(r.success, r.message);
            Assert.Equal(member + ":1," + (member + 1) + ":1," + (member + 2) + ":1", Booked(xref));

            // Paid bookings (no delayed payment to settle first); the request changes the first member's status.
            Sql("UPDATE ScheduleXref_Members SET MemberProductInfoId = 1 WHERE Xref_ScheduleId = " + xref);
            // Only the first member's status goes to 5; the others keep 1.
            ClassModel change = Join(xref, start, 5, member);
            change.classstatus = "";
            r = ApiClass.AddMemberToClass(change);
            Assert.True(r.success, r.message);
            Assert.Equal(member + ":5," + (member + 1) + ":1," + (member + 2) + ":1", Booked(xref));
        }

        [Fact]
        public void CentreFilter_TakesTheCityByName()
        {
            // The city goes by name, not by id; only Beta is in Sohar.
            var odata = new Dictionary<string, object> { { "companyid", tenant }, { "userId", admin }, { "tenantid", -1 }, { "Company_Status", "" }, { "Tenant_Status", "" },
                { "pagesorting", "" }, { "pagemode", "" }, { "PageIndex", 1 }, { "PageSize", 10 }, { "Purpose", "" },
                { "AccountManager", "-1" }, { "Country", "-1" }, { "City", "Sohar" }, { "Location", "-1" } };
            CenterSelection cs = new CenterSelection();
            Assert.Equal("Beta Club", Assert.Single(cs.CenterSearch_GetAccountManager(odata).Tables[0].Rows.Cast<DataRow>())["tent_TenantName"]);
            Assert.Equal("Beta Club", Assert.Single(cs.UsersCenter_GetAll(odata).Tables[0].Rows.Cast<DataRow>())["tent_TenantName"]);
            // Alpha is not in Sohar, so asking for Alpha under this city finds nothing.
            odata["tenantid"] = tenant;
            Assert.Empty(cs.CenterSearch_MCR(odata).Tables[0].Rows);
        }
    }
}
