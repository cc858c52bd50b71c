using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>
    /// The kiosk's local database as 001 App.CheckifDbExist leaves it: the DB folder exists and the
    /// database opens (the Jet stand-in creates it from DbTemplate\AccessControl_V2.sql). Each test
    /// works on its own member/user ids, so runs and other tests do not meet.
    /// </summary>
    public static class LocalDb
    {
        private static int lastId = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond % 1000000000);

        static LocalDb()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Common.Common.getOleDbConnection().DataSource));
        }

        public static int NewId()
        {
            return Interlocked.Increment(ref lastId);
        }

        public static DataTable Query(string sql)
        {
            return Common.Common.oleDbExecuteDataSet(sql, null);
        }

        /// <summary>A membership as the server sends it in a sync, written by the kiosk's own writer.</summary>
        public static Ac_AccessVerification Membership(int memberid, DateTime from, DateTime to, string status = "1", string sessionType = "Days", int useable = 30, int used = 0, string slotFrom = "00:00", string slotTo = "23:59")
        {
            Ac_AccessVerification av = new Ac_AccessVerification
            {
                AccessVerficationCustomerId = NewId(), Tenantid = 1, CompanyId = 1, MemberID = memberid, MemberName = "Member " + memberid,
                ProductId = 11, ProductName = "Gym Monthly", ProductType = 7, ProductTypeName = "Gym", MemberProductInfoId = NewId(),
                ValidFrom = from, ValidTo = to, Status = status, SessionType = sessionType, UseableDays = useable, UsedDays = used,
                TimingFrom1 = slotFrom, TimingsTo1 = slotTo, TimingFrom2 = "", TimingsTo2 = "", TimingFrom3 = "", TimingsTo3 = "", TimingFrom4 = "", TimingsTo4 = "", TimingFrom5 = "", TimingsTo5 = "",
                BasePrty1 = 0, BasePrty2 = 0, BasePrty3 = 0, CreatedDate = from, Updateddate = from, SessionOwnerName = "", Min_Freezing_day = 7, Max_Freezing_day = 30,
            };
            new AccessControl_V2_Wrapper().Ac_AccessVerification_WritetoClient(new List<Ac_AccessVerification> { av });
            return av;
        }

        /// <summary>A member enrolment as a sync sends it, written by the kiosk's own writer.</summary>
        public static Ac_MemberEnrollment Member(int memberid, byte[] template, string status = "Active")
        {
            Ac_MemberEnrollment m = new Ac_MemberEnrollment
            {
                MemberEnrollmentID = memberid, Tenantid = ApplicationVariables.TenantId, MemberId = memberid, MemberName = "Member " + memberid, MemberImagePath = "",
                MemberEnrollmentKey = "M" + memberid, MemberEnrollmentKey_new = memberid.ToString(), MemberType = "Member", Meco_Status = status, Template = template,
                RegistrationToTenantid = ApplicationVariables.TenantId, Sync_Type = "Sync", ClientRepName = "", PersonalizedMessage = "Welcome",
            };
            new AccessControl_V2_Wrapper().Ac_MemberEnrollment_WritetoClient(new List<Ac_MemberEnrollment> { m });
            return m;
        }

        /// <summary>A staff user as a sync sends it, written by the kiosk's own writer.</summary>
        public static AC_Users Staff(int userid, byte[] template, bool active = true)
        {
            AC_Users u = new AC_Users
            {
                UserId = userid, TenantId = ApplicationVariables.TenantId, CompanyId = 1, UserName = "Staff " + userid, FirstName = "Staff", LastName = userid.ToString(), Logon = "s" + userid,
                EmployeeEnrollmentKey = "E" + userid, EmployeeEnrollmentKey_new = userid, Status = active, Template = template, EmployeeImagePath = "", Department = "Floor", Designation = "Trainer",
                shiftId = "1", shiftName = "Morning", subShiftID = "1", subShiftName = "Early", Sync_Type = "Sync",
            };
            new AccessControl_V2_Wrapper().Ac_Users_WritetoClient(new List<AC_Users> { u });
            return u;
        }
    }
}
