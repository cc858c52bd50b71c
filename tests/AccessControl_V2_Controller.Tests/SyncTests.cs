using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using Xunit;

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>
    /// The kiosk's jobs against the service, called as 001's pages call them, on data set up
    /// on MariaDB and read back from the kiosk's local database.
    /// </summary>
    [Collection("server")]
    public class SyncTests
    {
        private readonly Server server;
        private readonly AC_ProxyContainer proxy = AC_ProxyContainer.GetInstance();

        public SyncTests(Server server)
        {
            this.server = server;
            ApplicationVariables.TenantId = server.TenantId;
            ApplicationVariables.MachineId = server.MachineId;
            ApplicationVariables.MachineKey = server.MachineKey;
            ApplicationVariables.AuthGroupId = 1;
            ApplicationVariables.ServerDateTime = DateTime.Today.AddHours(13);
        }

        /// <summary>A member with one product on the server, as the back office leaves them.</summary>
        private int ServerMember(string status = "1", int validFromDays = -10, int tenant = 0)
        {
            int member = LocalDb.NewId();
            tenant = tenant == 0 ? server.TenantId : tenant;
            Server.Exec("INSERT INTO Ac_MemberEnrollment (Tenantid, MemberId, MemberName, MemberEnrollmentKey, MemberEnrollmentKey_new, AuthGroupid, Template, RegistrationToTenantid, MemberType, Meco_Status, PersonalizedMessage, EventId) " +
                "VALUES (@p0, @p1, @p2, @p3, @p1, 1, @p4, @p0, 'Member', 'Active', 'Welcome', NEXTVAL(ac_eventid_seq))", tenant, member, "Member " + member, "K" + member, new byte[] { 7, 7, (byte)member });
            Server.Exec("INSERT INTO Ac_AccessVerificationCustomer (Tenantid, CompanyId, MemberID, MemberName, ProductId, ProductName, ValidFrom, ValidTo, ProductType, ProductTypeName, SessionType, Status, MemberProductInfoId, " +
                "TimingFrom1, TimingsTo1, TimingFrom2, TimingsTo2, TimingFrom3, TimingsTo3, TimingFrom4, TimingsTo4, TimingFrom5, TimingsTo5, UseableDays, UsedDays, Min_Freezing_day, Max_Freezing_day, BasePrty1, BasePrty2, BasePrty3, SessionOwnerName, CreatedDate, Updateddate, EventId) " +
                "VALUES (@p0, 1, @p1, @p2, 11, 'Gym Monthly', @p3, @p4, 7, 'Gym', 'Days', @p5, @p1, '00:00', '23:59', '', '', '', '', '', '', '', '', 30, 0, 7, 30, 0, 0, 0, '', @p3, @p3, NEXTVAL(ac_eventid_seq))",
                tenant, member, "Member " + member, DateTime.Today.AddDays(validFromDays), DateTime.Today.AddDays(validFromDays + 30), status);
            return member;
        }

        private static DataRow Local(string table, int member)
        {
            DataTable dt = LocalDb.Query("SELECT * FROM " + table + " WHERE MemberId = " + member);
            return dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>Each job runs on a thread of its own, as 001's pages start them.</summary>
        private static void OnThread(ThreadStart job)
        {
            Thread thrd = new Thread(job);
            thrd.Start();
            thrd.Join();
        }

        /// <summary>tenants_setup: ConnectMachineInThread on a thread, the answer through ConnectMachineComplete.</summary>
        private Ac_AuthMachineTenantConfig Connect(string machineKey)
        {
            Ac_AuthMachineTenantConfig answer = null;
            AC_ProxyContainer.EventHandlerConnectMachine handler = c => answer = c;
            proxy.ConnectMachineComplete += handler;
            OnThread(delegate () { proxy.ConnectMachineInThread(new Ac_AuthMachineTenantConfig { TenantId = server.TenantId, MachineKey = machineKey }); });
            proxy.ConnectMachineComplete -= handler;
            return answer;
        }

        [Fact]
        public void AnUnknownMachineKeyGivesNullAndAKeyInUseIsFlaggedUsed()
        {
            Assert.Null(Connect(Guid.NewGuid().ToString("N")));

            string usedKey = Guid.NewGuid().ToString("N");
            Server.Exec("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, MachineKey, TenantName, AuthGroupId, Status, Used) VALUES (@p0, @p1, 'Club', 1, 1, 1)", server.TenantId, usedKey);
            Assert.True(Connect(usedKey).Used);
        }

        [Fact]
        public void RegisteredMachineTakesTheFullSyncDownAndLeavesItsPositionMarkers()
        {
            int member = ServerMember();
            int user = LocalDb.NewId();
            Server.Exec("INSERT INTO Ac_Users (UserId, TenantId, CompanyId, FirstName, LastName, UserName, Logon, Status, EmployeeEnrollmentKey, EmployeeEnrollmentKey_new, Role, EventId) " +
                "VALUES (@p0, @p1, 1, 'Staff', 'One', 'staff1', @p2, 1, @p2, @p0, 2, NEXTVAL(ac_eventid_seq))", user, server.TenantId, "E" + user);

            // tenants_setup: a fresh key registers, then Subsequent_Sync runs on a thread and ends with SubsequentSync_Complete.
            Ac_AuthMachineTenantConfig config = Connect(server.MachineKey);
            Assert.Equal(server.MachineId, config.MachineId);
            Assert.False(config.Used);
            string message = null;
            AC_ProxyContainer.SubsequentSync_EventHandler handler = m => message = m;
            proxy.SubsequentSync_Complete += handler;
            OnThread(delegate () { proxy.Subsequent_Sync(config.TenantId, config.MachineId, config.MachineKey, null, new PrgressStatus()); });
            proxy.SubsequentSync_Complete -= handler;
            new AccessControl_V2_Wrapper().Update_SyncProgressData(false, string.Empty, ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"));

            Assert.Equal("", message);
            Assert.Equal("K" + member, Local("AC_MemberEnrollment", member)["MemberEnrollmentKey"]);
            Assert.Equal(member, Convert.ToInt32(Local("AC_AccessVerificationCustomer", member)["MemberProductInfoId"]));
            Assert.Equal(1, LocalDb.Query("SELECT * FROM Ac_users WHERE UserId = " + user).Rows.Count);
            long enrolmentEvent = Convert.ToInt64(Server.Exec("SELECT MAX(EventId) FROM Ac_MemberEnrollment WHERE Tenantid = @p0", server.TenantId));
            Assert.Equal(enrolmentEvent, Convert.ToInt64(Server.Exec("SELECT EventId FROM Ac_Sync WHERE MachineId = @p0 AND TableName = 'Ac_MemberEnrollment' ORDER BY Sync_Id DESC LIMIT 1", server.MachineId)));
        }

        [Fact]
        public void AConnectWhileTheFullSyncRunsLeavesTheSyncItsChannel()
        {
            int member = ServerMember();
            Connect(server.MachineKey);
            PrgressStatus status = new PrgressStatus();
            bool connected = false;
            // The front desk connects (tenants_setup) while the sync is still at its first table.
            status.PropertyChanged += (s, e) => { if (!connected && status.ProgressPercentage == "2 %") { connected = true; Connect(server.MachineKey); } };
            string message = null;
            OnThread(delegate () { message = proxy.Ac_SyncAll(server.TenantId, server.MachineId, server.MachineKey, null, status); });
            new AccessControl_V2_Wrapper().Update_SyncProgressData(false, string.Empty, ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"));

            Assert.True(connected);
            Assert.Equal("", message);
            Assert.NotNull(Local("AC_MemberEnrollment", member));
        }

        [Fact]
        public void QuickSyncAfterARegistrationBringsTheMemberAndTheProduct()
        {
            int member = ServerMember();
            string message = null;
            AC_ProxyContainer.SubsequentMemberUserSync_EventHandler handler = m => message = m;
            proxy.SubsequentMemberUserSync_Complete += handler;
            OnThread(delegate () { proxy.SubsequentMemberUser_Sync(server.TenantId, server.MachineId, server.MachineKey, "K" + member, new PrgressStatus()); });
            proxy.SubsequentMemberUserSync_Complete -= handler;

            Assert.Equal("", message);
            Assert.NotNull(Local("AC_MemberEnrollment", member));
            Assert.Equal("1", Convert.ToString(Local("AC_AccessVerificationCustomer", member)["Status"]));
        }

        [Fact]
        public void MultiCenterReadBringsTheMemberOfTheHomeClub()
        {
            int homeClub = server.TenantId + 100000;
            int member = ServerMember(tenant: homeClub);
            List<Ac_MemberEnrollment> enrolments = null;
            OnThread(delegate () { enrolments = proxy.Ac_MemberEnrollment_ReadFromServer(server.TenantId, homeClub, server.MachineId, server.MachineKey, "K" + member); });

            Assert.Equal(member, Assert.Single(enrolments).MemberId);
        }

        [Fact]
        public void CheckinOfAMemberUnknownLocallyPullsTheMembershipFromTheServerOnce()
        {
            int member = ServerMember();
            List<Ac_AccessVerification> offers = new List<Ac_AccessVerification>();
            List<Ac_MemberTimeStamp> stamps = new List<Ac_MemberTimeStamp>();
            bool timestampStatus = false;
            int stampId = 0;
            string productTypeName = "";

            bool allowed = false;
            OnThread(delegate () { allowed = new AccessControl_V2_Wrapper().Ac_MemberProductinfo_Checkin(server.MachineId, 1, server.TenantId, server.TenantId, member, ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"),
                new[] { "7" }, 7, ref offers, ref stamps, ref timestampStatus, ref stampId, ref productTypeName, "K" + member); });

            Assert.True(allowed);
            Assert.NotNull(Local("AC_AccessVerificationCustomer", member));
            Assert.Equal(member, Convert.ToInt32(LocalDb.Query("SELECT MemberProductInfoId FROM Ac_MemberTimeStamp WHERE MemberTimeStampId = " + stampId).Rows[0][0]));
        }

        [Fact(Skip = "Blocked under Mono: every duplex net.tcp Close() throws TimeoutException (DuplexClientRuntimeChannel.OnClose waits for a handle nothing sets), and these two update the local copy only after Close()")]
        public void FrozenAndFutureMembershipsAreActivatedOnTheServerAndLocally()
        {
            // A freeze of 10 days from yesterday is ended today: 9 unused days come off ValidTo.
            int frozen = ServerMember("3");
            Server.Exec("INSERT INTO Ac_MemberProduct_Freeze (Id, CustomerId, ProductId, FreezFromDate, FreezToDate, tenantId, Status, MemberProductInfoId, EventId) VALUES (@p0, @p0, 11, @p1, @p2, @p3, 'Open', @p0, NEXTVAL(ac_eventid_seq))",
                frozen, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(9), server.TenantId);
            Ac_AccessVerification frozenAv = LocalDb.Membership(frozen, DateTime.Today.AddDays(-10), DateTime.Today.AddDays(20), status: "3");
            frozenAv.MemberProductInfoId = frozen;
            LocalDb.Query("UPDATE AC_AccessVerificationCustomer SET MemberProductInfoId = " + frozen + " WHERE MemberId = " + frozen);
            Ac_MemberTimeStamp stamp = new Ac_MemberTimeStamp { MemberID = frozen, MemberProductInfoid = frozen, TimeStampTenantid = server.TenantId, MemberTenantId = server.TenantId, MachineId = server.MachineId, TimeStamp = ApplicationVariables.ServerDateTime, Createddate = ApplicationVariables.ServerDateTime, AccessStatus = true, Sync_Type = "Push", AccessStatusReason = "" };

            bool done = false;
            OnThread(delegate () { done = proxy.Ac_UpdateProductFreezingMembership(frozenAv, stamp); });
            Assert.True(done);
            Assert.Equal(DateTime.Today.AddDays(11), Convert.ToDateTime(Local("AC_AccessVerificationCustomer", frozen)["ValidTo"]).Date);
            Assert.Equal("1", Convert.ToString(Local("AC_AccessVerificationCustomer", frozen)["Status"]));

            // A product bought to start in 5 days starts today instead, keeping its length.
            int future = ServerMember("0", 5);
            Ac_AccessVerification futureAv = LocalDb.Membership(future, DateTime.Today.AddDays(5), DateTime.Today.AddDays(35), status: "0");
            LocalDb.Query("UPDATE AC_AccessVerificationCustomer SET MemberProductInfoId = " + future + " WHERE MemberId = " + future);
            futureAv.MemberProductInfoId = future;
            stamp.MemberID = stamp.MemberProductInfoid = future;

            OnThread(delegate () { done = proxy.Ac_UpdateFutureinactiveMembership(futureAv, stamp); });
            Assert.True(done);
            Assert.Equal(DateTime.Today, Convert.ToDateTime(Server.Exec("SELECT ValidFrom FROM Ac_AccessVerificationCustomer WHERE MemberProductInfoId = @p0", future)));
            Assert.Equal(DateTime.Today.AddDays(30), Convert.ToDateTime(Local("AC_AccessVerificationCustomer", future)["ValidTo"]).Date);
        }

        [Fact]
        public void AccessDenialIsMailedToTheClubAndTheAnswerComesBack()
        {
            int member = LocalDb.NewId();
            string answer = null;
            AC_ProxyContainer.EventHandlerIntimateAccessDeniedReasonToMemberComplete handler = m => answer = m;
            proxy.IntimateAccessDeniedReasonToMemberComplete += handler;
            OnThread(() => proxy.IntimateAccessDeniedReasonToMemberInThread(new List<InstantIntimationSent> { new InstantIntimationSent { MemberID = member.ToString(), TenantID = server.TenantId.ToString(), DeniedReason = "Session limit exceeded", ProductType = "Gym", SyncDate = ApplicationVariables.ServerDateTime, MemberName = "Member " + member } }));
            proxy.IntimateAccessDeniedReasonToMemberComplete -= handler;

            Assert.Equal("", answer);
            Assert.Contains(server.Smtp.Mails.ToArray(), m => m.Data.Contains("Access denied to member " + member) && m.Data.Contains("Session limit exceeded"));
        }

        [Fact]
        public void PushedUsersAreStoredAndTheirMarkerMoves()
        {
            int user = LocalDb.NewId();
            AC_ProxyContainer kiosk = new AC_ProxyContainer();
            kiosk.createProxy();
            OnThread(() => kiosk.Receive_UserFromServer("", new Ac_AuthMachineTenantConfig { TenantId = server.TenantId, MachineId = server.MachineId, MachineKey = server.MachineKey },
                new[] { new AC_Users { UserId = user, TenantId = server.TenantId, CompanyId = 1, UserName = "Staff " + user, FirstName = "Staff", LastName = "Pushed", Logon = "p" + user, EmployeeEnrollmentKey = "E" + user, EmployeeEnrollmentKey_new = user, Status = true, EventId = 1, Sync_Type = "Sync" } }));

            Assert.Equal(1, LocalDb.Query("SELECT * FROM Ac_users WHERE UserId = " + user).Rows.Count);
            Assert.Equal(1L, Convert.ToInt64(Server.Exec("SELECT EventId FROM Ac_Sync WHERE MachineId = @p0 AND TableName = 'AC_Users' ORDER BY Sync_Id DESC LIMIT 1", server.MachineId)));
        }
    }

    /// <summary>The kiosk while the service is not running (the "server" collection's host is open only during its own tests).</summary>
    public class ServiceDownTests
    {
        [Fact]
        public void TheConnectionCheckAnswersFalseWhenTheServiceIsNotRunning()
        {
            Assert.False(new AC_ProxyContainer().IsConnectedToService());
        }
    }
}
