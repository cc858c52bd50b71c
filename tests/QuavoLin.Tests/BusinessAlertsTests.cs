using System;
using System.Web.UI.WebControls;
using MySql.Data.MySqlClient;
using Xunit;
using Alerts = AldeRix.QuavoLin.BusinessAlerts;

namespace QuavoLin.Tests
{
    /// <summary>
    /// BusinessAlerts (006) on MariaDB: the alert tables of a company's centres (activity not created for N
    /// days, users not logged in, average enquiries/follow-ups/bills, missed follow-up percentage) and the
    /// company list. Each test works on a company and centres of its own.
    /// </summary>
    public class BusinessAlertsTests : IDisposable
    {
        readonly int company, busy, quiet;
        static readonly Random rnd = new Random();

        public BusinessAlertsTests()
        {
            // Steps of 5 leave room for the centre ids company + 1 and company + 2, so two runs
            // never share a company or a centre. The lock guards the shared Random, which is not
            // thread-safe.
            lock (rnd) company = 24300000 + rnd.Next(20000) * 5;
            busy = company + 1; quiet = company + 2;
            Sql("INSERT INTO Company (comp_CompanyId, comp_Name, comp_website) VALUES (@c, CONCAT('Fit ', @c), 'fit.example')");
            Sql("INSERT INTO tenant (tent_tenantId, tent_Name, tent_CompanyId) VALUES (@c + 1, 'Busy club', @c), (@c + 2, 'Quiet club', @c)");
            // The users last logged in 40 and 45 days ago. The company row reports the more recent
            // login, 40 days, so a 30-day threshold lists the company and a 60-day one does not.
            Sql("INSERT INTO Users (UserId, CompanyId, user_LastLoginDate) VALUES (@c + 1, @c, CURDATE() - INTERVAL 40 DAY), (@c + 2, @c, CURDATE() - INTERVAL 45 DAY)");
        }

        public void Dispose()
        {
            // Child rows go first, then the centres and the company they reference.
            Sql("DELETE FROM gym_enquiryhistory WHERE enhi_tenantId IN (@c + 1, @c + 2)");
            Sql("DELETE FROM gym_followup WHERE fol_TenantId IN (@c + 1, @c + 2)");
            Sql("DELETE FROM gym_billing WHERE Bill_TenantId IN (@c + 1, @c + 2)");
            Sql("DELETE FROM Users WHERE CompanyId = @c");
            Sql("DELETE FROM tenant WHERE tent_CompanyId = @c");
            Sql("DELETE FROM Company WHERE comp_CompanyId = @c");
        }

        void Sql(string sql, params object[] values) { TestDb.Scalar(sql, values, "@c", company); }

        void Enquiry(int tenant, int daysAgo) { Sql("INSERT INTO gym_enquiryhistory (enhi_tenantId, enhi_commonId, enhi_enquiryDate) VALUES (@p0, 1, CURDATE() - INTERVAL @p1 DAY)", tenant, daysAgo); }

        void Followup(int tenant, int member, int daysAgo, int nextDaysAgo)
        {
            // The created date repeats the follow-up date (@p2 twice), so a follow-up is created
            // on the day it is dated.
            Sql("INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_Date, fol_NextDate, fol_CreatedDate) VALUES (@p0, @p1, CURDATE() - INTERVAL @p2 DAY, CURDATE() - INTERVAL @p3 DAY, CURDATE() - INTERVAL @p2 DAY)",
                tenant, member, daysAgo, nextDaysAgo);
        }

        static MySqlParameter[] Days(int companyId, int days) { return new[] { new MySqlParameter("@CompanyId", companyId), new MySqlParameter("@NumberOfDays", days) }; }

        static MySqlParameter[] Period(int companyId, int fromDaysAgo, int toDaysAgo)
        {
            return new[] { new MySqlParameter("@CompanyId", companyId), new MySqlParameter("@FromDate", DateTime.Today.AddDays(-fromDaysAgo)), new MySqlParameter("@ToDate", DateTime.Today.AddDays(-toDaysAgo)) };
        }

