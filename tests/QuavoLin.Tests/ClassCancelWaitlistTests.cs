using System;
using System.Collections.Generic;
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
    /// The mobile API's class update cancelling a booking (status 3) not marked paid, on MariaDB: the cancel is
    /// saved and the waitlisted member moves into the freed place. A company (id = club, 31500000), its admin
    /// trainer (t + 1) and two members (t + 2, t + 3).
    /// </summary>
    public class ClassCancelWaitlistTests : IDisposable
    {
        const int tenant = 31500000, admin = tenant + 1, member = tenant + 2;

        public ClassCancelWaitlistTests()
        {
            Dispose();
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name, comp_Status) VALUES (@t, 'Fit Co', 1)");
            Sql("INSERT INTO tenant (tent_tenantId, tent_TenantName, tent_CompanyId, tent_Timezone, tent_status) VALUES (@t, 'Alpha Club', @t, 'UTC', 1)");
            Sql("INSERT INTO Users (UserId, UserName, User_Logon, CompanyId, user_status) VALUES (@t + 1, 'Ann Lee', 'ann', @t, 1)");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, User_appointmentsrights, CantakeAppointment, canusercreateedit_class, canusereditmaxbook_and_wait, ChangeStatusOfNoShow) VALUES (@t + 1, @t, 'edit anybody', 1, 1, 1, 1)");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t + 2, @t, 'Zoe', 'Hart'), (@t + 3, @t, 'Bob', 'Ray')");
            Sql("INSERT INTO Schedule_Purpose (PurposeName, TenantId, CompanyId, PurposeType, AllowRoomOverlapping, AllowTrainerOverlapping, MaxCapacity, MaxWaitList) VALUES ('Yoga', @t, @t, 'unpaid', 1, 1, 1, 1)");
        }

        public void Dispose()
        {
            foreach (string t in new[] { "ScheduleXref_Members WHERE TenantId = @t", "ScheduleXref_Users WHERE TenantId = @t", "Schedule_History WHERE TenantId = @t",
                "Schedule WHERE TenantId = @t", "Schedule_Purpose WHERE TenantId = @t", "gym_memberCommon WHERE meco_tenantId = @t", "UserAccessTemplate WHERE TenantId = @t",
                "Users WHERE UserId = @t + 1", "tenant WHERE tent_tenantId = @t", "Company WHERE comp_CompanyId = @t" })
                Sql("DELETE FROM " + t);
        }

        static object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        [Fact]
        public void ClassUpdate_CancelsAnUnpaidBooking_AndMovesTheWaitlistedMemberIn()
        {
            DateTime start = DateTime.UtcNow.Date.AddDays(3).AddHours(9);
            int purpose = Convert.ToInt32(Sql("SELECT PurposeId FROM Schedule_Purpose WHERE TenantId = @t"));
            ScheduleBLL b = new ScheduleBLL();
            b.TenantId = tenant; b.TenantName = "Alpha Club"; b.CompanyId = tenant; b.LoggedInUser = admin; b.LoggedInUserName = "ann";
            b.isapirequest = true; b.UserLanguage = "en-US"; b.TrackMode = "web"; b.ScheduleId = -1; b.HostUserId = admin; b.PurposeId = purpose; b.PurposeName = "Yoga";
            b.StartDate = start; b.EndDate = start.AddMinutes(45); b.IsSchedule = true; b.IsAllDay = false; b.IsMember = true;
            b.CreatedBy = admin; b.CreatedDate = DateTime.Now; b.RecordType = "Class"; b.MAXCapacity = 1; b.MAXWaitList = 1; b.ClassStatus = "";
            b.Description = "Slow flow";
            b.vGuid = Guid.NewGuid().ToString(); b.CommisionCalculationMode = "fixed";
            long xref;
            using (b.tran = DataProvider.GetTransaction()) { xref = b.Schedule_Insert(); b.tran.Commit(); }

            ClassModel c = new ClassModel { classid = xref, tenantid = tenant, purposeid = purpose, purposename = "Yoga", startdate = start, enddate = start.AddMinutes(45),
                trackmode = "app", roomname = "select", classstatus = "", classhosts = new List<ClassHosts> { new ClassHosts { hostid = admin } },
                classmembers = new List<ClassMembers> { new ClassMembers { memberid = member, statusid = 1 } },
                tenantadmin = new TenantAdmin { adminid = admin, adminlogon = "ann", tenantid = tenant, tenantname = "Alpha Club", tenanttimezone = "UTC", companyid = tenant } };
            Response r = ApiClass.AddMemberToClass(c);
            Assert.True(r.success, r.message);
            c.classmembers[0].memberid = member + 1;
            r = ApiClass.AddMemberToClass(c);
            Assert.True(r.success, r.message);
            Assert.Equal(member + ":1," + (member + 1) + ":6", Booked(xref));

            c.classmembers = new List<ClassMembers> { new ClassMembers { memberid = member, statusid = 3 } };
            r = ApiClass.AddMemberToClass(c);
            Assert.True(r.success, r.message);
            Assert.Equal(member + ":3," + (member + 1) + ":2", Booked(xref));
            Assert.Equal("Yoga", Sql("SELECT PurposeName FROM Schedule WHERE Xref_ScheduleId = " + xref));
            Assert.Equal("Slow flow", Sql("SELECT Description FROM Schedule WHERE Xref_ScheduleId = " + xref));
        }

        string Booked(long xref) { return Convert.ToString(Sql("SELECT GROUP_CONCAT(CONCAT(MemberId, ':', StatusId) ORDER BY MemberId) FROM ScheduleXref_Members WHERE Xref_ScheduleId = " + xref)); }
    }
}
