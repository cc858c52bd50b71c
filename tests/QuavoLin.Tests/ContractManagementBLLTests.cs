using System;
using System.Data;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// ContractManagementBLL's member-contract jobs on MariaDB, called as the back office's pages call
    /// them. Each test works on a tenant and member of its own, which it removes afterwards.
    /// </summary>
    public class ContractManagementBLLTests : IDisposable
    {
        readonly int tenant, member;
        static readonly Random rnd = new Random();

        public ContractManagementBLLTests()
        {
            // Tenants run from 2300000 to 2399999, and the member id is the tenant id.
            lock (rnd) tenant = 2300000 + rnd.Next(100000);
            member = tenant;
        }

        public void Dispose()
        {
            // Only member contracts are created here, so only they are removed.
            using (MySqlConnection c = DataProvider.GetConnection())
            {
                c.Open();
                MySqlCommand cmd = new MySqlCommand("DELETE FROM gym_membercontract WHERE Tenantid = @t", c);
                cmd.Parameters.AddWithValue("@t", tenant);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Creates the member's contract as the contract page does: one row of the contract's fields.</summary>
        DataTable Create(string price)
        {
            DataTable dt = new DataTable();
            foreach (string col in new[] { "MemberId", "Tenantid", "Contractid", "ProductId", "ContractPrice", "TotalOccurance", "CreatedBy" })
                dt.Columns.Add(col);
            foreach (string col in new[] { "ContractStartDate", "ContractEndDate", "NextInstallmentDate", "CreatedDate" })
                dt.Columns.Add(col, typeof(DateTime));
            DateTime start = DateTime.Today;
            // The contract is 12 months less a day, with the next installment a month after the
            // start.
            dt.Rows.Add(member, tenant, 7, 11, price, 12, 1, start, start.AddMonths(12).AddDays(-1), start.AddMonths(1), DateTime.Now);
            MySqlTransaction tran = DataProvider.GetTransaction();
            using (MySqlConnection c = tran.Connection)
            {
                // createContract returns the stored rows, including the new MemberContractid.
                DataTable made = ContractManagementBLL.createContract(dt, tran);
                tran.Commit();
                return made;
            }
        }

        /// <summary>
        /// The status passed is the one the caller saw. The cancel changes the contract only while
        /// it still has that status.
        /// </summary>
        int Cancel(MySqlTransaction tran, int contractId, string currentStatus)
        {
            return new ContractManagementBLL().CancelledcontractBLL(tran, new cancelcontract
            {
                Memberid = member, MemberContractId = contractId, CompanyId = 1, CurrentDate = DateTime.Today, ContractCurrentStatus = currentStatus
            });
        }

        [Fact]
        public void CreateContract_StoresTheMembersActiveContract()
        {
            DataRow made = (DataRow)Assert.Single(Create("1200.00").Rows);
            int id = Convert.ToInt32(made["MemberContractid"]);
            Assert.True(id > 0);

            DataRow listed = (DataRow)Assert.Single(ContractManagementBLL.getMemberContractDetailsBLL(member, tenant, null, true).Rows);
            Assert.Equal(id, Convert.ToInt32(listed["MemberContractid"]));
            Assert.Equal("active", listed["Status"]);
            Assert.Equal(1200m, Convert.ToDecimal(listed["ContractPrice"]));
            Assert.Equal(DateTime.Today.AddMonths(12).AddDays(-1), Convert.ToDateTime(listed["ContractEndDate"]));
        }

        [Fact]
        public void CancelContract_MovesTheContractFromActiveToCancelled()
        {
            int id = Convert.ToInt32(Create("900").Rows[0]["MemberContractid"]);

            MySqlTransaction tran = DataProvider.GetTransaction();
            using (MySqlConnection c = tran.Connection)
            {
                Assert.Equal(1, Cancel(tran, id, "active"));
                tran.Commit();
            }

            Assert.Empty(ContractManagementBLL.getMemberContractDetailsBLL(member, tenant, null, true).Rows);
            DataRow cancelled = (DataRow)Assert.Single(ContractManagementBLL.getMemberContractDetailsBLL(member, tenant, id, false).Rows);
            Assert.Equal("cancelled", cancelled["Status"]);
            // CancelledDate takes the CurrentDate given to the cancel.
            Assert.Equal(DateTime.Today, Convert.ToDateTime(cancelled["CancelledDate"]));
        }

        [Fact]
        public void CancelContract_WithoutTransaction_AndOnlyFromTheStatusTheCallerSaw()
        {
            int first = Convert.ToInt32(Create("900").Rows[0]["MemberContractid"]);
            int second = Convert.ToInt32(Create("500").Rows[0]["MemberContractid"]);

            // Wrong expected status: nothing changes. Right status: one change. Repeating it:
            // nothing, as the contract is now cancelled. A null transaction is accepted.
            Assert.Equal(0, Cancel(null, first, "cancelled"));
            Assert.Equal(1, Cancel(null, first, "active"));
            Assert.Equal(0, Cancel(null, first, "active"));
            // Cancelling one contract leaves the member's other contract active.
            Assert.Equal("active", ContractManagementBLL.getMemberContractDetailsBLL(member, tenant, second, null).Rows[0]["Status"]);

            // The cancel page finds the contract's tenant first: by contract, else by the member's latest.
            ContractManagementBLL bll = new ContractManagementBLL();
            Assert.Equal(tenant, bll.GetContractTenantidBLL(member, first));
            Assert.Equal(tenant, bll.GetContractTenantidBLL(member, 0));
            // A member with no contract gives tenant 0.
            Assert.Equal(0, bll.GetContractTenantidBLL(-member, 0));
        }
    }
}
