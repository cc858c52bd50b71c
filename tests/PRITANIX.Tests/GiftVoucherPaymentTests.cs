using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using NORROFEN;
using SmtpStandIn;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>Gift vouchers, the payments grid and the POS / prepaid look-ups (Payment, BillingBLL) on tenants 34300000-34399999.</summary>
    public class GiftVoucherPaymentTests
    {
        private static readonly SmtpRecorder Smtp = new SmtpRecorder(23401, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "i34-mails"));
        private readonly Membership m = new Membership(new Random().Next(34300000, 34399999));

        /// <summary>
        /// Two vouchers sold on a bulk voucher bill, one already expired: the valid one pays up to its
        /// value; more than it, the expired one, a used one and an unknown number are refused; the
        /// vouchers issued list the one still valid.
        /// </summary>
        [Fact]
        public void Vouchers_SoldInBulkThenCheckedOnPayment()
        {
            string gv = "GV" + m.Tenant, old = "GX" + m.Tenant;
            string rows = "[{\"GiftVoucherId\":\"" + gv + "\",\"Amount\":500,\"ExpiryDate\":\"2099-12-31\",\"BillId\":" + m.Bill + ",\"MemberId\":" + m.Member + "},"
                + "{\"GiftVoucherId\":\"" + old + "\",\"Amount\":300,\"ExpiryDate\":\"2020-01-31\",\"BillId\":" + m.Bill + ",\"MemberId\":" + m.Member + "}]";
            MySqlTransaction tran = DataProvider.GetTransaction();
            Assert.Equal(2, BillingBLL.insertGvUsage(tran, rows, m.Tenant, "2027-03-01"));
            tran.Commit();

            Assert.Equal(" ~@@~success~@@~500.00", Payment.getgiftvoucher(gv, "400", m.Tenant, "UTC"));
            Assert.StartsWith("Value of the Gift Voucher is less", Payment.getgiftvoucher(gv, "600", m.Tenant, "UTC"));
            Assert.Equal("GV has expired~@@~error", Payment.getgiftvoucher(old, "100", m.Tenant, "UTC"));
            Assert.Equal("Invalid GV Id.~@@~error~@@~-1", Payment.getgiftvoucher("GV0", "100", m.Tenant, "UTC"));
            Assert.Equal("Asha Rao", ((DataRow)Assert.Single(MembershipDetailsBLL.GiftvoucherIssuedTo(m.Tenant.ToString(), DateTime.Today.ToString("yyyy-MM-dd")).Rows))["IssuedTo"]);
            Membership.Scalar("UPDATE gym_giftvoucher SET gv_Used = 1 WHERE gv_Number = @p0", gv);
            Assert.Equal("This GV is already used~@@~error", Payment.getgiftvoucher(gv, "100", m.Tenant, "UTC"));
        }

        /// <summary>A voucher of 500 of which 400 paid a bill (purchase.SaveBill; tenant 39300000-39599999) is reported as used.</summary>
        [Fact]
        public void Voucher_UsedOnABill_ReportedUsed()
        {
            BillingTestDb.Session();
            int tenant = BillingTestDb.NewTenant(new Random().Next(39300000, 39600000));
            Membership.Scalar("INSERT INTO gym_giftvoucher (gv_Number, gv_TenantId, gv_Amount) VALUES (@p0, @p0, 500)", tenant);
            AldeRix.CylaRio.BillingModel bill = BillingTestDb.MembershipBill(tenant, 400m, 400m, "gift voucher");
            bill.ClsPaymentData[0].Bipy_ChequeNo = tenant.ToString();
            BillingTestDb.SaveBill(tenant, bill);
            Assert.Equal("This GV is already used~@@~error", Payment.getgiftvoucher(tenant.ToString(), "100", tenant, "UTC"));
        }

        private static readonly Vouchagram.VoucherService Service = new Vouchagram.VoucherService(23402);

        /// <summary>The club's account with the outside voucher service (credit bought, 300 redeemed) and its SMTP account.</summary>
        private void OutsideVoucherClub(decimal credit)
        {
            Membership.Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_TEXT, PRM_Value, PRM_TenantID, prm_Status) VALUES ('Vouchagram', 'http://127.0.0.1:23402/Consume?key=k', '1', @p0, 'Active'), ('vouchagram notification', '', @p1, @p0, 'Active'), ('MailParam', 'mailfrom', 'club@example.com', @p0, 'Active'), ('MailParam', 'mailsmtpserver', '127.0.0.1', @p0, 'Active'), ('MailParam', 'mailportno', '23401', @p0, 'Active'), ('MailParam', 'isssl', 'no', @p0, 'Active')",
                m.Tenant, "desk" + m.Tenant + "@example.com");
            Membership.Scalar("INSERT INTO gym_vouchagramcredit (vgc_TenantId, vgc_Amount) VALUES (@p0, @p1)", m.Tenant, credit);
            Membership.Scalar("INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType) VALUES (@p0, @p1, 300, 'Vouchagram')", m.Tenant, m.Bill);
        }

        /// <summary>
        /// A voucher of the outside voucher service while the club's credit with it is used up: refused
        /// before the service is asked, and the addresses to notify get the alert over SMTP.
        /// </summary>
        [Fact]
        public void OutsideVoucher_CreditUsedUp_RefusedAndNotified()
        {
            OutsideVoucherClub(300);
            Assert.StartsWith("The credit limit for redeeming Vouchgram vouchers has been crossed", Payment.getgiftvoucher("VG123", "100", m.Tenant, "UTC"));
            Assert.Contains(Smtp.Mails, mail => mail.To.Contains("desk" + m.Tenant + "@example.com"));
        }

        /// <summary>
        /// With credit left: a valid outside voucher is consumed for its value with the service's
        /// authorisation; once recorded here it is refused as consumed; an unknown one as invalid.
        /// </summary>
        [Fact]
        public void OutsideVoucher_ConsumedOnceThenRefused()
        {
            OutsideVoucherClub(1000);
            string vg = "VG" + m.Tenant;
            Service.Issue(vg, 500);
            Assert.StartsWith(" ~@@~success~@@~500~@@~AUTH", Payment.getgiftvoucher(vg, "400", m.Tenant, "UTC"));
            Assert.Contains(Service.Requests, r => r.StartsWith("/Consume?key=k&shopcode=" + m.Tenant + "&voucherNumber=" + vg));
            Membership.Scalar("INSERT INTO gym_giftvoucher (gv_Number, gv_TenantId, gv_Amount, gv_Used) VALUES (@p0, @p1, 500, 1)", vg, m.Tenant);
            Assert.Equal("This voucher is already consumed.~@@~error", Payment.getgiftvoucher(vg, "400", m.Tenant, "UTC"));
            Assert.Equal("This voucher is invalid.~@@~error", Payment.getgiftvoucher("VG9" + m.Tenant, "400", m.Tenant, "UTC"));
        }

        /// <summary>
        /// The grid filtered by kind is paged over the bills of that kind: the membership bill makes the
        /// first page of one, though a later shop bill comes before it in the club's list.
        /// </summary>
        [Fact]
        public void PaymentsGrid_FilteredPageTakenFromTheFilteredBills()
        {
            Membership.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount, Bill_Balance, Bill_No) VALUES (@p0, @p1, 50, 0, 2)", m.Tenant, m.Member);
            Assert.Equal(m.Bill, ((DataRow)Assert.Single(Payment.objSource_FillGridBrief("billType = 'membership'", m.Tenant.ToString(), "", "", 0, 1).Rows))["Bill_BillingID"]);
        }

        /// <summary>
        /// The club's bills for the payments grid, a page at a time with their count and filtered by
        /// kind; the POS decimals and currency; the member's five latest prepaid transactions; a
        /// campaign's prices for a package.
        /// </summary>
        [Fact]
        public void PaymentsGrid_AndLookups()
        {
            Membership.Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount, Bill_Balance, Bill_No) VALUES (@p0, @p1, 50, 0, 2)", m.Tenant, m.Member);
            Assert.Single(Payment.objSource_FillGridBrief("billType In ('All')", m.Tenant.ToString(), m.Member.ToString(), "", 1, 1).Rows);
            Assert.Equal(m.Bill, ((DataRow)Assert.Single(Payment.objSource_FillGridBrief("billType = 'membership'", m.Tenant.ToString(), "", "", 0, 10).Rows))["Bill_BillingID"]);

            Membership.Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_TEXT, PRM_Value, PRM_TenantID, prm_Status) VALUES ('posdecimal', 'decimals', '2', @p0, 'Active')", m.Tenant);
            DataSet pos = Payment.Get_Posdecimal_and_Currency(m.Tenant, "posdecimal");
            Assert.Equal("2", pos.Tables[0].Rows[0]["posdecimal"]);
            Assert.Equal("INR", pos.Tables[1].Rows[0]["currency"]);

            for (int i = 1; i <= 6; i++)
                Membership.Scalar("INSERT INTO gym_prepaiddeposittransaction (TenantId, MemberId, TranType, Credit, CreatedDate) VALUES (@p0, @p1, 'credit', @p2, @p3)", m.Tenant, m.Member, i * 10, new DateTime(2027, 3, i));
            DataTable prepaid = Payment.Get_LatestPrepaidTransaction(1, m.Tenant, m.Member).Tables[0];
            Assert.Equal(5, prepaid.Rows.Count);
            Assert.Equal(60m, prepaid.Rows[0]["Credit"]);

            int camp = Convert.ToInt32(Membership.Scalar("INSERT INTO gym_campaign (Camp_TenantId, Camp_Name) VALUES (@p0, 'Less each'); SELECT LAST_INSERT_ID()", m.Tenant));
            Membership.Scalar("INSERT INTO gym_campaignproduct (cp_CampaignId, cp_PackageId, cp_ProductId, cp_Price) VALUES (@p0, @p1, @p2, 800), (@p0, 0, @p2, 850)", camp, m.Tenant, m.Product);
            DataTable prices = BillingBLL.GetDecrementalCampaignData(new[] { new MySqlParameter("p_campaignid", camp), new MySqlParameter("p_packageid", m.Tenant), new MySqlParameter("p_tenantid", m.Tenant) });
            Assert.Equal(800m, ((DataRow)Assert.Single(prices.Rows))["cp_Price"]);
        }
    }
}
