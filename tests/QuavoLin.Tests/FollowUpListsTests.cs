using System;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// FollowUpBLL's filter lists, client reps, latest follow-ups with their export, and the report queue
    /// of a scheduled export, on MariaDB. Each test works on a tenant (and users) of its own.
    /// </summary>
    public class FollowUpListsTests : IDisposable
    {
        readonly int tenant, rep, clerk;
        static readonly Random rnd = new Random();

        public FollowUpListsTests()
        {
            // Tenants are multiples of 10 from 24,000,000 to 24,099,990. The rep (+1), clerk (+2)
            // and Bob (+3) of one test therefore never reach another test's ids.
            lock (rnd) tenant = 24000000 + rnd.Next(10000) * 10;
            rep = tenant + 1; clerk = tenant + 2;
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName) VALUES (@t, @t, 'Ann'), (@t + 3, @t, 'Bob')");
            // Carl is inactive (user_status 0), but both users have access to the tenant, so both
            // are listed as client reps.
            Sql("INSERT INTO Users (UserId, UserName, Department, user_Designation, user_status) VALUES (@t + 1, 'Rita Rep', 'Sales', 'Advisor', 1), (@t + 2, 'Carl Clerk', 'Front desk', 'Clerk', 0)");
            Sql("INSERT INTO UserAccessTemplate (UserId, TenantId) VALUES (@t + 1, @t), (@t + 2, @t)");
            Sql("INSERT INTO gym_followuptype (fut_TenantId, fut_Name, fut_Status) VALUES (@t, 'Enquiry', 'Active'), (@t, 'Renewal', 'Active'), (@t, 'Old', 'Inactive')");
            Sql("INSERT INTO gym_callresponse (cr_TenantId, cr_FollowupStatus, cr_Name) VALUES (@t, 'Open', 'Call back'), (@t, 'Closed', 'Joined')");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
            Sql("DELETE FROM UserAccessTemplate WHERE TenantId = @t");
            Sql("DELETE FROM Users WHERE UserId IN (@t + 1, @t + 2)");
            Sql("DELETE FROM gym_followuptype WHERE fut_TenantId = @t");
            Sql("DELETE FROM gym_callresponse WHERE cr_TenantId = @t");
            Sql("DELETE FROM ReportEmailQueue WHERE CenterID = @t");
        }

        object Sql(string sql) { return TestDb.Scalar(sql, null, "@t", tenant); }

        void Save(int member, string type, string status, string response, int days, int by)
        {
            FollowUpBLL.WebTransaction_Followup_Create(new Followup
            {
                memberid = member, membertype = "Enquiry", followuptype = type, followupstatus = status, callresponse = response,
                callcomments = type + " " + days, callconvertibility = "Warm", followupdate = DateTime.Today.AddDays(days),
                nextfollowupdate = DateTime.Today.AddDays(days + 2), createddate = DateTime.Now, createdby = by, tenantId = tenant.ToString()
            });
        }

        static string Col(DataTable t, int c = 0) { return string.Join(",", t.Rows.Cast<DataRow>().Select(r => r[c])); }

        [Fact]
        public void FilterLists_TypesCallResponsesClientRepsAndCommentWriters()
        {
            Save(tenant, "Enquiry", "Open", "Call back", -1, rep);
            Save(tenant + 3, "Renewal", "Closed", "Joined", 0, clerk);
            ErrorCodes error;
            FollowUpBLL bll = new FollowUpBLL { tenantid = tenant.ToString(), status = "Active" };

            DataSet filters = bll.FollowupFilterData_GetAll(out error);
            // There are four tables: types, statuses, call responses and convertibility, each
            // sorted by name. Both saves used "Warm", so it appears once.
            Assert.Equal(new[] { "Enquiry,Renewal", "Closed,Open", "Call back,Joined", "Warm" }, filters.Tables.Cast<DataTable>().Select(t => Col(t)));
            // Column 1 holds the name. The inactive 'Old' type is left out under status "Active".
            Assert.Equal("Enquiry,Renewal", Col(bll.FollowupType_GetAll(out error).Tables[0], 1));
            bll.status = "Closed";
            // Call responses follow the status, so "Closed" gives only 'Joined'.
            Assert.Equal("Joined", Col(bll.CallResponse_GetAllByStatus(out error).Tables[0], 1));

            string json = bll.ClientRep_AsJson();
            Assert.Contains("'UserName':'Rita Rep','user_Department':'Sales','user_Designation':'Advisor','user_status':'True','Available':'1'", json);
            Assert.Contains("'UserName':'Carl Clerk'", json);
            Assert.Contains("'Available':'0'", json);
            using (MySqlDataReader dr = bll.CommentAddedBy())
            {
                string names = "";
                while (dr.Read()) names += dr["UserName"] + ";";
                // Both users wrote follow-ups, and the names come back in name order.
                Assert.Equal("Carl Clerk;Rita Rep;", names);
            }
        }

        [Fact]
        public void LatestFollowups_OnePerMemberAndTheirExport()
        {
            Save(tenant, "Enquiry", "Open", "Call back", -3, rep);
            Save(tenant, "Enquiry", "Open", "Call back", -1, rep);
            Save(tenant + 3, "Renewal", "Open", "Call back", -2, rep);
            FollowUpBLL bll = new FollowUpBLL { tenantid = tenant.ToString(), followupstatus = "Open", maximumRows = 10 };

            string rows = "";
            using (MySqlDataReader dr = bll.LatestFollowup_GetAll())
                while (dr.Read()) rows += dr["meco_FirstName"] + ":" + dr["callcomments"] + ";";
            // Ann has follow-ups three days and one day back, and only the latest is kept. Ann's
            // (yesterday) comes before Bob's (two days back).
            Assert.Equal("Ann:Enquiry -1;Bob:Renewal -2;", rows);
            Assert.Equal("Enquiry -1,Renewal -2", Col(bll.LatestFollowup_GetAll_Export().Tables[0], 8));
            // The full export keeps all three, newest first; column 8 is the comment.
            Assert.Equal("Enquiry -1,Renewal -2,Enquiry -3", Col(bll.Followup_GetAll_Export().Tables[0], 8));
        }

        [Fact]
        public void ScheduledExport_IsQueuedWithItsProcedureAndFilters()
        {
            FollowUpBLL bll = new FollowUpBLL { tenantid = tenant.ToString(), followupstatus = "Open", relative_FollUpDate = "LastWeek", ServiceInterestedIn = "Yoga" };
            bll.reportQueue.RequestDate = DateTime.Now;
            bll.reportQueue.RequestedBy = rep;
            bll.reportQueue.CenterID = tenant.ToString();
            bll.reportQueue.RequestType = 2;
            bll.reportQueue.Repeats = "Weekly";
            bll.reportQueue.ReportName = "Latest follow-ups";

            DataRow latest = bll.LatestFollowup_GetAll_Export_Queue().Tables[0].Rows[0];
            DataRow all = bll.Followup_GetAll_Export_Queue().Tables[0].Rows[0];

            string xml = (string)latest["Parameters"];
            Assert.Contains("<SpName>LatestFollowup_GetAll_Export_Queue</SpName>", xml);
            Assert.Contains("<Parameter Name=\"@followupstatus\" Type=\"value\">Open</Parameter>", xml);
            // "LastWeek" is stored as given, marked as a relative "to" date.
            Assert.Contains("<Parameter Name=\"@followupdate_to\" Type=\"datetime\" Relative=\"to\">LastWeek</Parameter>", xml);
            Assert.Contains("<Parameter Name=\"@serviceinterested\" Type=\"value\">Yoga</Parameter>", xml);
            // The two procedures name the service filter differently.
            Assert.Contains("<Parameter Name=\"@serviceinterestedin\" Type=\"value\">Yoga</Parameter>", (string)all["Parameters"]);
            Assert.Equal("Weekly", latest["Repeats"]);
            // Each _Queue call adds one row, and COUNT(*) comes back as a long.
            Assert.Equal(2L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM ReportEmailQueue WHERE CenterID = @t")));
        }
    }
}
