using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using Xunit;

namespace AccessControl_V2_Controller.Tests
{
    /// <summary>Member check-in at the kiosk on the local database, as 001 calls it.</summary>
    public class LocalDbCheckinTests
    {
        /// <summary>
        /// Every check-in here is at 13:00 today.
        /// </summary>
        private static readonly DateTime At = DateTime.Today.AddHours(13);

        private class Result
        {
            public bool Allowed;
            public int StampId;
            public List<Ac_MemberTimeStamp> Stamps = new List<Ac_MemberTimeStamp>();
            public List<Ac_AccessVerification> Offers = new List<Ac_AccessVerification>();
        }

        private static Result Checkin(int memberid)
        {
            // ServerDateTime is the clock the check-in goes by, so it must match the time passed
            // in.
            ApplicationVariables.ServerDateTime = At;
            Result r = new Result();
            bool timestampStatus = false;
            string productTypeName = "";
            // The time is passed as text in "dd-MMM-yyyy HH:mm"; the member key is "K" followed by
            // the member id.
            r.Allowed = new AccessControl_V2_Wrapper().Ac_MemberProductinfo_Checkin(3, 1, 1, 1, memberid, At.ToString("dd-MMM-yyyy HH:mm"), new[] { "7" }, 7,
                ref r.Offers, ref r.Stamps, ref timestampStatus, ref r.StampId, ref productTypeName, "K" + memberid);
            return r;
        }

        private static DataRow Stamp(int id)
        {
            return LocalDb.Query("SELECT * FROM Ac_MemberTimeStamp WHERE MemberTimeStampId = " + id).Rows[0];
        }

        [Fact]
        public void ActiveMembershipInItsSlotIsLetInAndUsesASession()
        {
            int member = LocalDb.NewId();
            Ac_AccessVerification av = LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20), sessionType: "Sessions", useable: 10, used: 3);

            Result r = Checkin(member);

