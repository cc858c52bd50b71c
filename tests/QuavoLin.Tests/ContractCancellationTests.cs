using System;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// ContractManagementBLL's cancellation, reactivation and termination of a member's contract on
    /// MariaDB, as the contract pages call them (building the parameters the procedures name). Each test
    /// works on a tenant of its own (ids 29500000-29999999 in tens; member ids from it), removed afterwards.
    /// </summary>
    public class ContractCancellationTests : IDisposable
    {
        static readonly Random rnd = new Random();
        readonly int tenant, member;
        readonly DateTime today = DateTime.Today;
        readonly ContractManagementBLL bll = new ContractManagementBLL();

        public ContractCancellationTests()
        {
            // Random is not thread-safe and xUnit may run test classes in parallel, hence the
            // lock. Tenant ids are 29500000 plus a multiple of ten, so they run to 29999990 and
            // never meet the collection tests' 29000000-29499990.
            lock (rnd) tenant = 29500000 + rnd.Next(50000) * 10;
            // The member id is the tenant id, so the cleanup's "MemberId = @t" removes exactly
            // this test's member rows.
            member = tenant;
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        public void Dispose()
        {
            // Children go before their parents. The freeze rows are reached only through their
            // product info, so they must be deleted before that product info.
            Sql("DELETE FROM gym_contractcancelrequest WHERE TenantId = @t");
            Sql("DELETE FROM gym_recurringbillingmembers WHERE MemberId = @t");
            Sql("DELETE FROM gym_prepaiddeposittransaction WHERE MemberId = @t");
            Sql("DELETE f FROM MemberProduct_Freeze f JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = f.MemberProductInfoId WHERE p.Mepi_tenantId = @t");
            Sql("DELETE FROM gym_memberproductinfo WHERE Mepi_tenantId = @t");
            Sql("DELETE FROM gym_membercontract WHERE Tenantid = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
        }

        /// <summary>
        /// The contract has 6 committed installments of 100. It started two months ago and ends in
        /// four. Only a cancelled one gets a CancelledDate, ten days back; the reactivation test's
        /// 10 days rests on that. LAST_INSERT_ID returns the new id from the same batch.
        /// </summary>
        int Contract(string status, DateTime next)
        {
            return Convert.ToInt32(Sql("INSERT INTO gym_membercontract (Tenantid, MemberId, Status, CommittedOccurance, NextInstallmentAmt, ContractStartDate, " +
                "ContractEndDate, NextInstallmentDate, CancelledDate) VALUES (@t, @t, @p0, 6, 100, @p1, @p2, @p3, @p4); SELECT LAST_INSERT_ID()",
                status, today.AddMonths(-2), today.AddMonths(4), next, status == "cancelled" ? (object)today.AddDays(-10) : DBNull.Value));
        }

        MySqlParameter[] Of(int contract, params object[] more)
        {
            return new[] { new MySqlParameter("@Memberid", member), new MySqlParameter("@Membercontractid", contract) }
                .Concat(Enumerable.Range(0, more.Length / 2).Select(i => new MySqlParameter((string)more[2 * i], more[2 * i + 1]))).ToArray();
        }

        /// <summary>
        /// Commit runs only if write returns. A throw leaves the work uncommitted when the
        /// connection is disposed.
        /// </summary>
        int InTransaction(Func<MySqlTransaction, int> write)
        {
            MySqlTransaction tran = DataProvider.GetTransaction();
            using (MySqlConnection c = tran.Connection)
            {
                int i = write(tran);
                tran.Commit();
                return i;
            }
        }

        /// <summary>
        /// The cancel date is 30 days after the request; the first test expects that date as
        /// CancelledDate once the request is processed.
        /// </summary>
        int Request(int contract)
        {
            return InTransaction(tran => bll.RequestforcancelcontractBLL(tran, Of(contract, "@Tenantid", tenant, "@Requestdate", today,
                "@Canceldate", today.AddDays(30), "@Reason", "Moving away", "@Createdby", 3)));
        }

        [Fact]
        public void CancelRequest_IsValidated_Charged_AdjustedWithTheDeposit_AndProcessed()
        {
            int id = Contract("active", today.AddDays(5));
            // Two billed installments give the InstallmentsBilled of 2 checked below.
            Sql("INSERT INTO gym_recurringbillingmembers (MemberContractId, MemberId, BillCreated, EffectiveDate) VALUES (@p0, @t, 1, @p1), (@p0, @t, 1, @p2)",
                id, today.AddMonths(-2), today.AddMonths(-1));
            Sql("INSERT INTO gym_prepaiddeposittransaction (TenantId, MemberId, TranType, Credit, MemberContractId) VALUES (@t, @t, 'credit', 500, @p0)", id);

            Assert.Equal(1, Convert.ToInt32(bll.validatecancelrequestBLL(Of(id)).Rows[0]["IsValid"]));
            // A second request is refused while this one is pending.
            Assert.Equal(1, Request(id));
            DataRow refused = bll.validatecancelrequestBLL(Of(id)).Rows[0];
            Assert.Equal(0, Convert.ToInt32(refused["IsValid"]));
            Assert.Equal("A cancel request is already pending", refused["Message"]);

            DataSet details = bll.GetMembercontractDetailsBLL(Of(id));
            Assert.Equal(2, Convert.ToInt32(details.Tables[0].Rows[0]["InstallmentsBilled"]));
            Assert.Equal("Moving away", ((DataRow)Assert.Single(details.Tables[1].Rows))["Reason"]);
            Assert.Single(bll.GetcancelrequestedcontractBLL(new[] { new MySqlParameter("@Tenantid", tenant), new MySqlParameter("@Status", "requested") }).Tables[0].Rows);

            // 400 equals the 4 of 6 committed installments not yet billed, at 100 each, against
            // the 500 deposit credit.
            Assert.Equal(400m, Convert.ToDecimal(bll.GetdepositamounttochargeBLL(Of(id)).Rows[0]["AmountToCharge"]));
            Assert.Equal(1, Convert.ToInt32(bll.ValidateCancelrequestisadjustedwithdepositBLL(Of(id)).Rows[0]["IsAdjusted"]));
            // Adjusting 450 against the 500 credit leaves the 50 balance checked next.
            Assert.Equal(1, InTransaction(tran => bll.UpdatecontractAdjustmentBLL(tran, member, id, 77, 450m)));
            DataRow deposit = bll.ValidateCancelrequestisadjustedwithdepositBLL(Of(id)).Rows[0];
            Assert.Equal(50m, Convert.ToDecimal(deposit["DepositBalance"]));
            Assert.Equal(0, Convert.ToInt32(deposit["IsAdjusted"]));

            // Processing cancels the contract as of the requested cancel date and marks the
            // request processed. Validation then refuses because the contract is no longer active.
            Assert.True(InTransaction(tran => bll.UpdatefinalprocessBLL(tran, Of(id, "@Updatedby", 3, "@CurrentDate", today))) > 0);
            Assert.Equal(today.AddDays(30), Convert.ToDateTime(Sql("SELECT CancelledDate FROM gym_membercontract WHERE MemberContractid = @p0 AND Status = 'cancelled'", id)));
            Assert.Equal("processed", Sql("SELECT Status FROM gym_contractcancelrequest WHERE MemberContractId = @p0", id));
            Assert.Equal("The contract is not active", bll.validatecancelrequestBLL(Of(id)).Rows[0]["Message"]);
        }

        [Fact]
        public void CancelRequest_CanBeWithdrawnOnce_AndAWithdrawnOneIsNotProcessed()
        {
            int id = Contract("active", today.AddDays(5));
            Request(id);
            Assert.Equal(1, InTransaction(tran => bll.CancelContractCancelrequestBLL(tran, Of(id, "@Updatedby", 3, "@CurrentDate", today))));
            // With nothing pending, a second withdrawal changes no row. Final processing likewise
            // finds nothing, and the contract stays active.
            Assert.Equal(0, InTransaction(tran => bll.CancelContractCancelrequestBLL(tran, Of(id, "@Updatedby", 3, "@CurrentDate", today))));
            Assert.Equal(0, InTransaction(tran => bll.UpdatefinalprocessBLL(tran, Of(id, "@Updatedby", 3, "@CurrentDate", today))));
            Assert.Equal("active", Sql("SELECT Status FROM gym_membercontract WHERE MemberContractid = @p0", id));
        }

        [Fact]
        public void BeforeCancel_TheAdvanceFreeAndFrozenPeriodsBeyondTheCycleDateAreListed()
        {
            // The cycle date is the next installment, five days ahead. Only the bill dated ten
            // days ahead lies beyond it; the one twenty days back does not.
            int id = Contract("active", today.AddDays(5));
            Sql("INSERT INTO gym_recurringbillingmembers (MemberContractId, MemberId, BillCreated, EffectiveDate) VALUES (@p0, @t, 1, @p1), (@p0, @t, 1, @p2)",
                id, today.AddDays(-20), today.AddDays(10));
            // Both products expire in 40 days. Only product 1, at amount 0, appears among the free
            // ones.
            Sql("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_MemberContractId, Mepi_ActualAmount, Mepi_ExpiryDate) " +
                "VALUES (@t, @t, 1, @p0, 0, @p1), (@t, @t, 2, @p0, 100, @p1)", id, today.AddDays(40));
            // The freeze runs from day 2 to day 12 and belongs to the paid product 2. It is found
            // through that product's info row.
            Sql("INSERT INTO MemberProduct_Freeze (MemberProductInfoId, TenantId, FreezFromDate, FreezToDate) SELECT Mepi_MemberProductInfoId, @t, @p0, @p1 " +
                "FROM gym_memberproductinfo WHERE Mepi_tenantId = @t AND Mepi_ProductID = 2", today.AddDays(2), today.AddDays(12));

            DataSet held = ContractManagementBLL.GetFutureAdvanceFreeFreezebeforecancelBLL(member, id, today);
            Assert.Equal(today.AddDays(10), Convert.ToDateTime(((DataRow)Assert.Single(held.Tables[0].Rows))["EffectiveDate"]));
            Assert.Equal(0m, Convert.ToDecimal(((DataRow)Assert.Single(held.Tables[1].Rows))["Mepi_ActualAmount"]));
            Assert.Single(held.Tables[2].Rows);
        }

        [Fact]
        public void CancelledContract_IsListed_AndReactivatedOnce_WithItsEndMovedByTheDaysItWasOff()
        {
            int id = Contract("cancelled", today.AddDays(-10));
            MySqlParameter[] list = { new MySqlParameter("@Tenantid", tenant) };
            Assert.Single(bll.GetCancelandreactivateBLL(list).Tables[0].Rows);

            // Days counts from the CancelledDate ten days back to the activation date. The new end
            // is the old end (four months on) plus those 10 days.
            DataRow period = bll.getPeriodforActivationcontractBLL(Of(id, "@Activationdate", today)).Tables[0].Rows[0];
            Assert.Equal(10, Convert.ToInt32(period["Days"]));
            Assert.Equal(today.AddMonths(4).AddDays(10), Convert.ToDateTime(period["NewEndDate"]));

            Assert.Equal(1, InTransaction(tran => bll.ReactivateContractBLL(tran, Of(id, "@Activationdate", today, "@Updatedby", 3))));
            // Once active, the contract no longer qualifies, so the second reactivation, the
            // listing and the period query all come back empty.
            Assert.Equal(0, InTransaction(tran => bll.ReactivateContractBLL(tran, Of(id, "@Activationdate", today, "@Updatedby", 3))));
            Assert.Equal(today.AddMonths(4).AddDays(10), Convert.ToDateTime(Sql("SELECT ContractEndDate FROM gym_membercontract WHERE MemberContractid = @p0 AND Status = 'active'", id)));
            Assert.Empty(bll.GetCancelandreactivateBLL(list).Tables[0].Rows);
            Assert.Empty(bll.getPeriodforActivationcontractBLL(Of(id, "@Activationdate", today)).Tables[0].Rows);
        }

        [Fact]
        public void Termination_TakesTheTenantsSetting_FindsTheOverdueContracts_AndTerminatesOnce()
        {
            // The tenant terminates after 2 months, and its company id is the tenant id.
            Sql("INSERT INTO tenant (tent_tenantId, tent_CompanyId, tent_ContractTerminationMonths) VALUES (@t, @t, 2)");
            // The overdue contract's next installment is three months back, past the 2 months; the
            // current one is due tomorrow.
            int overdue = Contract("active", today.AddMonths(-3)), current = Contract("active", today.AddDays(1));

            // The setting comes for every tenant, so it is filtered to this one. Single fails if
            // the tenant appears twice.
            DataRow setting = bll.GetTerminationsettinoftenantBLL().Select("Tenantid = " + tenant).Single();
            DataRow due = (DataRow)Assert.Single(bll.GetMemberForTerminationbll(Convert.ToInt32(setting["NoOfMonth"]), tenant).Rows);
            Assert.Equal(overdue, Convert.ToInt32(due["MemberContractid"]));

            cancelcontract ent = new cancelcontract { Memberid = Convert.ToInt32(due["Memberid"]), MemberContractId = overdue, CompanyId = Convert.ToInt32(due["CompanyId"]), CurrentDate = today };
            Assert.Equal(1, InTransaction(tran => bll.TerminateContractBLL(tran, ent)));
            // A terminated contract is not terminated again, and it leaves the overdue list.
            Assert.Equal(0, InTransaction(tran => bll.TerminateContractBLL(tran, ent)));
            Assert.Equal("terminated", Sql("SELECT Status FROM gym_membercontract WHERE MemberContractid = @p0", overdue));
            Assert.Empty(bll.GetMemberForTerminationbll(2, tenant).Rows);
        }
    }
}
