using System;
using System.Data;
using System.Linq;
using AldeRix.QuavoLin;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// FormsProjBLL's forms upload (saved from the page's rows, read back per member) and the member summary's
    /// answers of a filled form, on MariaDB. Each test works on a tenant of its own.
    /// </summary>
    public class FormsUploadTests : IDisposable
    {
        readonly int tenant;
        static readonly Random rnd = new Random();

        public FormsUploadTests()
        {
            // Tenants are multiples of ten from 30,400,000 to 31,299,990.
            lock (rnd) tenant = 30400000 + rnd.Next(90000) * 10;
        }

        public void Dispose()
        {
            Sql("DELETE FROM gym_FormsUpload WHERE TenantID = @t");
            // Answers are keyed by the GUID "g" + tenant, written by the summary test.
            Sql("DELETE FROM gym_QUESTION_RESPONSE WHERE QR_GUIID = CONCAT('g', @t)");
            // Questions, then sections, then surveys: each delete finds its rows through the table
            // deleted after it.
            Sql("DELETE q FROM gym_QUESTION q JOIN gym_SECTION s ON s.SECTION_ID = q.QUESTION_SECTION_ID WHERE s.SECTION_SURVEY_ID IN (SELECT SURVEY_ID FROM gym_SURVEY WHERE SURVEY_TENANTID = @t)");
            Sql("DELETE FROM gym_SECTION WHERE SECTION_SURVEY_ID IN (SELECT SURVEY_ID FROM gym_SURVEY WHERE SURVEY_TENANTID = @t)");
            Sql("DELETE FROM gym_SURVEY WHERE SURVEY_TENANTID = @t");
        }

        object Sql(string sql, params object[] values) { return TestDb.Scalar(sql, values, "@t", tenant); }

        [Fact]
        public void UploadedForms_AreSavedAndReadPerMember()
        {
            // SELECT LAST_INSERT_ID() makes the scalar the new survey id.
            object survey = Sql("INSERT INTO gym_SURVEY (SURVEY_TENANTID, SURVEY_NM) VALUES (@t, 'Waiver'); SELECT LAST_INSERT_ID()");
            DataTable dt = new DataTable();
            // These columns are strings; only UploadedDate is typed, so the date compares as a
            // DateTime.
            foreach (string c in new[] { "TenantID", "MemberID", "SurveyID", "FileName", "FilePath", "UploadedBy" }) dt.Columns.Add(c);
            dt.Columns.Add("UploadedDate", typeof(DateTime));
            dt.Rows.Add(tenant, 5, survey, "waiver.pdf", "forms/waiver.pdf", 3, DateTime.Today.AddDays(-1));
            dt.Rows.Add(tenant, 5, survey, "waiver2.pdf", "forms/waiver2.pdf", 3, DateTime.Today);
            // A survey id of 0 is an upload tied to no form.
            dt.Rows.Add(tenant, 6, 0, "id.jpg", "forms/id.jpg", 3, DateTime.Today);

            Assert.Equal(3, FormsProjBLL.FormsUpload_Insert(dt));
            Func<int, int, DataTable> get = (member, form) => FormsProjBLL.Forms_UploadForm_get(new[] {
                new MySqlParameter("@TenantID", tenant), new MySqlParameter("@MemberID", member), new MySqlParameter("@SurveyID", form) });
            // Form 0 returns all of the member's uploads, newest first: waiver2.pdf from today
            // before yesterday's waiver.pdf.
            DataTable forms = get(5, 0);
            Assert.Equal("waiver2.pdf,waiver.pdf", string.Join(",", forms.Rows.Cast<DataRow>().Select(r => r["FileName"])));
            Assert.Equal("Waiver", forms.Rows[0]["SURVEY_NM"]);
            Assert.Equal(DateTime.Today, forms.Rows[0]["UploadedDate"]);
            Assert.Single(get(6, 0).Rows);
            // Member 6's only upload has survey 0, so asking for the Waiver returns nothing.
            Assert.Empty(get(6, Convert.ToInt32(survey)).Rows);
        }

        [Fact]
        public void MemberSummarySurvey_ShowsTextAndChosenAnswers()
        {
            object survey = Sql("INSERT INTO gym_SURVEY (SURVEY_TENANTID, SURVEY_NM) VALUES (@t, 'Intake'); SELECT LAST_INSERT_ID()");
            object section = Sql("INSERT INTO gym_SECTION (SECTION_SURVEY_ID) VALUES (@p0); SELECT LAST_INSERT_ID()", survey);
            object injuries = Sql("INSERT INTO gym_QUESTION (QUESTION_SECTION_ID, QUESTION_VALUE, QUESTION_ORDER) VALUES (@p0, 'Injuries?', 1); SELECT LAST_INSERT_ID()", section);
            object goal = Sql("INSERT INTO gym_QUESTION (QUESTION_SECTION_ID, QUESTION_VALUE, QUESTION_ORDER) VALUES (@p0, 'Goal?', 2); SELECT LAST_INSERT_ID()", section);
            // As the form page saves them: a text answer with an empty answer name, a chosen one with an empty text.
            Sql("INSERT INTO gym_QUESTION_RESPONSE (QR_GUIID, QR_MBR_ID, QR_SURVEY_ID, QR_QUESTION_ID, QR_AnswerName, QR_Text) VALUES (CONCAT('g', @t), @t, @p0, @p1, '', 'Left knee'), (CONCAT('g', @t), @t, @p0, @p2, 'Build muscle', '')",
                survey, injuries, goal);

            // The Answer column takes the text where it is set and the answer name otherwise, in
            // QUESTION_ORDER.
            DataTable answers = MemberCommonBLL.GetMemberSurvey(tenant, "g" + tenant);
            Assert.Equal("Left knee,Build muscle", string.Join(",", answers.Rows.Cast<DataRow>().Select(r => r["Answer"])));
        }
    }
}
