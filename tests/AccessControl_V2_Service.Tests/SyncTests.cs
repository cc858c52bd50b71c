using System;
using System.Linq;
using System.Threading;
using AccessControl_V2_Controller.AccessControlService;
using Xunit;

namespace AccessControlServiceTests
{
    /// <summary>
    /// Connect, reads down, writes up, batchwise paging and pushes to connected kiosks.
    /// </summary>
    [Collection("service")]
    public class SyncTests
    {
        private readonly ServiceFixture F;
        public SyncTests(ServiceFixture fixture) { F = fixture; }

        /// <summary>
        /// Adds an active (Status 1) machine row to the tenant and returns its random key. Callers
        /// look up the MachineId by key when they need it.
        /// </summary>
        private string NewMachine(int tenantId)
        {
            string key = Guid.NewGuid().ToString("N");
            ServiceFixture.Scalar("INSERT INTO Ac_AuthMachineTenantConfig (TenantId, MachineKey, Status) VALUES (@p0, @p1, 1)", tenantId, key);
            return key;
        }

        private static void AddMembers(int tenantId, int count)
        {
            // Uses the seq_1_to_N table to insert members 1..count, named "Member n", keyed
            // "tenant-n", with template bytes 0A 0B. Their EventIds come from ac_eventid_seq, so
            // they rise in insert order. count becomes part of a table name and must be a positive
            // integer literal.
            ServiceFixture.Scalar("INSERT INTO Ac_MemberEnrollment (Tenantid, MemberId, MemberName, MemberEnrollmentKey, Template, EventId) " +
                "SELECT @p0, seq, CONCAT('Member ', seq), CONCAT(@p0, '-', seq), UNHEX('0A0B'), NEXTVAL(ac_eventid_seq) FROM seq_1_to_" + count, tenantId);
        }

        [Fact]
        public void Connect_returns_the_machine_config_and_null_for_an_unknown_key()
        {
            string key = NewMachine(F.TenantId);
            Ac_AccessControlServiceClient client = F.Client();
            Ac_AuthMachineTenantConfig config = client.ConnectMachine(new Ac_AuthMachineTenantConfig { TenantId = F.TenantId, MachineKey = key });
            Assert.Equal(key, config.MachineKey);
            Assert.True(config.MachineId > 0);
            // A machine that has uploaded no config yet is not marked Used. The upload test shows
            // the config write setting it.
            Assert.False(config.Used);
            // An unknown key yields null rather than a fault.
            Assert.Null(client.ConnectMachine(new Ac_AuthMachineTenantConfig { TenantId = F.TenantId, MachineKey = "unknown" }));
            // Abort ends the channel at once, without a closing exchange with the service.
            client.Abort();
        }

        [Fact]
        public void Members_read_down_are_those_changed_since_the_machines_last_sync()
        {
            // A tenant of its own keeps members added by other tests out of these results.
            int tenantId = F.TenantId + 1;
            string key = NewMachine(tenantId);
            int machineId = Convert.ToInt32(ServiceFixture.Scalar("SELECT MachineId FROM Ac_AuthMachineTenantConfig WHERE MachineKey = @p0", key));
            AddMembers(tenantId, 3);
            Ac_AccessControlServiceClient client = F.Client();

            Ac_MemberEnrollment[] members = client.Ac_MemberEnrollment_ReadFromServer(tenantId, machineId, key, null);
            Assert.Equal(new[] { "Member 1", "Member 2", "Member 3" }, members.Select(m => m.MemberName));
            Assert.Equal(new byte[] { 10, 11 }, members[0].Template);
            // The last argument selects by enrollment key: "tenant-2" returns Member 2 only.
            Assert.Single(client.Ac_MemberEnrollment_ReadFromServer(tenantId, machineId, key, tenantId + "-2"));

            Ac_Sync sync = client.Ac_Sync_ReadFromServer(tenantId, machineId, key, "Ac_MemberEnrollment");
            // EventId 0 means this machine has never synced the table.
            Assert.Equal(0, sync.EventId);
            // The highest EventId read becomes the machine's cursor, so the next read finds no
            // newer members.
            client.Ac_Sync_WritetoServer(tenantId, machineId, key, new Ac_Sync { Sync_For_Date = sync.CurrentSync, MachineId = machineId, EventId = members.Max(m => m.EventId), TableName = sync.TableName });
            Assert.Empty(client.Ac_MemberEnrollment_ReadFromServer(tenantId, machineId, key, null));
            client.Abort();
        }

