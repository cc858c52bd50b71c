using System;
using System.Data;
using System.Linq;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;
using Parser = AldeRix.QuavoLin.MailParser;

namespace QuavoLin.Tests
{
    /// <summary>
    /// MailParser (006) on MariaDB: the inboxes to read since their last mail, the parsed mails saved with
    /// their branch matched (a lead for a valid mail, an error for a valid or an invalid branch), the
    /// outcome lists and the mail ids told. Each test works on a company and centres of its own.
    /// </summary>
    public class MailParserTests : IDisposable
    {
        readonly int company, north;
        static readonly Random rnd = new Random();

        public MailParserTests()
        {
            // Companies are multiples of 5 from 24400000. The branch tenants are company + 1 and +
            // 2, so the id blocks of concurrent instances never overlap.
            lock (rnd) company = 24400000 + rnd.Next(20000) * 5;
            north = company + 1;
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name) VALUES (@c, 'Mail gyms')");
            Sql("INSERT INTO tenant (tent_tenantId, tent_Name, tent_CompanyId) VALUES (@c + 1, 'North', @c), (@c + 2, 'South', @c)");
            // This last mail time is what ReadMail_fromDate reports as FromDate before the save.
            Sql("INSERT INTO MailParser_Company (CompanyID, EmailID, LastMailDate) VALUES (@c, 'leads@mail.example', '2026-12-01 08:00:00')");
            // One company-level address (no branch) and one address per branch.
            Sql("INSERT INTO MailParser_EmailID (CompanyID, BranchID, EmailID) VALUES (@c, NULL, 'owner@mail.example'), (@c, @c + 1, 'north@mail.example'), (@c, @c + 2, 'south@mail.example')");
        }

        public void Dispose()
        {
            // Members and their enquiry history go before the company's tenants and the company
            // they hang off.
            Sql("DELETE FROM gym_enquiryhistory WHERE enhi_tenantId IN (@c + 1, @c + 2)");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId IN (@c + 1, @c + 2)");
            Sql("DELETE FROM MailParser_Details WHERE CompanyID = @c");
            Sql("DELETE FROM MailParser_EmailID WHERE CompanyID = @c");
            Sql("DELETE FROM MailParser_Company WHERE CompanyID = @c");
            Sql("DELETE FROM tenant WHERE tent_CompanyId = @c");
            Sql("DELETE FROM Company WHERE comp_CompanyId = @c");
        }

        object Sql(string sql) { return TestDb.Scalar(sql, null, "@c", company); }

        [Fact]
        public void MailsSinceTheLastOne_AreSavedAsLeadsOrErrorsByBranch()
        {
            DataRow inbox = Parser.ReadMail_fromDate().Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["CompanyID"]) == company);
            Assert.Equal(new DateTime(2026, 12, 1, 8, 0, 0), inbox["FromDate"]);
            Assert.Equal("Mail gyms", Parser.Get_Mail_CompanyDetails().Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["CompanyID"]) == company)["CompanyName"]);
            Assert.Equal(new[] { "North", "South" }, Parser.GetBranchRecord(company).Rows.Cast<DataRow>().Select(r => (string)r["BranchName"]));

            // This is the highest id before the save. The three outcome reads below are passed it
            // and then narrowed to this company.
            int maxId = Convert.ToInt32(Sql("SELECT IFNULL(MAX(Id), 0) FROM MailParser_Details"));
            DataTable mails = new DataTable();
            // The columns are added in the order of the values in Rows.Add. CompanyID is typed int
            // and the others are strings, with MailDate added as a DateTime.
            foreach (string c in new[] { "CompanyID", "Branch", "Name", "MobileNo", "EmailID", "Comments", "Subject" }) mails.Columns.Add(c, c == "CompanyID" ? typeof(int) : typeof(string));
            mails.Columns.Add("MailDate", typeof(DateTime));
            // The first mail is a valid lead for North. The second names North but has no name or
            // contact, so it becomes a valid-branch error. The third names a branch the company
            // lacks.
            mails.Rows.Add(company, "North", "Nina Lead", "9876500001", "", "Wants yoga", "Enquiry", new DateTime(2026, 12, 2, 9, 30, 0));
            mails.Rows.Add(company, "North", "", "", "", "No contact", "Enquiry", new DateTime(2026, 12, 2, 10, 0, 0));
            mails.Rows.Add(company, "East", "Ed Lost", "9876500003", "", "", "Enquiry", new DateTime(2026, 12, 3, 11, 0, 0));
            using (MySqlTransaction tran = DataProvider.GetTransaction())
            {
                // The time passed is the newest mail's time, which becomes the inbox's next
                // FromDate.
                Parser.Save_MailParser_Details(tran, mails, new DateTime(2026, 12, 3, 11, 0, 0));
                tran.Commit();
            }

            DataRow success = Parser.ReadMail_Success(maxId).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["CompanyID"]) == company);
            Assert.Equal(north, Convert.ToInt32(success["BranchID"]));
            Assert.Equal("Nina Lead", Sql("SELECT meco_FirstName FROM gym_memberCommon WHERE meco_Commonid = " + Convert.ToInt32(success["MemberID"]) + " AND meco_tenantId = @c + 1 AND meco_Type = 'Enquiry'"));
            Assert.Equal(new DateTime(2026, 12, 2, 9, 30, 0), Sql("SELECT enhi_enquiryDate FROM gym_enquiryhistory WHERE enhi_tenantId = @c + 1"));

            DataRow invalidData = Parser.ReadMail_ErrorValidBranch(maxId).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["CompanyID"]) == company);
            Assert.Equal("No contact", invalidData["Comments"]);
            DataRow unknownBranch = Parser.ReadMail_ErrorInvalidBranch(maxId).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["CompanyID"]) == company);
            Assert.Equal("No branch named East", unknownBranch["ErrorMessage"]);
            // Only the valid mail created a member; neither error did.
            Assert.Equal(1L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM gym_memberCommon WHERE meco_tenantId IN (@c + 1, @c + 2)")));

            Assert.Equal(new DateTime(2026, 12, 3, 11, 0, 0), Parser.ReadMail_fromDate().Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["CompanyID"]) == company)["FromDate"]);
            // GetEmailID takes the company id as a string and returns all three addresses.
            Assert.Equal(3, Parser.GetEmailID(company.ToString()).Rows.Count);
            // A branch gets the company-level address followed by its own. A null branch gets the
            // company-level one only.
            Assert.Equal(new[] { "owner@mail.example", "north@mail.example" }, Parser.getcompanylevelemailid(company, north).Rows.Cast<DataRow>().Select(r => (string)r["EmailID"]));
            Assert.Equal(new[] { "owner@mail.example" }, Parser.getcompanylevelemailid(company, null).Rows.Cast<DataRow>().Select(r => (string)r["EmailID"]));
        }
    }
}
