using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using DataProvider = AldeRix.VelneVik.DataProvider;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The member page's basic-info block on MariaDB: the member with his running membership, his follow-ups,
    /// his appointments and the update of an appointment's status.
    /// </summary>
    public class BasicInfoBlockTests : IDisposable
    {
        const int tenant = 21000400;

        public BasicInfoBlockTests()
        {
            Dispose();
            Sql("INSERT INTO tenant (tent_tenantId, tent_Timezone) VALUES (@t, 'UTC')");
            Sql("INSERT INTO Users (UserId, UserName) VALUES (@t, 'Tom Coach')");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_Type, meco_DateOfBirth) VALUES (@t, @t, 'Ann', 'Lee', '9000000001', 'Member', '1990-01-01')");
            Sql("INSERT INTO gym_product (prod_Id, prod_name) VALUES (@t, 'Gold 12M')");
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_Status) VALUES " +
                "(@t, @t, @t, UTC_DATE() - INTERVAL 10 DAY, UTC_DATE() + INTERVAL 20 DAY, 1), (@t, @t, @t, '2020-01-01', '2020-12-31', 0)");
            Sql("INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_Type, fol_Status, fol_Comments, fol_NextDate, fol_AssignTo) VALUES " +
                "(@t, @t, 'Call', 'Open', 'Renewal talk', UTC_DATE() + INTERVAL 2 DAY, @t), (@t, @t, 'Call', 'Closed', 'Done', UTC_DATE(), @t)");
            Sql("INSERT INTO Schedule (Xref_ScheduleId, TenantId, HostUserId, StartDate, EndDate) VALUES (@t, @t, @t, UTC_DATE() + INTERVAL 1 DAY + INTERVAL 9 HOUR, UTC_DATE() + INTERVAL 1 DAY + INTERVAL 10 HOUR)");
            Sql("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, MemberId, TenantId, PurposeName, StatusId, StartDate, EndDate) VALUES (@t, @t, @t, 'PT', 1, UTC_DATE() + INTERVAL 1 DAY + INTERVAL 9 HOUR, UTC_DATE() + INTERVAL 1 DAY + INTERVAL 10 HOUR)");
        }

        public void Dispose()
        {
            Sql("DELETE FROM ScheduleXref_Members WHERE TenantId = @t");
            Sql("DELETE FROM Schedule WHERE TenantId = @t");
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            Sql("DELETE FROM gym_product WHERE prod_Id = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM Users WHERE UserId = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        static object Scalar(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        static void Sql(string sql) { Scalar(sql); }

        static Dictionary<string, object> Member() { return new Dictionary<string, object> { { "memberid", tenant }, { "tenantid", tenant }, { "todaysdate", DateTime.UtcNow.ToString("yyyy-MM-dd") } }; }

        [Fact]
        public void Block_GivesTheMemberWithHisMembershipFollowupsAndAppointments()
        {
            DataTable dt = null; ErrorCodes error;
            BasicInfoBlock b = new BasicInfoBlock();
            DataRow r = Assert.Single(b.ClientBasicInfo(Member(), ref dt, out error).Rows.Cast<DataRow>());
            Assert.Equal("Gold 12M", r["prod_name"]);
            Assert.Equal(20, Convert.ToInt32(r["DaysLeft"]));

            DataSet ds = b.Data_for_Basicinfoblock(Member(), ref dt, out error);
            Assert.Equal(4, ds.Tables.Count);
            Assert.Equal(1, Convert.ToInt32(Assert.Single(ds.Tables[1].Rows.Cast<DataRow>())["Mepi_Status"]));

            DataRow f = Assert.Single(b.ClientBasicInfo_followup(Member(), ref dt, out error).Rows.Cast<DataRow>());
            Assert.Equal("Renewal talk|Tom Coach", f["fol_Comments"] + "|" + f["AssignToName"]);
            DataRow a = Assert.Single(b.ClientBasicInfo_appointment(Member(), ref dt, out error).Rows.Cast<DataRow>());
            Assert.Equal("PT|No Action|Tom Coach", a["PurposeName"] + "|" + a["StatusName"] + "|" + a["HostName"]);
            Assert.Equal(7, b.appointment_status(ref dt, out error).Rows.Count);
        }

        [Fact]
        public void StatusUpdate_WritesTheMembersStatusAndReason()
        {
            ErrorCodes error; int n;
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                n = new BasicInfoBlock().Appointment_StatusUpdate(tran, new Dictionary<string, object> { { "scheduleid", tenant }, { "memberid", tenant },
                    { "statusid", 3 }, { "updatedby", tenant }, { "reason", "Sick" } }, out error);
                tran.Commit();
            }
            Assert.Equal(1, n);
            Assert.Equal("3|Sick", Scalar("SELECT CONCAT(StatusId, '|', Reason) FROM ScheduleXref_Members WHERE TenantId = @t"));
        }
    }
}