        [Fact]
        public void Members_and_time_stamps_written_up_land_in_the_database()
        {
            Ac_AccessControlServiceClient client = F.Client();
            int memberId = 5001;
            Assert.Equal(1, client.Ac_MemberEnrollment_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] { new Ac_MemberEnrollment { Tenantid = F.TenantId, MemberId = memberId,
                MemberName = "Dee", MemberEnrollmentKey = "K5001", Template = new byte[] { 7, 8, 9 }, RegistrationDateTime = new DateTime(2026, 3, 1, 8, 0, 0), Balance_Due = 12.5 } }));
            Assert.Equal(1, client.Ac_MemberTimeStamp_WritetoServer(F.TenantId, F.MachineId, F.MachineKey, new[] { new Ac_MemberTimeStamp { MemberTimeStampID = 77, TimeStampTenantid = F.TenantId,
                MemberTenantId = F.TenantId, MemberID = memberId, AccessStatus = true, In = true, TimeStamp = new DateTime(2026, 3, 2, 7, 30, 0), MachineId = F.MachineId } }));
            client.Abort();

            Assert.Equal("070809", ServiceFixture.Scalar("SELECT HEX(Template) FROM Ac_MemberEnrollment WHERE Tenantid = @p0 AND MemberId = @p1", F.TenantId, memberId));
            Assert.Equal(new DateTime(2026, 3, 2, 7, 30, 0), Convert.ToDateTime(ServiceFixture.Scalar("SELECT `TimeStamp` FROM Ac_MemberTimeStamp WHERE MachineId = @p0 AND MemberTimeStampID = 77 AND AccessStatus = 1 AND `In` = 1", F.MachineId)));
        }

        [Fact]
        public void Batchwise_reads_page_through_the_members_after_the_cursor()
        {
            // A tenant of its own, so the counts below see only these 620 members.
            int tenantId = F.TenantId + 2;
            string key = NewMachine(tenantId);
            AddMembers(tenantId, 620);
            Ac_AccessControlServiceClient client = F.Client();

            // The last argument is the EventId cursor. 620 members after cursor 0 come as pages of
            // 500 and 120.
            Assert.Equal(620, client.MemberEnrollmentCount_ReadFromServer(tenantId, 0, null, 0));
            Ac_MemberEnrollment[] first = client.Ac_MemberEnrollment_ReadFromServer_Batchwise(tenantId, 0, key, null, 0);
            // The next page starts after the highest EventId of the previous one, which relies on
            // EventIds rising with insert order.
            Ac_MemberEnrollment[] second = client.Ac_MemberEnrollment_ReadFromServer_Batchwise(tenantId, 0, key, null, first.Max(m => m.EventId));
            Assert.Equal(500, first.Length);
            Assert.Equal(120, second.Length);
            Assert.Equal(120, client.MemberEnrollmentCount_ReadFromServer(tenantId, 0, null, first.Max(m => m.EventId)));
            Assert.Empty(client.Ac_MemberEnrollment_ReadFromServer_Batchwise(tenantId, 0, key, null, second.Max(m => m.EventId)));
            client.Abort();
        }

        [Fact]
        public void Connected_kiosks_of_the_tenant_receive_the_pushes()
        {
            // A second machine of the same tenant raises the pushes. The kiosk connected with the
            // fixture's key records them.
            string otherKey = NewMachine(F.TenantId);
            Recorder connected = new Recorder();
            Ac_AccessControlServiceClient kiosk = F.Client(connected);
            Ac_AuthMachineTenantConfig me = kiosk.ConnectMachine(new Ac_AuthMachineTenantConfig { TenantId = F.TenantId, MachineKey = F.MachineKey });
            Ac_AccessControlServiceClient raiser = F.Client();
            Ac_AuthMachineTenantConfig other = raiser.ConnectMachine(new Ac_AuthMachineTenantConfig { TenantId = F.TenantId, MachineKey = otherKey });

            raiser.SendDatatoAllRelatedMachines(other, false);
            // Users go only to the machines listed, here the recording kiosk.
            raiser.Send_AC_UsersFromServer(new[] { me }, new AC_Users[0]);
            // Pushes arrive asynchronously. This waits up to 100 × 100 ms = 10 s for all five.
            for (int i = 0; i < 100 && connected.Received.Count < 5; i++) Thread.Sleep(100);
            // Channels are aborted before asserting, so a failed assert leaves no session open.
            kiosk.Abort();
            raiser.Abort();

            // The first push carries the raiser's key and the rest the kiosk's. Equal compares in
            // order, so arrival order is part of what is tested.
            Assert.Equal(new[] { "UpdateMachineConnectedStatus:" + otherKey, "MemberEnrollment:" + F.MachineKey, "AccessVerification:" + F.MachineKey,
                "MemberTimeStamp:" + F.MachineKey, "User:" + F.MachineKey }, connected.Received);
        }
    }
}
