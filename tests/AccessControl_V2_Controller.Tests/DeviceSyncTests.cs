using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Text;
using Access;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using Xunit;
using zkemkeeper;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>
    /// The terminals at the ports the code names (ZKTeco 4370, BioStar 2 51211), on this machine; the
    /// tests' ac_devices rows point at 127.0.0.1. Device ids are new each run, as the local database
    /// remembers what it synced to each device.
    /// </summary>
    public class Terminals : IDisposable
    {
        public readonly ZkTerminal Zk = new ZkTerminal("ZK" + DateTime.Now.Ticks);
        public readonly BioStarTerminal BioStar = new BioStarTerminal((uint)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond % 1000000000));

        public Terminals()
        {
            // The ports are fixed; another run of these tests on this machine may hold them a while.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    Zk.Start("127.0.0.1");
                    BioStar.Start("127.0.0.1");
                    return;
                }
                catch (System.Net.Sockets.SocketException) when (attempt < 60)
                {
                    Dispose();
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }

        public void Dispose()
        {
            Zk.Stop();
            BioStar.Stop();
        }
    }

    [CollectionDefinition("terminals")]
    public class TerminalsCollection : ICollectionFixture<Terminals> { }

    [Collection("terminals")]
    public class DeviceSyncTests
    {
        private readonly Terminals terminals;

        public DeviceSyncTests(Terminals terminals)
        {
            this.terminals = terminals;
            ApplicationVariables.ServerDateTime = DateTime.Now;
            ApplicationVariables.SupportiveProductType = new[] { "7" };
            ApplicationVariables.TenantId = 1;
            ApplicationVariables.MachineId = 1;
            ApplicationVariables.ScreenOption = "No";
        }

        /// <summary>A sync record as the server sends it: text fields empty rather than missing.</summary>
        private static T Filled<T>(T record)
        {
            foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && p.GetValue(record) == null))
                p.SetValue(record, "");
            return record;
        }

        private static void Execute(string sql, params object[] values)
        {
            using (OleDbConnection conn = Common.Common.getOleDbConnection())
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>A staff member as the server's user sync writes one into the local store.</summary>
        private static AC_Users Staff(string card, byte[] template)
        {
            int userId = LocalDb.NewId();
            AC_Users user = new AC_Users
            {
                UserId = userId, Id = userId, TenantId = 1, UserName = "Staff " + userId, FirstName = "Staff", LastName = card, Status = true,
                cardnumber = card, Template = template, EmployeeEnrollmentKey = card, Createddate = DateTime.Today, Updateddate = DateTime.Today, Sync_Type = "Pull",
            };
            new AccessControl_V2_Wrapper().Ac_Users_WritetoClient(new List<AC_Users> { Filled(user) });
            return user;
        }

        /// <summary>
        /// The kiosk's device list holds only this terminal while the job runs. The job runs on its own
        /// thread: a failure the code reports in a message box must fail the test, not wait for a click.
        /// </summary>
        private static void WithDevice(int machineId, Action job)
        {
            Execute("INSERT INTO ac_devices (ipaddress, MachineId) VALUES (?, ?)", "127.0.0.1", machineId);
            try
            {
                Exception failure = null;
                System.Threading.Thread worker = new System.Threading.Thread(() => { try { job(); } catch (Exception e) { failure = e; } }) { IsBackground = true };
                worker.Start();
                Assert.True(worker.Join(TimeSpan.FromMinutes(2)), "the device job did not finish");
                if (failure != null) throw failure;
            }
            finally { Execute("DELETE FROM ac_devices WHERE MachineId = ?", machineId); }
        }

        private static DataTable UserStamps(int userId)
        {
            return LocalDb.Query("SELECT * FROM Ac_UserTimeStamp WHERE UserId = " + userId);
        }

        [Fact]
        public void EsslWriteSendsCardHoldersTimeZonesAndClockToTheTerminal()
        {
            AC_Users staff = Staff("C" + LocalDb.NewId(), null);
            terminals.Zk.ClockOffset = TimeSpan.FromHours(-5);
            ApplicationVariables.AuthGroupId = 3;
            int machineId = LocalDb.NewId();

            WithDevice(machineId, () => new ESSL().writedatatodevice());

            ZkUser onDevice = terminals.Zk.Users["1" + staff.UserId];
            Assert.Equal(staff.cardnumber, onDevice.CardNumber);
            Assert.Equal(staff.UserName, onDevice.Name);
            Assert.Equal("1", onDevice.TimeZones);
            Assert.Contains(string.Concat(Enumerable.Repeat("00012359", 7)), terminals.Zk.TimeZones.Values);
            Assert.True(Math.Abs(terminals.Zk.ClockOffset.TotalMinutes) < 1);
            Assert.Empty(LocalDb.Query("SELECT * FROM ac_deviceexistingdata WHERE MachineId = " + machineId).Rows);
        }

        [Fact]
        public void EsslWriteRemovesStaffNoLongerValidFromTheTerminal()
        {
            AC_Users staff = Staff("C" + LocalDb.NewId(), null);
            string former = "1" + LocalDb.NewId();
            terminals.Zk.Users[former] = new ZkUser { EnrollNumber = former, Name = "Former staff", Enabled = true };
            ApplicationVariables.AuthGroupId = 3;

            WithDevice(LocalDb.NewId(), () => new ESSL().writedatatodevice());

            Assert.False(terminals.Zk.Users.ContainsKey(former));
            Assert.True(terminals.Zk.Users.ContainsKey("1" + staff.UserId));
        }

        [Fact]
        public void EsslTimestampsImportStaffPunchesAndClearTheTerminalLog()
        {
            AC_Users staff = Staff("C" + LocalDb.NewId(), null);
            string enroll = "1" + staff.UserId;
            terminals.Zk.Users[enroll] = new ZkUser { EnrollNumber = enroll, Name = staff.UserName, Enabled = true };
            DateTime punch = DateTime.Today.AddHours(9).AddMinutes(15);
            Assert.True(terminals.Zk.Verify(enroll, 1, 0, punch));
            Assert.False(terminals.Zk.Verify("19999999", 1, 0, punch));
            ApplicationVariables.AuthGroupId = 3;

            WithDevice(LocalDb.NewId(), () => new ESSL().gettimestampfromdevice());

            DataRow stamp = UserStamps(staff.UserId).Rows.Cast<DataRow>().Single();
            Assert.Equal(punch, Convert.ToDateTime(stamp["TimeStamp"]));
            Assert.Equal("Push", stamp["Sync_Type"]);
            Assert.Empty(terminals.Zk.Logs);
        }

        [Fact]
        public void EsslTimestampsImportPunchesOfStaffAndOfAMemberWhoseKeyIsText()
        {
            AC_Users staff = Staff("C" + LocalDb.NewId(), null);
            string staffKey = LocalDb.NewId().ToString();
            Execute("UPDATE AC_Users SET EmployeeEnrollmentKey_New = ? WHERE UserId = ?", Convert.ToInt32(staffKey), staff.UserId);
            int memberId = LocalDb.NewId();
            LocalDb.Member(memberId, null);
            LocalDb.Membership(memberId, DateTime.Today.AddDays(-10), DateTime.Today.AddDays(20));
            string memberKey = "M" + memberId;
            Execute("UPDATE Ac_MemberEnrollment SET MemberEnrollmentKey_New = ? WHERE MemberId = ?", memberKey, memberId);
            DateTime punch = DateTime.Today.AddHours(9).AddMinutes(15);
            string[] keys = { staffKey, memberKey };
            foreach (string key in keys)
            {
                terminals.Zk.Users[key] = new ZkUser { EnrollNumber = key, Name = key, Enabled = true };
                Assert.True(terminals.Zk.Verify(key, 1, 0, punch));
            }
            ApplicationVariables.AuthGroupId = 12;

            WithDevice(LocalDb.NewId(), () => new ESSL().gettimestampfromdevice());
            // Only a terminal of this kind holds text user ids; the other jobs read them as numbers.
            foreach (string key in keys) terminals.Zk.Users.Remove(key);

            Assert.Equal(punch, Convert.ToDateTime(UserStamps(staff.UserId).Rows.Cast<DataRow>().Single()["TimeStamp"]));
            DataRow stamp = LocalDb.Query("SELECT * FROM Ac_MemberTimeStamp WHERE MemberId = " + memberId).Rows.Cast<DataRow>().Single();
            Assert.Equal(punch, Convert.ToDateTime(stamp["TimeStamp"]));
            Assert.Empty(terminals.Zk.Logs);
        }

        [Fact]
        public void BioStarWriteEnrolsFingersWithTheirTimeSlotsAndRemovesStaleEntries()
        {
            BioStarTerminal terminal = terminals.BioStar;
            byte[] staffFinger = Encoding.ASCII.GetBytes("finger of staff " + LocalDb.NewId());
            byte[] memberFinger = Encoding.ASCII.GetBytes("finger of member " + LocalDb.NewId());
            HoldEveryoneStored(terminal);
            AC_Users staff = Staff("", Encoding.UTF8.GetBytes(Convert.ToBase64String(staffFinger)));
            int memberId = Member(Encoding.UTF8.GetBytes(Convert.ToBase64String(memberFinger)), "06:00", "22:30");
            string[] stale = { "2" + LocalDb.NewId(), "1" + LocalDb.NewId() };
            foreach (string id in stale) terminal.Users[id] = TerminalUser(id, null);
            ApplicationVariables.AuthGroupId = 18;
            BSSDK bssdk = Connectable(new BSSDK());
            string result = null;

            WithDevice(LocalDb.NewId(), () => result = bssdk.writedatatodevice());

            Assert.Equal("SyncComplete", result);
            Assert.Empty(stale.Intersect(terminal.Users.Keys));
            BS2UserRecord enrolled = terminal.Users["1" + staff.UserId];
            Assert.Equal(staff.UserName, BioStarTerminal.Text(enrolled.name));
            Assert.Equal("00012359", BioStarTerminal.Text(terminal.AccessGroups[enrolled.accessGroupId[0]].name));
            Assert.Equal("06002230", BioStarTerminal.Text(terminal.AccessGroups[terminal.Users["2" + memberId].accessGroupId[0]].name));
            Assert.Equal(BS2EventCodeEnum.IDENTIFY_SUCCESS_FINGER, terminal.Scan(memberFinger, DateTime.Today.AddHours(12)));
            Assert.Equal(BS2EventCodeEnum.ACCESS_DENIED_ACCESS_GROUP, terminal.Scan(memberFinger, DateTime.Today.AddHours(23)));
            Assert.Equal(BS2EventCodeEnum.IDENTIFY_SUCCESS_FINGER, terminal.Scan(staffFinger, DateTime.Today.AddHours(23)));
            Assert.Equal(2, LocalDb.Query("SELECT * FROM ac_devicesyncdata WHERE MachineId = " + terminal.DeviceId + " AND MemberId IN (" + staff.UserId + "," + memberId + ")").Rows.Count);
        }

        [Fact]
        public void BioStarLaterSyncAddsANewTimeSlotBesideThoseOnTheTerminal()
        {
            BioStarTerminal terminal = terminals.BioStar;
            Func<List<string>> rules = () => terminal.Schedules.Values.Select(s => "schedule " + BioStarTerminal.Text(s.name))
                .Concat(terminal.AccessLevels.Values.Select(l => "level " + BioStarTerminal.Text(l.name)))
                .Concat(terminal.AccessGroups.Values.Select(g => "group " + BioStarTerminal.Text(g.name))).OrderBy(n => n).ToList();
            HoldEveryoneStored(terminal);
            ApplicationVariables.AuthGroupId = 18;
            WithDevice(LocalDb.NewId(), () => Connectable(new BSSDK()).writedatatodevice());
            List<string> before = rules();
            // A member whose time slot no one on the terminal has yet.
            string to = Enumerable.Range(1, 59).Select(m => "03:" + m.ToString("00")).First(t => !before.Contains("schedule 0300" + t.Replace(":", "")));
            Member(Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes("finger of member " + LocalDb.NewId()))), "03:00", to);

            WithDevice(LocalDb.NewId(), () => Connectable(new BSSDK()).writedatatodevice());

            string slot = "0300" + to.Replace(":", "");
            Assert.Equal(before.Concat(new[] { "schedule " + slot, "level " + slot, "group " + slot }).OrderBy(n => n), rules());
        }

        /// <summary>A member enrolled with this template and an active membership in one time slot, as the sync writes them.</summary>
        private static int Member(byte[] template, string from, string to)
        {
            int memberId = LocalDb.NewId();
            AccessControl_V2_Wrapper wrapper = new AccessControl_V2_Wrapper();
            wrapper.Ac_MemberEnrollment_WritetoClient(new List<Ac_MemberEnrollment> { Filled(new Ac_MemberEnrollment
            {
                MemberId = memberId, Tenantid = 1, MemberName = "Member " + memberId, MemberType = "Member", Meco_Status = "Active", AuthGroupid = 18,
                Template = template, MemberEnrollmentKey = memberId.ToString(), createddate = DateTime.Today, updateddate = DateTime.Today,
            }) });
            wrapper.Ac_MemberAccess_WritetoClient(new List<Ac_LiveMemberData> { Filled(new Ac_LiveMemberData
            {
                Memberid = memberId, Membername = "Member " + memberId, ValidFrom = DateTime.Today.AddDays(-10), ValidTo = DateTime.Today.AddDays(30),
                TimingFrom1 = from, TimingsTo1 = to, STATUS = "", StatusId = 1, ProductTypeid = 7, ProductId = 11, MemberProductinfoid = LocalDb.NewId(), UseableDays = 30, SessionType = "Days",
            }) });
            return memberId;
        }

        [Fact]
        public void BioStarTimestampsImportFingerScansOnce()
        {
            byte[] finger = Encoding.ASCII.GetBytes("finger of staff " + LocalDb.NewId());
            AC_Users staff = Staff("", null);
            terminals.BioStar.Users["1" + staff.UserId] = TerminalUser("1" + staff.UserId, finger);
            DateTime scan = DateTime.Today.AddHours(7).AddMinutes(45);
            Assert.Equal(BS2EventCodeEnum.ACCESS_DENIED_ACCESS_GROUP, terminals.BioStar.Scan(finger, scan));
            ApplicationVariables.AuthGroupId = 18;

            WithDevice(LocalDb.NewId(), () => Connectable(new BSSDK()).gettimestampfromdevice());
            WithDevice(LocalDb.NewId(), () => Connectable(new BSSDK()).gettimestampfromdevice());

            DataRow stamp = UserStamps(staff.UserId).Rows.Cast<DataRow>().Single();
            Assert.Equal(scan, Convert.ToDateTime(stamp["TimeStamp"]));
            Assert.False(Convert.ToBoolean(stamp["AccessStatus"]));
            DataRow synced = LocalDb.Query("SELECT * FROM ac_syncmembertimestamp WHERE RecordType = 'User' AND MemberId = " + staff.UserId).Rows.Cast<DataRow>().Single();
            Assert.Equal(terminals.BioStar.DeviceId.ToString(), Convert.ToString(synced["LogDeviceId"]));
            Assert.False(Convert.ToBoolean(synced["AccessStatus"]));
        }

        [Fact]
        public void BioStarTimestampsImportAMemberScanWhoseRecordIdAnotherTerminalHasStored()
        {
            byte[] finger = Encoding.ASCII.GetBytes("finger of member " + LocalDb.NewId());
            int memberId = Member(Encoding.UTF8.GetBytes(Convert.ToBase64String(finger)), "00:01", "23:59");
            terminals.BioStar.Users["2" + memberId] = TerminalUser("2" + memberId, finger);
            terminals.BioStar.Scan(finger, DateTime.Today.AddHours(10));
            uint recordId = terminals.BioStar.Events.Last().id;
            Execute("INSERT INTO ac_syncmembertimestamp (MemberId, RecordType, LogDeviceId, LogRecordId) VALUES (?, 'Member', ?, ?)", LocalDb.NewId(), (terminals.BioStar.DeviceId + 1).ToString(), recordId.ToString());
            ApplicationVariables.AuthGroupId = 18;

            WithDevice(LocalDb.NewId(), () => Connectable(new BSSDK()).gettimestampfromdevice());

            DataRow synced = LocalDb.Query("SELECT * FROM ac_syncmembertimestamp WHERE RecordType = 'Member' AND MemberId = " + memberId).Rows.Cast<DataRow>().Single();
            Assert.Equal(recordId.ToString(), Convert.ToString(synced["LogRecordId"]));
        }

        [Fact]
        public void BioStarWriteEnrolsAgainStaffRemovedWhileInactive()
        {
            BioStarTerminal terminal = terminals.BioStar;
            AC_Users staff = Staff("", Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes("finger of staff " + LocalDb.NewId()))));
            HoldEveryoneStored(terminal);
            terminal.Users["1" + staff.UserId] = TerminalUser("1" + staff.UserId, null);
            ApplicationVariables.AuthGroupId = 18;
            Execute("UPDATE AC_Users SET Status = 0 WHERE UserId = ?", staff.UserId);
            WithDevice(LocalDb.NewId(), () => Connectable(new BSSDK()).writedatatodevice());
            Assert.False(terminal.Users.ContainsKey("1" + staff.UserId));

            Execute("UPDATE AC_Users SET Status = 1 WHERE UserId = ?", staff.UserId);
            WithDevice(LocalDb.NewId(), () => Connectable(new BSSDK()).writedatatodevice());

            Assert.True(terminal.Users.ContainsKey("1" + staff.UserId));
        }

        /// <summary>The terminal already holds every staff member and member of the local store.</summary>
        private static void HoldEveryoneStored(BioStarTerminal terminal)
        {
            Execute("INSERT INTO ac_devicesyncdata (MemberId, MachineId, SyncDate, RecordType) SELECT UserId, ?, ?, 'User' FROM AC_Users", terminal.DeviceId, DateTime.Now);
            Execute("INSERT INTO ac_devicesyncdata (MemberId, MachineId, SyncDate, RecordType) SELECT MemberId, ?, ?, 'Member' FROM Ac_MemberEnrollment", terminal.DeviceId, DateTime.Now);
        }

        /// <summary>A user entry as the terminal stores it, with a finger valid for good when one is given.</summary>
        private static BS2UserRecord TerminalUser(string userId, byte[] finger)
        {
            BS2UserRecord record = new BS2UserRecord { user = Utilization.AllocateStructure<BS2User>(), setting = Utilization.AllocateStructure<BS2UserSetting>(), accessGroupId = new uint[16] };
            Encoding.UTF8.GetBytes(userId).CopyTo(record.user.userID, 0);
            if (finger != null)
            {
                record.setting.endTime = uint.MaxValue;
                BS2Fingerprint print = Utilization.AllocateStructure<BS2Fingerprint>();
                finger.CopyTo(print.data, 0);
                record.fingers.Add(print);
            }
            return record;
        }

        /// <summary>The SDK context AC_ProxyContainer allocates for the BioStar jobs.</summary>
        private static BSSDK Connectable(BSSDK bssdk)
        {
            typeof(BSSDK).GetField("SDKContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bssdk, APInterface.BS2_AllocateContext());
            return bssdk;
        }
    }
}
