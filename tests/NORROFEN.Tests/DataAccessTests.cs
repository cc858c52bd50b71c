using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using Xunit;

namespace NORROFEN.Tests
{
    /// <summary>
    /// The data layer's SqlHelper call forms on MariaDB, each through the 007 DAL method that uses it.
    /// Every test works on its own tenant id and deletes its rows afterwards.
    /// </summary>
    public class DataAccessTests : IDisposable
    {
        /// <summary>
        /// Next's upper bound is exclusive. A tenant of 100000000 or more, seeded per instance,
        /// keeps concurrent tests and runs off each other's rows.
        /// </summary>
        private readonly int tenant = new Random(Guid.NewGuid().GetHashCode()).Next(100000000, int.MaxValue);

        /// <summary>
        /// xUnit makes a new instance per test, so this runs after each test and deletes only this
        /// tenant's rows.
        /// </summary>
        public void Dispose()
        {
            Sql("DELETE FROM gym_Parameters WHERE PRM_TenantID = @t");
            Sql("DELETE FROM autoassign_bytype WHERE TenantID = @t");
            Sql("DELETE FROM Ac_MemberProduct_Freeze WHERE tenantId = @t");
        }

        private object Sql(string text, params object[] values)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                con.Open();
                MySqlCommand cmd = new MySqlCommand(text, con);
                cmd.Parameters.AddWithValue("@t", tenant);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@v" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        private void AddParameter(string cls, string value, string text, string status)
        {
            Sql("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, PRM_TEXT, prm_Status, PRM_TenantID) VALUES (@v0, @v1, @v2, @v3, @t)", cls, value, text, status);
        }

        private int SetAssignee(int userid, bool commit)
        {
            // The test owns this transaction. It commits or rolls back, then closes the connection
            // itself.
            MySqlTransaction tran = DataProvider.GetTransaction();
            MySqlParameter[] p =
            {
                new MySqlParameter("@CompanyID", 1), new MySqlParameter("@TenantID", tenant),
                new MySqlParameter("@UserID", userid), new MySqlParameter("@FollowupType", "Enquiry"),
                new MySqlParameter("@CreatedBy", 7), new MySqlParameter("@CreatedDate", DateTime.Now),
                new MySqlParameter("@Type", "Followup")
            };
            int rows = Helper.FunSetAutoAssignee_ByType(tran, p);
            if (commit) tran.Commit(); else tran.Rollback();
            tran.Connection.Close();
            return rows;
        }

        private int GetAssignee()
        {
            MySqlParameter[] p =
            {
                new MySqlParameter("@TenantID", tenant), new MySqlParameter("@FollowupType", "Enquiry"),
                new MySqlParameter("@MemberID", 5), new MySqlParameter("@AssignToUser", 0)
            };
            // The helper returns the value read back from this output parameter.
            p[3].Direction = ParameterDirection.Output;
            return Helper.FunGetAutoAssigneeID_Followup(p);
        }

        [Fact]
        public void NamedParameters_InTransaction_OutputParameterIsReadBack()
        {
            // No assignee gives 0. Setting one writes 1 row, after which 41 is read back.
            Assert.Equal(0, GetAssignee());
            Assert.Equal(1, SetAssignee(41, commit: true));
            Assert.Equal(41, GetAssignee());
        }

        [Fact]
        public void RolledBackTransaction_LeavesEarlierAssignee()
        {
            SetAssignee(41, commit: true);
            // The rolled-back 42 must not replace the committed 41.
            SetAssignee(42, commit: false);
            Assert.Equal(41, GetAssignee());
        }

        [Fact]
        public void RolledBackTransaction_LeavesFreezeStatus()
        {
            // Id and tenantId are both the tenant, so the row can be found by Id = @t.
            Sql("INSERT INTO Ac_MemberProduct_Freeze (Id, tenantId, Status) VALUES (@t, @t, 'scheduled')");
            MySqlTransaction tran = DataProvider.GetTransaction();
            MySqlParameter[] p =
            {
                new MySqlParameter("prfr_Id", tenant), new MySqlParameter("prfr_tenantId", tenant),
                new MySqlParameter("prfr_Status", "Cancelled"), new MySqlParameter("prfr_Comments", "back early"),
                new MySqlParameter("prfr_FreezToDate", DateTime.Today), new MySqlParameter("prfr_FreezFromDate", DateTime.Today)
            };
            FreezeDAL.MemberProduct_Freeze_Status_update(tran, p);
            tran.Rollback();
            tran.Connection.Close();
            Assert.Equal("scheduled", Sql("SELECT Status FROM Ac_MemberProduct_Freeze WHERE Id = @t"));
        }

        [Fact]
        public void GiftVoucher_OneCharacterId_IsInvalid()
        {
            // A one-character id fails validation. The reply is "~@@~"-separated: text, "error",
            // -1.
            Assert.Equal("Invalid GV Id.~@@~error~@@~-1", PaymentSQL.getgiftvoucher("7", "100", tenant, "UTC"));
        }

        [Fact]
        public void PositionalValues_ReturnEveryListedClassOfTheTenant()
        {
            AddParameter("MailParam", "desk@gym.test", "fromid", "Active");
            AddParameter("AutoEmailReceipt", "yes", "auto", "Inactive");
            // "Other" is not listed, so it is left out. The inactive AutoEmailReceipt row is still
            // returned, in the listed order.
            AddParameter("Other", "x", "x", "Active");

            DataTable dt = MemberCommonDAL.gymparam_getall("MailParam,AutoEmailReceipt", tenant.ToString()).Tables[0];

            Assert.Equal(new[] { "MailParam", "AutoEmailReceipt" }, new[] { dt.Rows[0]["PRM_Class"], dt.Rows[1]["PRM_Class"] });
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("desk@gym.test", dt.Rows[0]["prm_value"]);
        }

        [Fact]
        public void Reader_OverConnectionString_ReadsTheRows()
        {
            AddParameter("MailParam", "desk@gym.test", "fromid", "Active");
            List<string> texts = new List<string>();
            MySqlDataReader dr = MemberCommonDAL.Gymparam_Getall_Reader("MailParam", tenant);
            while (dr.Read())
                texts.Add(Convert.ToString(dr["PRM_TEXT"]));
            // The reader keeps its connection busy until it is closed.
            dr.Close();

            Assert.Equal(new[] { "fromid" }, texts);
        }

        [Fact]
        public void CommandText_GymParameter_BlankRowFirst_ActiveRowsCleaned()
        {
            // The padded class, CR/LF in the value and tab in the text must come back trimmed and
            // cleaned. The inactive Card row is dropped, and a trailing space in the class asked
            // for still matches.
            AddParameter(" PayMode ", "Cash\r\n", "Ca\tsh", "Active");
            AddParameter("PayMode", "Card", "Card", "Inactive");

            DataTable withBlank = Helper.get_gymParameter("PayMode ", true, tenant.ToString());
            DataTable plain = Helper.get_gymParameter("PayMode", false, tenant.ToString());

            Assert.Equal(2, withBlank.Rows.Count);
            // With the blank flag set, a "Select" row comes first, so 1 active row gives 2.
            Assert.Equal("Select", withBlank.Rows[0]["PRM_TEXT"]);
            Assert.Equal("Cash", withBlank.Rows[1]["PRM_value"]);
            Assert.Equal("Cash", withBlank.Rows[1]["PRM_TEXT"]);
            Assert.Single(plain.Rows);
        }
    }
}