        [Fact]
        public void ActivityNotCreatedForDays_AndUsersNotLoggedIn()
        {
            Enquiry(busy, 1);
            Followup(busy, 1, 10, 8);
            Sql("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_CreatedDate) VALUES (@c + 1, 1, NOW())");

            // In a 5-day window, yesterday's enquiry and today's bill count. The follow-up from 10
            // days ago does not count, but its date is still shown.
            string html = Alerts.GET_billing_enquiry_Followupnotcreatednumberofdays(Days(company, 5));
            string lastFollowup = DateTime.Today.AddDays(-10).ToString();
            Assert.Contains("<td>" + busy + "</td><td>Busy club</td><td><img src='../images/rightsign.jpg'></td><td>" + DateTime.Today.AddDays(-1)
                + "</td><td><img src='../images/no.jpg'></td><td>" + lastFollowup + "</td><td><img src='../images/rightsign.jpg'></td>", html);
            // A centre with no enquiry gets the cross and an empty date cell.
            Assert.Contains("<td>" + quiet + "</td><td>Quiet club</td><td><img src='../images/no.jpg'></td><td></td><td><img src='../images/no.jpg'></td>", html);
            Assert.Contains("<a href='http://fit.example'", html);

            Assert.Contains("<td>" + company + "</td><td>Fit " + company + "</td><td>" + DateTime.Today.AddDays(-40) + "</td><td>40</td>",
                Alerts.GET_proc_CompanyUserNotLoggedIN(Days(company, 30)));
            Assert.DoesNotContain("<td>" + company + "</td>", Alerts.GET_proc_CompanyUserNotLoggedIN(Days(company, 60)));

            DropDownList list = new DropDownList();
            Alerts.GetALLCompany(new MySqlParameter[0], list);
            Assert.Equal("Select", list.Items[0].Text);
            Assert.NotNull(list.Items.FindByValue(company.ToString()));
        }

        [Fact]
        public void AveragesPerDay_AndMissedFollowupPercentage()
        {
            // i % 2 puts two enquiries yesterday and two the day before. The one 9 days ago falls
            // outside, so 4 enquiries over 2 days give 2.00 a day.
            for (int i = 0; i < 4; i++) Enquiry(busy, 1 + i % 2);
            Enquiry(busy, 9);
            // These were created 6 and 4 days ago, outside the averages period, hence 0.00
            // follow-ups there.
            Followup(busy, 1, 6, 4);
            Followup(busy, 1, 4, 3);   // made on the first one's due day: that one is not missed
            Followup(busy, 2, 6, 3);   // nobody followed member 2 up again: missed
            Followup(busy, 3, 6, -2);  // not due yet

            string average = Alerts.GET_GETAVERAGEFOLLOWUPENQUIRYBILLING(Period(company, 2, 1));
            Assert.Contains("<td>" + busy + "</td><td>Busy club</td><td>2.00</td><td>0.00</td><td>0.00</td>", average);
            Assert.Contains("<td>" + quiet + "</td><td>Quiet club</td><td>0.00</td><td>0.00</td><td>0.00</td>", average);

            string missed = Alerts.GET_FOLLOWUPMISSEDPERCENTAGE(Period(company, 7, 0));
            // 66.67 is 2 of 3 to two places. Three follow-ups have a next date already past, and
            // two of them (member 2's and member 1's second) have no later follow-up.
            Assert.Contains("<td>" + busy + "</td><td>Busy club</td><td>66.67</td><td>3</td><td>2</td>", missed);
            // With nothing due the percentage is 0.00, not a division by zero.
            Assert.Contains("<td>" + quiet + "</td><td>Quiet club</td><td>0.00</td><td>0</td><td>0</td>", missed);
        }
    }
}
