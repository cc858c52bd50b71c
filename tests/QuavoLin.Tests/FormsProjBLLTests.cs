using System;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// FormsProjBLL lays out a tenant's survey form from MariaDB, as the forms page asks for it: blank
    /// to fill, a member's filled form to edit again, and its preview. Each test works on a tenant of
    /// its own, which it removes afterwards.
    /// </summary>
    public class FormsProjBLLTests : IDisposable
    {
        readonly int tenant, survey, injuries, goal, days, build, mon;
        readonly string guid = Guid.NewGuid().ToString();
        static readonly Random rnd = new Random();

        public FormsProjBLLTests()
        {
            // Tenants fall in 2,400,000-2,499,999, apart from the other test classes' ranges.
            lock (rnd) tenant = 2400000 + rnd.Next(100000);
            survey = Insert("INSERT INTO gym_SURVEY (SURVEY_TENANTID, SURVEY_NM, FormType) VALUES (@t, 'Intake', 'Health')");
            int health = Insert("INSERT INTO gym_SECTION (SECTION_SURVEY_ID, SECTION_TITLE, SECTION_ORDER) VALUES (@a, 'Health', 1)", survey);
            // Notes has no questions, and the blank form leaves it out.
            Insert("INSERT INTO gym_SECTION (SECTION_SURVEY_ID, SECTION_TITLE, SECTION_ORDER) VALUES (@a, 'Notes', 2)", survey);
            // The only required question, so hidRequiredField holds just its id.
            injuries = Insert("INSERT INTO gym_QUESTION (QUESTION_SECTION_ID, QUESTION_VALUE, QUESTION_TYPE, QUESTION_ISREQD, QUESTION_ORDER) VALUES (@a, 'Any injuries?', 'text', 1, 1)", health);
            goal = Insert("INSERT INTO gym_QUESTION (QUESTION_SECTION_ID, QUESTION_VALUE, QUESTION_TYPE, QUESTION_ISREQD, QUESTION_ORDER) VALUES (@a, 'Your goal?', 'radio', 0, 2)", health);
            days = Insert("INSERT INTO gym_QUESTION (QUESTION_SECTION_ID, QUESTION_VALUE, QUESTION_TYPE, QUESTION_ISREQD, QUESTION_ORDER) VALUES (@a, 'Which days?', 'check', 0, 3)", health);
            // A text question still needs one response row, with an empty value, for its answer to
            // point at.
            int text = Insert("INSERT INTO gym_RESPONSE (RESPONSE_QUESTION_ID, RESPONSE_VALUE) VALUES (@a, '')", injuries);
            Insert("INSERT INTO gym_RESPONSE (RESPONSE_QUESTION_ID, RESPONSE_VALUE, RESPONSE_ORDER) VALUES (@a, 'Lose weight', 1)", goal);
            build = Insert("INSERT INTO gym_RESPONSE (RESPONSE_QUESTION_ID, RESPONSE_VALUE, RESPONSE_ORDER) VALUES (@a, 'Build muscle', 2)", goal);
            mon = Insert("INSERT INTO gym_RESPONSE (RESPONSE_QUESTION_ID, RESPONSE_VALUE, RESPONSE_ORDER) VALUES (@a, 'Mon', 1)", days);
            Insert("INSERT INTO gym_RESPONSE (RESPONSE_QUESTION_ID, RESPONSE_VALUE, RESPONSE_ORDER) VALUES (@a, 'Tue', 2)", days);
            // The member's filled form: the injuries text and the goal; the days are left open.
            Insert("INSERT INTO gym_QUESTION_RESPONSE (QR_GUIID, QR_MBR_ID, QR_SURVEY_ID, QR_QUESTION_ID, QR_RESPONSE_ID, QR_AnswerName, QR_Text) VALUES (@g, @t, @a, "
                + injuries + ", " + text + ", '', 'Left knee')", survey);
            // A chosen answer carries its option name and an empty text; the text answer above is
            // the other way round.
            Insert("INSERT INTO gym_QUESTION_RESPONSE (QR_GUIID, QR_MBR_ID, QR_SURVEY_ID, QR_QUESTION_ID, QR_RESPONSE_ID, QR_AnswerName, QR_Text) VALUES (@g, @t, @a, "
                + goal + ", " + build + ", 'Build muscle', '')", survey);
        }

        public void Dispose()
        {
            Insert("DELETE a, r, q, c FROM gym_SECTION c LEFT JOIN gym_QUESTION q ON q.QUESTION_SECTION_ID = c.SECTION_ID "
                + "LEFT JOIN gym_RESPONSE r ON r.RESPONSE_QUESTION_ID = q.QUESTION_ID LEFT JOIN gym_QUESTION_RESPONSE a ON a.QR_QUESTION_ID = q.QUESTION_ID "
                + "WHERE c.SECTION_SURVEY_ID IN (SELECT s.SURVEY_ID FROM gym_SURVEY s WHERE s.SURVEY_TENANTID = @t)");
            Insert("DELETE FROM gym_SURVEY WHERE SURVEY_TENANTID = @t");
        }

        /// <summary>
        /// Every command binds the tenant, the one id and the form's GUID, whether it uses them or
        /// not.
        /// </summary>
        int Insert(string sql, int a = 0)
        {
            using (MySqlConnection c = DataProvider.GetConnection())
            {
                c.Open();
                MySqlCommand cmd = new MySqlCommand(sql, c);
                cmd.Parameters.AddWithValue("@t", tenant);
                cmd.Parameters.AddWithValue("@a", a);
                cmd.Parameters.AddWithValue("@g", guid);
                cmd.ExecuteNonQuery();
                return (int)cmd.LastInsertedId;
            }
        }

        FormsProjBLL Filled(bool preview)
        {
            return new FormsProjBLL { SURVEY_ID = survey, SURVEY_TENANTID = tenant, GUID = guid, MEMBER_ID = tenant.ToString(), Clone = !preview, Preview = preview };
        }

        [Fact]
        public void BlankForm_LaysOutTheSectionsQuestionsAndOptionsToFill()
        {
            // A blank form is found by survey name and tenant, with no survey id, GUID or member.
            string html = new FormsProjBLL { SURVEY_NM = "Intake", SURVEY_TENANTID = tenant }.FormsQuestions();

            Assert.EndsWith("#@@@#Intake", html);
            Assert.Contains("Health", html);
            Assert.DoesNotContain("Notes", html);
            // Question ids are listed comma-separated in QUESTION_ORDER, e.g.
            // "injuries,goal,days".
            Assert.Contains("id='hid_QuestionId' value='" + injuries + "," + goal + "," + days + "'", html);
            Assert.Contains("id='hidRequiredField' value = '" + injuries + "'", html);
            Assert.Contains("class='input-red-smp pad3' id='txt" + injuries + "'", html);
            Assert.Contains("<option value='" + build + "'>Build muscle</option>", html);
            Assert.Contains("<option value='" + mon + "'>Mon</option>", html);
            Assert.True(html.IndexOf("Any injuries?") < html.IndexOf("Your goal?") && html.IndexOf("Your goal?") < html.IndexOf("Which days?"));
        }

        [Fact]
        public void FilledForm_OpensWithTheMembersAnswers()
        {
            string html = Filled(false).FormsQuestions();

            Assert.Contains("id='txt" + injuries + "' value = 'Left knee' />", html);
            Assert.Contains("id='hidRadioVal" + goal + "' value = '" + build + "'", html);
            // The unanswered check question still opens with its options to fill.
            Assert.Contains("<option value='" + mon + "'>Mon</option>", html);
        }

        [Fact]
        public void Preview_ShowsOnlyTheAnsweredQuestionsOfThatForm()
        {
            string html = Filled(true).FormsQuestionsPreview();

            Assert.Contains("<span>Left knee</span>", html);
            Assert.Contains("<strong>Build muscle</strong>", html);
            // The preview leaves out a question with no answer.
            Assert.DoesNotContain("Which days?", html);

            FormsProjBLL other = Filled(true);
            // A GUID with no answer rows previews none of this form's answers, even for the same
            // member and survey.
            other.GUID = Guid.NewGuid().ToString();
            Assert.DoesNotContain("Any injuries?", other.FormsQuestionsPreview());
            // With no survey for the tenant only the separator remains, and the survey name is not
            // appended.
            Assert.Equal("#@@@#", new FormsProjBLL { SURVEY_NM = "Intake", SURVEY_TENANTID = -tenant }.FormsQuestions());
        }
    }
}