            Assert.True(r.Allowed);
            DataRow stamp = Stamp(r.StampId);
            Assert.Equal(av.MemberProductInfoId, Convert.ToInt32(stamp["MemberProductInfoId"]));
            Assert.Equal(At, Convert.ToDateTime(stamp["TimeStamp"]));
            Assert.Equal("Membership expires on " + av.ValidTo.Value.ToString("dd-MMM-yyyy"), stamp["AccessStatusReason"]);
            // 3 of 10 sessions used before the entry, so 4 after it.
            Assert.Equal(4, Convert.ToInt32(LocalDb.Query("SELECT UsedDays FROM ac_accessverificationcustomer WHERE MemberId = " + member).Rows[0]["UsedDays"]));
        }

        [Fact]
        public void LastSessionExpiresTheMembership()
        {
            int member = LocalDb.NewId();
            LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20), sessionType: "Sessions", useable: 10, used: 9);

            Assert.True(Checkin(member).Allowed);
            DataRow row = LocalDb.Query("SELECT UsedDays, Status, ValidTo FROM ac_accessverificationcustomer WHERE MemberId = " + member).Rows[0];
            // The entry uses the 10th of 10 sessions: UsedDays becomes 10, Status "5", and ValidTo
            // is moved to today.
            Assert.Equal(10, Convert.ToInt32(row["UsedDays"]));
            Assert.Equal("5", Convert.ToString(row["Status"]));
            Assert.Equal(At.Date, Convert.ToDateTime(row["ValidTo"]));
        }

        [Theory]
        [InlineData("expired", "Membership expires on")]
        [InlineData("outside the time slot", "Not allowed in this Time-Slot")]
        [InlineData("sessions used up", "Session limit exceeded")]
        public void DeniedEntriesAreStampedWithTheReason(string rule, string reason)
        {
            int member = LocalDb.NewId();
            if (rule == "expired") LocalDb.Membership(member, At.AddDays(-40), At.AddDays(-10));
            // A 06:00 to 09:00 slot does not cover the 13:00 entry.
            if (rule == "outside the time slot") LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20), slotFrom: "06:00", slotTo: "09:00");
            // All 10 of 10 sessions are already used.
            if (rule == "sessions used up") LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20), sessionType: "Sessions", useable: 10, used: 10);

            Result r = Checkin(member);

            Assert.False(r.Allowed);
            DataRow stamp = Stamp(r.StampId);
            Assert.False(Convert.ToBoolean(stamp["AccessStatus"]));
            Assert.StartsWith(reason, Convert.ToString(stamp["AccessStatusReason"]));
        }

        [Fact]
        public void UsedUpMembershipHandsOverToTheNextOneWithItsOwnTimeSlot()
        {
            int member = LocalDb.NewId();
            LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20), useable: 10, used: 10);
            // The first product is used up, so the check-in moves to this one and is refused by
            // its 06:00 to 09:00 slot.
            LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20), sessionType: "Sessions", useable: 10, used: 0, slotFrom: "06:00", slotTo: "09:00");

            Result r = Checkin(member);

            Assert.False(r.Allowed);
            DataRow stamp = Stamp(r.StampId);
            Assert.False(Convert.ToBoolean(stamp["AccessStatus"]));
            Assert.Equal("Not allowed in this Time-Slot", stamp["AccessStatusReason"]);
        }

        [Fact]
        public void FutureMembershipStartedTodayCountsTheEntryOnceAndStampsIt()
        {
            ApplicationVariables.ServerDateTime = At;
            int member = LocalDb.NewId();
            // Stored as starting in 5 days with status "0"; the object passed in carries the new
            // dates, today to today + 30.
            Ac_AccessVerification av = LocalDb.Membership(member, At.Date.AddDays(5), At.Date.AddDays(35), status: "0", sessionType: "Sessions", useable: 10, used: 0);
            av.ValidFrom = At.Date;
            av.ValidTo = At.Date.AddDays(30);
            Ac_MemberTimeStamp entry = new Ac_MemberTimeStamp { MemberID = member, MemberProductInfoid = av.MemberProductInfoId, ProductType = 7, ProductID = 11, TimeStampTenantid = 1, MemberTenantId = 1, MachineId = 3, TimeStamp = At, Createddate = At, AccessStatus = true, In = true, Out = true, Sync_Type = "Push" };

            new AccessControl_V2_Wrapper().updateFutureinactiveMembership(av, entry);

            DataRow row = LocalDb.Query("SELECT UsedDays, Status FROM ac_accessverificationcustomer WHERE MemberId = " + member).Rows[0];
            // The entry is counted once (UsedDays 1), and the product becomes active (Status "1").
            Assert.Equal(1, Convert.ToInt32(row["UsedDays"]));
            Assert.Equal("1", Convert.ToString(row["Status"]));
            DataTable stamps = LocalDb.Query("SELECT AccessStatusReason FROM Ac_MemberTimeStamp WHERE MemberId = " + member);
            Assert.Equal("Membership expires on " + At.Date.AddDays(30).ToString("dd-MMM-yyyy"), Convert.ToString(stamps.Rows.Cast<DataRow>().Single()["AccessStatusReason"]));
        }

        [Fact]
        public void FrozenMembershipIsOfferedForActivationNotLetIn()
        {
            int member = LocalDb.NewId();
            LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20), status: "3");

            Result r = Checkin(member);

            Assert.False(r.Allowed);
            Assert.Equal("Membership freezed", r.Stamps[0].AccessStatusReason);
            Assert.Equal("Freeze", r.Offers[0].Status);
            // A frozen membership returns a stamp with its reason but writes no time stamp row.
            Assert.Equal(0, LocalDb.Query("SELECT MemberTimeStampId FROM Ac_MemberTimeStamp WHERE MemberId = " + member).Rows.Count);
        }

        [Theory]
        [InlineData("Granted", true, "Membership expires on")]
        [InlineData("accessrule", false, "Not Allowed In This Time-Slot")]
        public void DeviceLogVerdictIsCheckedAgainstTheMembersAccessStatus(string deviceVerdict, bool allowed, string reason)
        {
            ApplicationVariables.ServerDateTime = At;
            int member = LocalDb.NewId();
            Ac_AccessVerification av = LocalDb.Membership(member, At.AddDays(-10), At.AddDays(20));
            // The slot covers the whole day, so only the device verdict decides the result.
            new AccessControl_V2_Wrapper().Ac_MemberAccess_WritetoClient(new List<Ac_LiveMemberData> { new Ac_LiveMemberData
            {
                Memberid = member, Membername = av.MemberName, ValidFrom = av.ValidFrom, ValidTo = av.ValidTo, ProductTypeid = 7, ProductTypeName = "Gym", ProductId = 11,
                MemberProductinfoid = av.MemberProductInfoId, StatusId = 1, STATUS = "Active", SessionType = "Days", UseableDays = 30, UsedDays = 0,
                TimingFrom1 = "00:00", TimingsTo1 = "23:59", TimingFrom2 = "", TimingsTo2 = "", TimingFrom3 = "", TimingsTo3 = "", TimingFrom4 = "", TimingsTo4 = "", TimingFrom5 = "", TimingsTo5 = "",
            } });
            List<Ac_AccessVerification> offers = new List<Ac_AccessVerification>();
            List<Ac_MemberTimeStamp> stamps = new List<Ac_MemberTimeStamp>();
            bool timestampStatus = false;
            int stampId = 0;
            string productTypeName = "", machineInfo = "", message = "";

            bool result = new AccessControl_V2_Wrapper().Ac_MemberProductinfoNew_Checkin(3, 1, 1, 1, member, At.ToString("dd-MMM-yyyy HH:mm"), new[] { "7" }, 7, deviceVerdict,
                ref offers, ref stamps, ref timestampStatus, ref stampId, ref productTypeName, "K" + member, ref machineInfo, ref message);

            Assert.Equal(allowed, result);
            // StartsWith is case-sensitive; this reason is spelled with capitals, unlike the one
            // in the slot test above.
            Assert.StartsWith(reason, stamps[0].AccessStatusReason);
        }
    }
}
