using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// FollowUpBLL on MariaDB: the follow-up statistics (expected, missed, done) on the listing's filter, the
    /// user's access right, the template preview, and a queued export run from its queued row.
    /// Each test works on a tenant (and users) of its own.
    /// </summary>
    public class FollowUpStatisticsTests : IDisposable
    {
        readonly int tenant, rep, clerk;
        static readonly Random rnd = new Random();

        public FollowUpStatisticsTests()
        {
            // Tenants are multiples of 10 from 30,200,000 to 31,099,990. The users and Bob take +1
            // to +3 within the test's block.
            lock (rnd) tenant = 30200000 + rnd.Next(90000) * 10;
            rep = tenant + 1; clerk = tenant + 2;
            Sql("INSERT INTO Users (UserId, UserName) VALUES (@t + 1, 'Rita Rep'), (@t + 2, 'Carl Clerk')");
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName) VALUES (@t, @t, 'Ann'), (@t + 3, @t, 'Bob')");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM Users WHERE UserId IN (@t + 1, @t + 2)");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            Sql("DELETE FROM sms_template WHERE smtp_TenantId = @t");
            Sql("DELETE FROM email_template WHERE emtp_TenantId = @t");
            Sql("DELETE FROM ReportEmailQueue WHERE CenterID = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        void Followup(int member, int by, int days, int nextDays)
        {
            // @p0 to @p3 are the member, creator, date offset and next-date offset. The comment is
            // also the next-date offset, which the queued export checks read back.
            Sql("INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_Type, fol_Status, fol_Comments, fol_Date, fol_NextDate, fol_CreatedBy, fol_MemberType) VALUES (@t, @p0, 'Enquiry', 'Open', @p3, CURDATE() + INTERVAL @p2 DAY, CURDATE() + INTERVAL @p3 DAY, @p1, 'Enquiry')",
                member, by, days, nextDays);
        }

        static string Rows(DataSet ds, string count) { return string.Join(";", ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["UserName"] + ":" + r[count])); }

        [Fact]
        public void Statistics_ExpectedMissedAndDonePerUser()
        {
            Followup(tenant, rep, -6, -4);
            Followup(tenant, rep, -4, -3);      // made by the first one's due day; nobody followed this one up: missed
            Followup(tenant + 3, clerk, -2, 1); // not due yet
            FollowUpBLL bll = new FollowUpBLL { tenantid = tenant.ToString(), expecteddate = DateTime.Today.AddDays(-5), expecteddate_To = DateTime.Today.AddDays(2),
                followupdate = DateTime.Today.AddDays(-5), followupdate_To = DateTime.Today };

            // Expected counts next dates from day -5 to +2: Rita's -4 and -3, and Carl's +1. Done
            // counts follow-up dates from -5 to today: Rita's -4 (the -6 is outside) and Carl's
            // -2.
            Assert.Equal("Carl Clerk:1;Rita Rep:2", Rows(bll.FollowupStatisticsExpected(), "Expected"));
            Assert.Equal("Rita Rep:1", Rows(bll.FollowupStatisticsMissed(), "Missed"));
            Assert.Equal("Carl Clerk:1;Rita Rep:1", Rows(bll.FollowupStatisticsDone(), "Done"));
            // Filtering on the creator keeps Carl's row only.
            bll.commentaddedby = clerk.ToString();
            Assert.Equal("Carl Clerk:1", Rows(bll.FollowupStatisticsExpected(), "Expected"));
        }

        /// <summary>Filtered by status "Closed", each statistic and the listing take only the closed follow-up (Rita's; Carl's is open).</summary>
        [Fact]
        public void Statistics_ApplyTheStatusFilter()
        {
            Followup(tenant, rep, -4, -3);
            Followup(tenant + 3, clerk, -4, -3);
            // Only Rita's follow-up, created by @t + 1, is closed.
            Sql("UPDATE gym_followup SET fol_Status = 'Closed' WHERE fol_TenantId = @t AND fol_CreatedBy = @t + 1");

            OnlyRitasFollowupOfAnn(new FollowUpBLL { tenantid = tenant.ToString(), followupstatus = "Closed" });
        }

        /// <summary>Filtered by the member's source, the statistics and the listing take only Ann's follow-up (Bob came from the website).</summary>
        [Fact]
        public void StatisticsAndListing_ApplyTheMemberSourceFilter()
        {
            Followup(tenant, rep, -4, -3);
            Followup(tenant + 3, clerk, -4, -3);
            // Ann becomes walk-in and Bob website.
            Sql("UPDATE gym_memberCommon SET meco_Source = IF(meco_Commonid = @t, 'Walk-in', 'Website') WHERE meco_tenantId = @t");

            OnlyRitasFollowupOfAnn(new FollowUpBLL { tenantid = tenant.ToString(), meco_Source = "Walk-in" });
        }

        /// <summary>Each statistic and the listing take only Rita's follow-up of Ann (each member's is due three days ago).</summary>
        void OnlyRitasFollowupOfAnn(FollowUpBLL bll)
        {
            Assert.Equal("Rita Rep:1", Rows(bll.FollowupStatisticsExpected(), "Expected"));
            Assert.Equal("Rita Rep:1", Rows(bll.FollowupStatisticsMissed(), "Missed"));
            Assert.Equal("Rita Rep:1", Rows(bll.FollowupStatisticsDone(), "Done"));
            string names = "";
            using (MySqlDataReader dr = bll.Followup_GetAll())
                while (dr.Read()) names += dr["meco_FirstName"] + ";";
            Assert.Equal("Ann;", names);
        }

        [Fact]
        public void AccessRightAndTemplatePreview()
        {
            // Only Rita gets an access row, so Carl's lookup comes back empty.
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId, CantakeAppointment) VALUES (@t + 1, @t, 1)");
            // LAST_INSERT_ID gives the template id that the preview looks up.
            object sms = Sql("INSERT INTO sms_template (smtp_TenantId, smtp_TemplateName, smtp_Template_text) VALUES (@t, 'Reminder', 'Hi #name#'); SELECT LAST_INSERT_ID()");
            object mail = Sql("INSERT INTO email_template (emtp_TenantId, emtp_TemplateName, emstp_subject, emstp_text) VALUES (@t, 'Welcome', 'Hello', '<p>Hi</p>'); SELECT LAST_INSERT_ID()");
            FollowUpBLL bll = new FollowUpBLL();

            DataTable right = bll.GetUserAccessRight(rep);
            Assert.Equal(1, Convert.ToInt32(right.Rows[0]["CantakeAppointment"]));
            Assert.Empty(bll.GetUserAccessRight(clerk).Rows);
            Func<object, string, DataTable> preview = (id, type) => bll.GetEmailSMSTempateForPreview(new[] {
                new MySqlParameter("@tenantid", tenant), new MySqlParameter("@templateid", id), new MySqlParameter("@templatetype", type) });
            Assert.Equal("Hi #name#", preview(sms, "sms").Rows[0]["TemplateText"]);
            // Column 0 is skipped; the rest are the subject and the text.
            Assert.Equal(new object[] { "Hello", "<p>Hi</p>" }, preview(mail, "email").Rows[0].ItemArray.Skip(1));
        }

        /// <summary>The queue's runner: the procedure and parameters the queued row names (no relative dates here).</summary>
        static DataTable RunQueued(DataRow queued)
        {
            XElement report = XElement.Parse((string)queued["Parameters"]);
            // Parameters marked IsNull go as DBNull, and every other value goes as the string from
            // the XML.
            MySqlParameter[] ps = report.Descendants("Parameter").Select(p => new MySqlParameter((string)p.Attribute("Name"),
                p.Attribute("IsNull") != null ? DBNull.Value : (object)p.Value)).ToArray();
            return SqlHelper.ExecuteDataset(DataProvider.GetConnection(), (string)report.Element("SpName"), ps).Tables[0];
        }

        [Fact]
        public void QueuedExports_RunFromTheirQueuedRow()
        {
            Followup(tenant, rep, -3, 1);
            Followup(tenant, rep, -1, 2);
            Followup(tenant + 3, clerk, -2, 3);
            Sql("UPDATE gym_followup SET fol_Status = 'Closed' WHERE fol_TenantId = @t AND fol_CreatedBy = @t + 2");
            FollowUpBLL bll = new FollowUpBLL { tenantid = tenant.ToString(), followupstatus = "Open" };
            bll.reportQueue.RequestDate = DateTime.Now;
            bll.reportQueue.RequestedBy = rep;
            // CenterID ties the queued rows to this tenant for cleanup.
            bll.reportQueue.CenterID = tenant.ToString();

            // Bob's follow-up is closed. Ann's latest is a day back with its next date at +2, so
            // its comment is "2". All open ones run newest first, giving "2,1".
            Assert.Equal("2", string.Join(",", RunQueued(bll.LatestFollowup_GetAll_Export_Queue().Tables[0].Rows[0]).Rows.Cast<DataRow>().Select(r => r["callcomments"])));
            Assert.Equal("2,1", string.Join(",", RunQueued(bll.Followup_GetAll_Export_Queue().Tables[0].Rows[0]).Rows.Cast<DataRow>().Select(r => r["callcomments"])));
        }
    }
}
