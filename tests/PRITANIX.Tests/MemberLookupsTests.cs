using System;
using System.Data;
using System.Linq;
using AldeRix.CylaRio.v2;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's member look-ups on MariaDB, as the member pages and the API call them (MemberCommonBLL,
    /// Common, EMailBll): each test has a club of its own (tenant ids 33000000-33999999) with a member
    /// (id = tenant) and ids up to tenant + 9 for its other members, products and users.
    /// </summary>
    public class MemberLookupsTests
    {
        /// <summary>
        /// Random is not thread-safe, and test classes may run in parallel, so every draw from it
        /// takes a lock on it.
        /// </summary>
        static readonly Random rnd = new Random();

        /// <summary>
        /// Sets up a club whose tenant id is a multiple of ten and also serves as its country,
        /// state, city and first member id. Ids tenant + 1 to tenant + 9 stay free for the test's
        /// own rows.
        /// </summary>
        static int NewClub()
        {
            int tenant;
            // Next's upper bound is exclusive, so 3312345 gives tenant 33123450. Its ids run to
            // 33123459 and never reach the next club's range.
            lock (rnd) tenant = rnd.Next(3300000, 3400000) * 10;
            // The country, state and city share the tenant's id, so each club has its own places.
            // The tenant row and the member addresses point at them by that id.
            Scalar("INSERT INTO CountryMaster (Coma_Id, Coma_Name, Coma_StdCode) VALUES (@p0, 'India', '+91'); INSERT INTO StateMaster (Stma_StateCode, Stma_StateName, Stma_CountryCode) VALUES (@p0, 'Karnataka', @p0); " +
                "INSERT INTO CityMaster (Cima_CityCode, Cima_CityName, Cima_StateCode) VALUES (@p0, 'Mysore', @p0)", tenant);
            // The club's currency INR and country feed GetCurrencyCode, the mobile country code
            // and the API's wallet currency.
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone, tent_Currency, tent_Country) VALUES (@p0, 'Lake club', 'UTC', 'INR', @p0)", tenant);
            // The tests depend on these values: Asha has balance 120, prepaid 80 (the wallet) and
            // language 2. Ravi (tenant + 1) has no e-mail and language 1.
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_EmailAddress, meco_Status, meco_Balance, meco_PrepaidBalance, meco_LanguageId) " +
                "VALUES (@p0, @p0, 'Asha', 'Rao', '9876543210', 'asha@example.com', 'Active', 120, 80, 2), (@p0 + 1, @p0, 'Ravi', 'Rao', '9876500000', NULL, 'Active', 0, 0, 1)", tenant);
            return tenant;
        }

        /// <summary>A member is related to another (once only), listed with him, and the relation removed (once only).</summary>
        [Fact]
        public void RelatedMembers_AddedListedAndRemoved()
        {
            int tenant = NewClub(), other = tenant + 1;

            // The same pair again gives 0, even under another relation name, so two members are
            // related once only.
            Assert.Equal(1, MemberCommonBLL.AddMemberRelation(tenant.ToString(), tenant.ToString(), other.ToString(), "Spouse", "7"));
            Assert.Equal(0, MemberCommonBLL.AddMemberRelation(tenant.ToString(), tenant.ToString(), other.ToString(), "Brother", "7"));
            // An empty related id lists all of the member's relations.
            DataRow related = MemberCommonBLL.GetMemberRelation(tenant, tenant.ToString(), "").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { other, "Spouse", "Ravi" }, new[] { related["mere_RelatedMemberId"], related["mere_RelationName"], related["meco_FirstName"] });
            Assert.Single(MemberCommonBLL.GetMemberRelation(tenant, tenant.ToString(), other.ToString()).Rows);
            // Filtering by the member himself finds nothing, because he is not among his own
            // relations.
            Assert.Empty(MemberCommonBLL.GetMemberRelation(tenant, tenant.ToString(), tenant.ToString()).Rows);

            Assert.Equal(1, MemberCommonBLL.RemoveMemberRelation(tenant.ToString(), tenant.ToString(), other.ToString(), "7"));
            // A second removal finds no relation left and answers 0.
            Assert.Equal(0, MemberCommonBLL.RemoveMemberRelation(tenant.ToString(), tenant.ToString(), other.ToString(), "7"));
            Assert.Empty(MemberCommonBLL.GetMemberRelation(tenant, tenant.ToString(), "").Rows);
        }

        /// <summary>
        /// The member's card number (none, then changed), e-mail change, wallet, language (by member and by bill),
        /// the club's currency and mobile country code, and a search-index failure logged.
        /// </summary>
        [Fact]
        public void MemberDetails_CardEmailWalletLanguageCurrencyAndCountryCode()
        {
            int tenant = NewClub();
            // The bill is only there to reach the member's language through Getmemberlanguage.
            object bill = Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID) VALUES (@p0, @p0); SELECT LAST_INSERT_ID()", tenant);

            // A member without a card number gives an empty string, not null.
            Assert.Equal("", MemberCommonBLL.GetCardNumber(tenant.ToString(), tenant.ToString()));
            Assert.Equal(1, MemberCommonBLL.UpdateCardNo("CARD-" + tenant, tenant.ToString(), tenant.ToString(), "7", "2026-12-13 10:00:00"));
            Assert.Equal("CARD-" + tenant, MemberCommonBLL.GetCardNumber(tenant.ToString(), tenant.ToString()));
            Assert.Equal(1, MemberCommonBLL.Updateemailid(tenant, "asha.rao@example.com"));
            // isemailidsame is checked against the data re-read after the update, so the new
            // address must already be saved.
            Assert.True(MemberCommonBLL.isemailidsame("asha.rao@example.com", MemberCommonBLL.MemberCommon_GetData(tenant, tenant)));
            Assert.Equal(80m, MemberCommonBLL.GetDigitalWalletBalance(tenant).Rows[0]["WalletBalance"]);
            // By bill this gives Asha's language 2. By member id tenant + 1 it gives Ravi's 1.
            Assert.Equal(2, MemberCommonBLL.Getmemberlanguage(bill.ToString()).Rows[0]["memberLanguageId"]);
            Assert.Equal(1, MemberCommonBLL.GetMemberlanguage_get(new[] { new MySql.Data.MySqlClient.MySqlParameter("@memberid", tenant + 1) }).Rows[0]["memberLanguageId"]);
            // tenant + 9 is no row NewClub sets up, and the second entry comes back empty.
            Assert.Equal(new[] { "INR", "" }, MemberCommonBLL.GetCurrencyCode(tenant, tenant + 9));
            Assert.Equal("+91", MemberCommonBLL.getMobileCountry_Code_ByTenantId(tenant.ToString()).Rows[0]["Coma_StdCode"]);
            // A null error still logs one row for the member.
            Assert.Equal(1, Common.BLL_ElasticSearch_ErrorLog(tenant, null));
            // COUNT(*) comes back from MySQL as a long, hence 1L.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM ElasticSearch_ErrorLog WHERE MemberId = @p0", tenant));
        }

        /// <summary>
        /// The member's memberships and visits: product types active or not, regularity, the appointment check
        /// by status, the app installs, the receipt for its original and the bill's discount coupon.
        /// </summary>
        [Fact]
        public void MembershipsVisitsReceiptAndCoupon()
        {
            int tenant = NewClub();
            Scalar("INSERT INTO gym_producttype (prty_Id, prty_name) VALUES (@p0, 'Gym'), (@p0 + 1, 'Swim')", tenant);
            // After a multi-row insert, LAST_INSERT_ID gives the first row's id. So mepi is the
            // Swim membership that expired in 2020, and the Gym one runs until a month from today.
            object mepi = Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status, Mepi_ProdType, Mepi_ExpiryDate) VALUES " +
                "(@p0, @p0, @p0, 1, @p0 + 1, '2020-01-31'), (@p0, @p0, @p0, 1, @p0, @p1); SELECT LAST_INSERT_ID()", tenant, DateTime.Today.AddMonths(1));
            Scalar("INSERT INTO ScheduleXref_Members (Xref_ScheduleId, MemberId, MemberProductInfoId, StatusId) VALUES (@p0, @p0, @p1, 1)", tenant, mepi);
            // There are three visits. One allowed visit two days ago counts. The 2020 visit is
            // outside 30 days, and the denied one (AccessStatus 0) does not count either. So
            // Visits30Days is 1.
            Scalar("INSERT INTO Ac_MemberTimeStamp (MemberID, MemberTenantId, TimeStampTenantid, AccessStatus, `TimeStamp`) VALUES (@p0, @p0, @p0, 1, @p1), (@p0, @p0, @p0, 1, '2020-01-01'), (@p0, @p0, @p0, 0, @p1)",
                tenant, DateTime.Now.AddDays(-2).Date);
            Scalar("INSERT INTO Member_DeviceDetails (memberid, tenantid, device, osversion) VALUES (@p0, @p0, 'android', '14')", tenant);
            // The bill's coupon code matches gym_couponcode by text. The tenant suffix keeps it
            // apart from other clubs' codes.
            object bill = Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_No, Bill_CouponCode) VALUES (@p0, @p0, 'B-9', @p1); SELECT LAST_INSERT_ID()", tenant, "SAVE" + tenant);
            object coupon = Scalar("INSERT INTO gym_couponmaster (CompanyId, TenantId, Description, DiscountType, Value) VALUES (@p0, @p0, 'Winter offer', 'percent', 10); SELECT LAST_INSERT_ID()", tenant);
            Scalar("INSERT INTO gym_couponcode (CouponId, Code) VALUES (@p0, @p1)", coupon, "SAVE" + tenant);
            object receipt = Scalar("INSERT INTO gym_billingreceipt (Bire_TenantId, Bire_BillNo, Bire_ReceiptNo) VALUES (@p0, @p1, 'R-4'); SELECT LAST_INSERT_ID()", tenant, bill);
            object payment = Scalar("INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType) VALUES (@p0, @p1, 500, 'cash'); SELECT LAST_INSERT_ID()", tenant, bill);
            Scalar("INSERT INTO gym_billingreceiptlink (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId) VALUES (@p0, @p1, @p2, @p3)", tenant, receipt, bill, payment);

            DataTable types = MemberCommonBLL.Producttype_getall_active_nonactive(tenant, tenant);
            // Gym is Active because its membership runs into next month. Swim's only membership
            // expired, so it is Inactive.
            Assert.Equal(new object[] { "Gym:Active", "Swim:Inactive" }, types.Rows.Cast<DataRow>().Select(r => r["prty_name"] + ":" + r["Status"]).ToArray());
            DataRow regularity = MemberCommonBLL.GetMember_Regularity_BLL(tenant, tenant).Tables[0].Rows[0];
            Assert.Equal(1m, regularity["Visits30Days"]);
            Assert.Equal(DateTime.Now.AddDays(-2).Date, regularity["LastVisit"]);
            // The appointment row is on mepi with status 1, so status 2 finds none.
            Assert.True(MemberCommonBLL.checkAppointment_withStatusOnly(mepi.ToString(), 1));
            Assert.False(MemberCommonBLL.checkAppointment_withStatusOnly(mepi.ToString(), 2));
            Assert.Equal("android", MemberCommonBLL.Get_MobileInstalldetails(tenant.ToString(), tenant.ToString()).Rows[0]["device"]);
            DataSet original = MemberCommonBLL.GetReceiptDetailsForOriginal(receipt.ToString());
            Assert.Equal(new object[] { "R-4", "B-9", "Asha" }, new[] { original.Tables[0].Rows[0]["Bire_ReceiptNo"], original.Tables[0].Rows[0]["Bill_No"], original.Tables[0].Rows[0]["meco_FirstName"] });
            Assert.Equal(500m, original.Tables[1].Rows[0]["Bipy_AmountPaid"]);
            DataRow discount = MemberCommonBLL.getDiscountCouponDetails(tenant, Convert.ToInt32(bill)).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "Winter offer", 10m }, new[] { discount["Description"], discount["Value"] });
            // Another club with no bill has no coupon rows.
            Assert.Empty(MemberCommonBLL.getDiscountCouponDetails(tenant + 1, null).Rows);
        }

        /// <summary>A member for the API, mapped to the v2 member model; a member of another club is none.</summary>
        [Fact]
        public void MemberById_MappedForTheApi()
        {
            // The client rep takes an id inside this club's range, tenant + 3.
            int tenant = NewClub(), rep = tenant + 3;
            Scalar("INSERT INTO Users (UserId, UserName, user_FirstName, user_lastName) VALUES (@p0, 'Mira S', 'Mira', 'S')", rep);
            // The address codes are the club's own ids, so the API answers with the names Mysore,
            // Karnataka and India.
            Scalar("UPDATE gym_memberCommon SET meco_EnrollmentDate = '2026-01-05 09:30:00', meco_addrFlatno = '4B', meco_addrCity = @p0, meco_addrState = @p0, meco_addrCountry = @p0, " +
                "meco_addrPinCode = '570001', meco_HostuserID = @p1, meco_nationalIn = 'X123' WHERE meco_Commonid = @p0", tenant, rep);
            Scalar("INSERT INTO Ac_MemberTimeStamp (MemberID, MemberTenantId, TimeStampTenantid, AccessStatus, `TimeStamp`) VALUES (@p0, @p0, @p0, 1, '2026-12-01 07:00:00')", tenant);

            Member member = new MemberCommonBLL().Get_MemberById(tenant, tenant);

            // Types matter here: membersince is a formatted string, balancedue a double, pincode a
            // ulong and the wallet a decimal. lastattendedat is the name of the club of the last
            // visit.
            Assert.Equal(new object[] { "Lake club", "Asha", "2026-01-05 09:30:00", 120d, "Mysore", "Karnataka", "India", 570001UL, "Mira", 80m, "INR", "Lake club" },
                new object[] { member.homeclub, member.firstname, member.membersince, member.balancedue, member.address.city, member.address.state, member.address.country,
                    member.address.pincode, member.clientrep.firstname, member.walletcredit.amount, member.walletcredit.currency, member.lastattendedat });
            // address1 begins with the flat number followed by ", ".
            Assert.StartsWith("4B, ", member.address.address1);
            // A member id with no member in this club gives null, not an empty member.
            Assert.Null(new MemberCommonBLL().Get_MemberById(tenant, tenant + 9));
        }

        /// <summary>A member without an address or client rep (tenant 39000000-39299999) answers 0 for their codes and pincode.</summary>
        [Fact]
        public void MemberById_WithoutAddressOrClientRep()
        {
            int tenant;
            // This range lies outside NewClub's 33000000-33999999, and this tenant gets no places,
            // currency or rep.
            lock (rnd) tenant = rnd.Next(39000000, 39300000);
            Scalar("INSERT INTO tenant (tent_tenantId, tent_Name, tent_Timezone) VALUES (@p0, 'Hill club', 'UTC'); INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName) VALUES (@p0, @p0, 'Ravi')", tenant);

            Member member = new MemberCommonBLL().Get_MemberById(tenant, tenant);

            // Missing codes and pincode come back as 0, and a missing client rep as id 0.
            Assert.Equal(new object[] { "Ravi", 0, 0, 0, 0UL, 0L }, new object[] { member.firstname, member.address.city_code, member.address.state_code,
                member.address.country_code, member.address.pincode, member.clientrep.id });
        }

        /// <summary>The serial number of a mail logged under the mail API's job id; an unknown job has 0.</summary>
        [Fact]
        public void MailSerialNumber_ByJobId()
        {
            int tenant = NewClub();
            long mail = Convert.ToInt64(Scalar("INSERT INTO gym_emailqueue (emqu_TenantId, emqu_MemberId, emqu_Status) VALUES (@p0, @p0, 'sent'); SELECT LAST_INSERT_ID()", tenant));

            // The queue row's id is given as the job id and comes back as its serial number.
            Assert.Equal(mail, EMailBll.QueueSMSList_Mandrill_SrNo_GetByJobId(mail));
            // An id far beyond the inserted row matches no mail and gives 0.
            Assert.Equal(0L, EMailBll.QueueSMSList_Mandrill_SrNo_GetByJobId(mail + 100000000));
        }
    }
}
