using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// ContractManagementBLL's recurring collections on MariaDB: the OTP of a collection, the bank files
    /// and the bank's answers, as the collection pages call them. Each test works on a tenant of its own
    /// (ids 29000000-29499999 in tens; member, user and company ids from it), removed afterwards.
    /// </summary>
    public class ContractCollectionTests : IDisposable
    {
        static readonly Random rnd = new Random();
        readonly int tenant;
        readonly DateTime day = DateTime.Today;

        public ContractCollectionTests()
        {
            // Ids are 29000000 plus a multiple of ten up to 29499990. The nine ids after each
            // tenant serve as its member ids without touching another test's.
            lock (rnd) tenant = 29000000 + rnd.Next(50000) * 10;
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        public void Dispose()
        {
            // All three tables key on TenantID; the names come only from this fixed list.
            foreach (string t in new[] { "gym_recurringdownload", "gym_bankfileresponse", "gym_recurringfinaldownload" })
                Sql("DELETE FROM " + t + " WHERE TenantID = @t");
            Sql("DELETE FROM onlinebankfilesettings WHERE obfs_tenantid = @t");
            Sql("DELETE FROM otp_history WHERE otp_tenantid = @t");
            Sql("DELETE FROM tenant WHERE tent_tenantId = @t");
            // Users and member rows are keyed by their own ids, not by tenant. Hence the user id
            // equal to the tenant and the tenant..tenant+9 range.
            Sql("DELETE FROM Users WHERE UserId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_Commonid BETWEEN @t AND @t + 9");
        }

        [Fact]
        public void Otp_GoesToTheTenantsAdmin_IsLogged_AndMatchesOnceOnly()
        {
            // The tenant's admin user id and company id are both the tenant id.
            Sql("INSERT INTO tenant (tent_tenantId, tent_CompanyId, tent_AdminUserId) VALUES (@t, @t, @t)");
            Sql("INSERT INTO Users (UserId, UserName, CompanyId, user_emailid) VALUES (@t, 'admin', @t, 'admin@club.test')");
            DataRow user = (DataRow)Assert.Single(ContractManagementBLL.getuserDetailsforotpBLL(tenant, tenant).Tables[0].Rows);
            Assert.Equal("admin@club.test", user["user_emailid"]);
            // With another id as the first argument no admin is found, so the OTP mail has no
            // recipient.
            Assert.Empty(ContractManagementBLL.getuserDetailsforotpBLL(tenant + 1, tenant).Tables[0].Rows);

            // The procedure writes the new OTP's id here; it is read only after the call.
            MySqlParameter id = new MySqlParameter("@p_otp_id", MySqlDbType.Int32) { Direction = ParameterDirection.Output };
            Assert.Equal(1, ContractManagementBLL.LogRecurringotpbysendgridBLL(new[] {
                new MySqlParameter("@p_otp_message", "Your OTP is 4821"), new MySqlParameter("@p_otp_pagename", "recurringdownload.aspx"),
                new MySqlParameter("@p_otp_hexcode", "4821"), new MySqlParameter("@p_otp_createdby", tenant),
                new MySqlParameter("@p_otp_createddate", DateTime.Now), new MySqlParameter("@p_userid", tenant),
                new MySqlParameter("@p_Tenantid", tenant), id }));
            int otp = Convert.ToInt32(id.Value);

            // A wrong code matches nothing. The right code matches once, and a second use of it
            // matches nothing.
            Assert.Empty(ContractManagementBLL.validateotprccBLL("1111", otp, tenant, tenant).Rows);
            Assert.Single(ContractManagementBLL.validateotprccBLL("4821", otp, tenant, tenant).Rows);
            Assert.Empty(ContractManagementBLL.validateotprccBLL("4821", otp, tenant, tenant).Rows);
        }

        [Fact]
        public void BankFile_IsListedAndSearched_AndTheUploadIsCheckedAgainstIt()
        {
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_FirstName, meco_LastName) VALUES (@t, 'Asha', 'Rao'), (@t + 1, 'Zed', 'Khan')");
            // CustomerID is "member_bill" with bill = member + 5. For tenant 29000010 that gives
            // "29000010_29000015". Both rows share token set "T" + tenant.
            foreach (int m in new[] { tenant, tenant + 1 })
                Sql("INSERT INTO gym_recurringdownload (CustomerID, TenantID, installmentDate, Uniquetokenset) VALUES (CONCAT(@p0, '_', @p1), @t, @p2, @p3)",
                    m, m + 5, day, "T" + tenant);
            Assert.Equal(2, ContractManagementBLL.getbankfileBLL(tenant.ToString(), day.ToString("yyyy-MM-dd"), "", "", 0, 10).Rows.Count);
            // With 1 as the fifth argument only one of the two rows comes back; with 0, both.
            Assert.Single(ContractManagementBLL.getbankfileBLL(tenant.ToString(), day.ToString("yyyy-MM-dd"), "", "", 1, 10).Rows);
            // The name search matches the second member's first name. The member id search matches
            // only the first member.
            DataRow found = (DataRow)Assert.Single(ContractManagementBLL.getbankfileBLL(tenant.ToString(), day.ToString("yyyy-MM-dd"), "name", "Zed", 0, 10).Rows);
            Assert.Equal((tenant + 1) + "_" + (tenant + 6), found["CustomerID"]);
            Assert.Single(ContractManagementBLL.getbankfileBLL(tenant.ToString(), day.ToString("yyyy-MM-dd"), "memberid", tenant.ToString(), 0, 10).Rows);

            Assert.Equal(2, ContractManagementBLL.BLLVerifyuploadTokenSet("T" + tenant, tenant).Tables[0].Rows.Count);
            // The token set is checked per tenant, so another tenant finds none of its rows.
            Assert.Empty(ContractManagementBLL.BLLVerifyuploadTokenSet("T" + tenant, tenant + 1).Tables[0].Rows);

            DataTable upload = new DataTable();
            foreach (string c in new[] { "CustomerID", "BillID", "ResponseCode", "ResponseReason" }) upload.Columns.Add(c);
            // Bill tenant+5 was downloaded and comes back in table 0 with its token set. Bill
            // tenant+9 was not and is returned in table 1.
            upload.Rows.Add(tenant, tenant + 5, "AP", "Transaction Successful");
            upload.Rows.Add(tenant, tenant + 9, "DP", "Unknown");
            DataSet checkedRows = ContractManagementBLL.VerifyRecurringuploaddataBLL(upload);
            Assert.Equal("T" + tenant, ((DataRow)Assert.Single(checkedRows.Tables[0].Rows))["Uniquetokenset"]);
            Assert.Equal((tenant + 9).ToString(), ((DataRow)Assert.Single(checkedRows.Tables[1].Rows))["BillID"]);
        }

        [Fact]
        public void SABankFile_AnswersAreReadWithTheTenantsResponseCodes_AndStored()
        {
            // The tenant's codes map record type 2 and, under it, reason 05. Those give the DP
            // row's reason.
            Sql("INSERT INTO onlinebankfilesettings (obfs_tenantid, obfs_companyid, obfs_merchantname, obfs_responsecodes) VALUES (@t, @t, 'Club', @p0)",
                "{\"recordtype\":{\"2\":\"EFT\"},\"reasoncode\":{\"2\":{\"05\":\"Insufficient funds\"}}}");
            Assert.Equal("Club", ContractManagementBLL.BLLGetBankFileDetails(tenant, tenant).Rows[0]["obfs_merchantname"]);

            // The columns are read by position: c0 record type, c2 card, c4 "member-bill date"
            // reference, c8 reason code.
            DataTable file = new DataTable();
            for (int i = 0; i < 10; i++) file.Columns.Add("c" + i);
            file.Rows.Add("4", "", "4111", "", "101-7 261213", "", "", "", "00", "261213");
            file.Rows.Add("2", "", "4222", "", "102-8 261213", "", "", "", "05", "261213");
            file.Rows.Add("4", "", "4333", "", "103-9 261213", "", "", "", "99", "261213");
            file.Rows.Add("99", "", "", "", "", "", "", "", "", "");
            // Types 4/00, 2/05 and 4/99 give AP, DP and PD. The type 99 row gives no answer.
            DataTable answers = ContractManagementBLL.getfilterData_SURETRANSACT(file, tenant);
            Assert.Equal(new[] { "AP", "DP", "PD" }, answers.Rows.Cast<DataRow>().Select(r => (string)r["ResponseCode"]));
            Assert.Equal("Insufficient funds", answers.Rows[1]["ResponseReason"]);
            // "102-8 261213" splits into member 102 and bill 8.
            Assert.Equal(new object[] { "102", "8" }, new[] { answers.Rows[1]["CustomerID"], answers.Rows[1]["BillID"] });
            Assert.NotEqual("4222", answers.Rows[1]["CreditCardNo"]);

            // A reason code the tenant's codes do not list for a listed type leaves the reason empty.
            Assert.Equal("", ContractManagementBLL.SURETRANSACT_ResponseReason("2", "51", tenant)["Reason"]);

            // The answers carry no tenant, so it is added before storing; all three are stored.
            answers.Columns.Add("TenantID");
            foreach (DataRow r in answers.Rows) r["TenantID"] = tenant;
            Assert.Equal(3, ContractManagementBLL.StoreSABankFileHistory(answers));
            Assert.Equal("Insufficient funds", Sql("SELECT ResponseReason FROM gym_bankfileresponse WHERE TenantID = @t AND FileType = 'SA' AND BillID = '8'"));
        }

        [Fact]
        public void SABankFile_Download_StoresTheMembersCardNumber()
        {
            // The club id lies outside every test tenant range, so the rows written under it are
            // removed by that id in the finally block.
            const int club = 43070003;
            DataTable batch = new DataTable();
            // The column names and cells keep the file's leading tabs. The store must strip them,
            // as the CustomerID "43070001_43070002" looked up below shows.
            foreach (string c in new[] { "\t00", "\t20261214", "\t123456", "\t987654", "SAMEDAY", " ", "  " }) batch.Columns.Add(c);
            batch.Rows.Add(50, "\t000123", "\t4111111111111111", "ASHA RAO", "\t43070001-43070002 261220", "\t261220", "\t100.50");
            // Only the type 50 row is stored; the count is 1.
            batch.Rows.Add(99, "\t100.50", 1, "", "", "", "");
            DataSet file = new DataSet();
            file.Tables.Add(batch);
            try
            {
                Assert.Equal(1, ContractManagementBLL.StoreDownloadedDataBLL_SURETRANSACT(file, "T" + club, day, 7, DateTime.Now, club.ToString()));
                string card = (string)TestDb.Scalar("SELECT CardNo FROM gym_recurringdownload WHERE TenantID = @c AND CustomerID = '43070001_43070002'", null, "@c", club);
                // The card is stored encrypted, and only the key turns it back into the number.
                Assert.Equal("4111111111111111", Common.DecryptWithKeyNEW(card, "YOUR_CARD_KEY"));
            }
            finally
            {
                TestDb.Scalar("DELETE FROM gym_recurringdownload WHERE TenantID = @c", null, "@c", club);
            }
        }

        [Fact]
        public void RccAnswerFile_RowsFromGetfilterData_AreStored()
        {
            DataTable file = new DataTable();
            foreach (string c in new[] { "CustomerID", "ResponseCode", "CreditCardNo", "ExpirationDate" }) file.Columns.Add(c);
            file.Rows.Add("101_7", "AP", "4111111111111111", "2812");
            // getfilterData takes the bill id 7 from "101_7".
            foreach (DataRow r in ContractManagementBLL.getfilterData(file).Rows)
                Assert.Equal(1, ContractManagementBLL.InsertRccRecordsFieldBLL(TestDb.P("@TenantID", tenant, "@CustomerID", r["CustomerID"], "@BillID", r["BillID"],
                    "@ResponseCode", r["ResponseCode"], "@CreditCardNo", r["CreditCardNo"], "@ExpirationDate", r["ExpirationDate"], "@CreatedDate", DateTime.Now)));
            // "2812" is stored as the last day of that month.
            Assert.Equal(new DateTime(2028, 12, 31), Sql("SELECT ExpirationDate FROM gym_bankfileresponse WHERE TenantID = @t AND BillID = '7'"));
        }

        [Fact]
        public void RccRecords_AndTheFinalDownload_AreStored()
        {
            // This parameter set has no card fields; the row is stored as file type RCC.
            Assert.Equal(1, ContractManagementBLL.InsertRccRecordsFieldBLL(new[] {
                new MySqlParameter("@TenantID", tenant), new MySqlParameter("@CustomerID", "101"), new MySqlParameter("@BillID", "7"),
                new MySqlParameter("@ResponseCode", "DP"), new MySqlParameter("@ResponseReason", "Card expired"),
                new MySqlParameter("@Uniquetokenset", "T" + tenant), new MySqlParameter("@CreatedDate", DateTime.Now) }));
            Assert.Equal("Card expired", Sql("SELECT ResponseReason FROM gym_bankfileresponse WHERE TenantID = @t AND FileType = 'RCC' AND BillID = '7'"));

            DataTable final = new DataTable();
            foreach (string c in new[] { "TenantID", "CustomerID", "CardNo", "Amount" }) final.Columns.Add(c);
            final.Rows.Add(tenant, "101_7", "4111111111111111", "250.00");
            final.Rows.Add(tenant, "102_8", "", "300.00");
            // Both rows are stored, including one with no card.
            Assert.Equal(2, ContractManagementBLL.storefinaldownloadeddata(final, day, DateTime.Now, 3));
            string card = (string)Sql("SELECT CardNo FROM gym_recurringfinaldownload WHERE TenantID = @t AND CustomerID = '101_7'");
            Assert.Equal("4111111111111111", Common.DecryptWithKeyNEW(card, "YOUR_CARD_KEY"));
            Assert.NotEqual("4111111111111111", card);
            // An empty card is stored as empty rather than encrypted.
            Assert.Equal("", Sql("SELECT CardNo FROM gym_recurringfinaldownload WHERE TenantID = @t AND CustomerID = '102_8'"));
        }
    }
}
