using System;
using System.Collections.Generic;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// FollowUpBLL's jobs on MariaDB: a follow-up saved for an enquiry, and the follow-up listing of the
    /// back office. Each test works on a tenant of its own.
    /// </summary>
    public class FollowUpBLLTests : IDisposable
    {
        readonly int tenant, member;
        static readonly Random rnd = new Random();

        public FollowUpBLLTests()
        {
            lock (rnd) tenant = 600000 + rnd.Next(300000);
            // The member id reuses the tenant id.
            member = tenant;
            Sql("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName) VALUES (@t, @t, 'Ann', 'Enquiry')");
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_followup WHERE fol_TenantId = @t");
            Sql("DELETE FROM gym_memberCommon WHERE meco_tenantId = @t");
        }

        void Sql(string sql) { TestDb.Scalar(sql, null, "@t", tenant); }

        int Save(string status, DateTime date)
        {
            return FollowUpBLL.WebTransaction_Followup_Create(new Followup
            {
                memberid = member, membertype = "Enquiry", followuptype = "Enquiry", followupstatus = status,
                callresponse = "Interested", callcomments = "Asked for a trial", callconvertibility = "Hot",
                followupdate = date, nextfollowupdate = date.AddDays(2), createddate = DateTime.Now, createdby = 1,
                tenantId = tenant.ToString()
            });
        }

        List<string> List(string status, int max)
        {
            FollowUpBLL bll = new FollowUpBLL { tenantid = tenant.ToString(), followupstatus = status, startRowIndex = 0, maximumRows = max };
            List<string> rows = new List<string>();
            using (MySqlDataReader dr = bll.Followup_GetAll())
            {
                while (dr.Read())
                    rows.Add(dr["id"] + ":" + dr["meco_FirstName"] + ":" + dr["followupstatus"] + ":" + dr["callcomments"] + ":" + ((DateTime)dr["nextfollowupdate"]).ToString("yyyy-MM-dd"));
            }
            return rows;
        }

        [Fact]
        public void SaveFollowup_ForEnquiry_AppearsInTheListing()
        {
            DateTime today = DateTime.Today.AddHours(10);
            int id = Save("Open", today);

            Assert.True(id > 0);
            // A null status applies no filter. The next follow-up date is two days after 10:00
            // today.
            Assert.Equal(new[] { id + ":Ann:Open:Asked for a trial:" + today.AddDays(2).ToString("yyyy-MM-dd") }, List(null, 10));
        }

        [Fact]
        public void Listing_FiltersOnStatusAndPagesNewestFirst()
        {
            Save("Open", DateTime.Today.AddDays(-2));
            int newer = Save("Open", DateTime.Today.AddDays(-1));
            Save("Closed", DateTime.Today);

            List<string> page = List("Open", 1);
            Assert.Single(page);
            // A page of one holds the newest open follow-up, yesterday's. The closed one is never
            // counted, which leaves two.
            Assert.StartsWith(newer + ":", page[0]);
            Assert.Equal(2, List("Open", 10).Count);
        }
    }
}
