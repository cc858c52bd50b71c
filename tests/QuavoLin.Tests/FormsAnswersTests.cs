using System;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// FormsProjBLL on MariaDB: a member's filled form with an answer of each kind (radio, radio with text,
    /// check, check with text, text) opened again to edit (clone) and previewed. Each test works on a tenant of its own.
    /// </summary>
    public class FormsAnswersTests : IDisposable
    {
        /// <summary>
        /// q holds the five question ids in type order; r holds ten response ids, two per question,
        /// so question i owns r[2*i] and r[2*i+1].
        /// </summary>
        readonly int tenant, survey;
        readonly int[] q = new int[5], r = new int[10];
        readonly string guid = Guid.NewGuid().ToString();
        static readonly Random rnd = new Random();

        public FormsAnswersTests()
        {
            // Random is not thread-safe and test classes can run in parallel, hence the lock.
            // Tenants fall in 24,100,000-24,199,999, apart from the other classes' ranges.
            lock (rnd) tenant = 24100000 + rnd.Next(100000);
            survey = Insert("INSERT INTO gym_SURVEY (SURVEY_TENANTID, SURVEY_NM, FormType) VALUES (@t, 'Lifestyle', 'Health')");
            int section = Insert("INSERT INTO gym_SECTION (SECTION_SURVEY_ID, SECTION_TITLE, SECTION_ORDER) VALUES (@a, 'Habits', 1)", survey);
            string[] types = { "radio", "radiotext", "check", "checktext", "text" };
            for (int i = 0; i < 5; i++)
            {
                q[i] = Insert("INSERT INTO gym_QUESTION (QUESTION_SECTION_ID, QUESTION_VALUE, QUESTION_TYPE, QUESTION_ISREQD, QUESTION_ORDER) VALUES (@a, @p0, @p1, 0, @p2)",
                    section, "Question " + types[i] + "?", types[i], i);
                // The option name's number is its index in r, so "Option5" is r[5], the second
                // option of the check question.
                for (int j = 0; j < 2; j++)
                    r[2 * i + j] = Insert("INSERT INTO gym_RESPONSE (RESPONSE_QUESTION_ID, RESPONSE_VALUE, RESPONSE_ORDER) VALUES (@a, @p0, @p1)", q[i], "Option" + (2 * i + j), j);
            }
            // The member's answers: one per radio kind, both options of each check kind, the checktext's text on its last row.
            Answer(0, 1, "Option1", "");
            // A radiotext answer keeps its name and its text on one row. The form shows them as
            // "Option2 - twice a week" and the hidden value as "r[2]^^Option2".
            Answer(1, 2, "Option2", "twice a week");
            Answer(2, 4, "Option4", "");
            Answer(2, 5, "Option5", "");
            Answer(3, 6, "Option6", "");
            Answer(3, 7, "Option7", "");
            // The checktext's free text sits on an extra row for r[7] with an empty name. The form
            // must still list only r[6]#r[7] as checked.
            Answer(3, 7, "", "after work");
            Answer(4, 8, "", "No smoking");
        }

        public void Dispose()
        {
            // The LEFT JOINs let a section without questions, or a question without responses or
            // answers, be deleted too. Answers are found by question id.
            Insert("DELETE a, r, q, c FROM gym_SECTION c LEFT JOIN gym_QUESTION q ON q.QUESTION_SECTION_ID = c.SECTION_ID "
                + "LEFT JOIN gym_RESPONSE r ON r.RESPONSE_QUESTION_ID = q.QUESTION_ID LEFT JOIN gym_QUESTION_RESPONSE a ON a.QR_QUESTION_ID = q.QUESTION_ID "
                + "WHERE c.SECTION_SURVEY_ID IN (SELECT s.SURVEY_ID FROM gym_SURVEY s WHERE s.SURVEY_TENANTID = @t)");
            // The survey goes last because the delete above finds its sections through the
            // survey's tenant.
            Insert("DELETE FROM gym_SURVEY WHERE SURVEY_TENANTID = @t");
        }

        int Insert(string sql, int a = 0, params object[] values)
        {
            using (MySqlConnection c = DataProvider.GetConnection())
            {
                c.Open();
                MySqlCommand cmd = new MySqlCommand(sql, c);
                cmd.Parameters.AddWithValue("@t", tenant);
                cmd.Parameters.AddWithValue("@a", a);
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
                return (int)cmd.LastInsertedId;
            }
        }

        void Answer(int question, int response, string name, string text)
        {
            TestDb.Scalar("INSERT INTO gym_QUESTION_RESPONSE (QR_GUIID, QR_MBR_ID, QR_SURVEY_ID, QR_QUESTION_ID, QR_RESPONSE_ID, QR_AnswerName, QR_Text) VALUES (@g, @t, @s, @p0, @p1, @p2, @p3)",
                new object[] { q[question], r[response], name, text }, "@g", guid, "@t", tenant, "@s", survey);
        }

        FormsProjBLL Filled(bool preview)
        {
            // MEMBER_ID is the tenant as a string because the answers store the tenant in
            // QR_MBR_ID. Clone opens the form to edit; Preview shows it read-only.
            return new FormsProjBLL { SURVEY_ID = survey, SURVEY_TENANTID = tenant, GUID = guid, MEMBER_ID = tenant.ToString(), Clone = !preview, Preview = preview };
        }

        [Fact]
        public void FilledForm_OpensAgainWithEachKindOfAnswer()
        {
            string html = Filled(false).FormsQuestions();

            Assert.Contains("id='hidRadioVal" + q[0] + "' value = '" + r[1] + "'", html);
            Assert.Contains("<strong>Option2</strong> - twice a week", html);
            Assert.Contains("id='hid_" + q[1] + "' value = '" + r[2] + "^^Option2'", html);
            // Check answers are joined with '#' in their hidden field; the closing quote shows the
            // extra text row added no id.
            Assert.Contains("id='hidCheckVal" + q[2] + "' value ='" + r[4] + "#" + r[5] + "'", html);
            Assert.Contains("id='hidCheckTextVal" + q[3] + "' value ='" + r[6] + "#" + r[7] + "'", html);
            Assert.Contains("id='hidCheckText_Val" + q[3] + "' value = 'after work'", html);
            Assert.Contains("id='txt" + q[4] + "' value = 'No smoking' />", html);
            // The layout and the survey name come back joined by "#@@@#".
            Assert.EndsWith("#@@@#Lifestyle", html);
        }

        [Fact]
        public void FilledForm_KeepsATextAnswerWithAnApostrophe()
        {
            // The doubled quote is the SQL literal for one apostrophe. It must come back as &#39;
            // so it does not end the quoted value attribute.
            TestDb.Scalar("UPDATE gym_QUESTION_RESPONSE SET QR_Text = 'Can''t run' WHERE QR_GUIID = @g AND QR_QUESTION_ID = @q", null, "@g", guid, "@q", q[4]);
            Assert.Contains("id='txt" + q[4] + "' value = 'Can&#39;t run' />", Filled(false).FormsQuestions());
        }

        [Fact]
        public void Preview_ShowsEachKindOfAnswer()
        {
            string html = Filled(true).FormsQuestionsPreview();

            Assert.Contains("<strong>Option1</strong>", html);
            // Option0 is the radio option not chosen; the preview shows only chosen options.
            Assert.DoesNotContain("Option0", html);
            Assert.Contains("<strong>Option2</strong> - twice a week", html);
            Assert.Contains("title='Option4'", html);
            Assert.Contains("title='Option5'", html);
            Assert.Contains("title='Option7'", html);
            Assert.Contains("<span>after work</span>", html);
            Assert.Contains("<span>No smoking</span>", html);
        }
    }
}
