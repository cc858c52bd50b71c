/*
 * Builds survey form HTML from a multi-table DataSet fetched through FormsProj, walking sections
 * and then questions to emit markup whose element ids and hidden inputs hold the state the page
 * scripts read. Three modes share that walk: a blank form (CreateInputType), a clone that
 * pre-fills a member's earlier answers and drops options already chosen (CreateInputType_Clone),
 * and a read-only preview (CreateInputType_Preview). The CreateUser_Response_* helpers turn saved
 * answers into grid rows and, through ref parameters, into '#'-joined id and text lists. Inherited
 * properties (survey, tenant, guid, member, Clone, Preview) must be set before calling.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;
using NORROFEN;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Inherits its input properties (SURVEY_NM, SURVEY_ID, SURVEY_TENANTID, SURVEY_STATUS, GUID,
    /// MEMBER_ID, Clone, Preview) from FormsProj_Entity, so every method here reads whatever values
    /// the caller assigned to this instance beforehand; nothing is passed in explicitly for the
    /// question-rendering methods.
    /// </summary>
    public class FormsProjBLL : FormsProj_Entity
    {
        /// <summary>
        /// Parameters for the plain (non-clone) question fetch: the survey is identified by the
        /// SURVEY_NM property together with the tenant id.
        /// </summary>
        public MySqlParameter[] FormsQuestionsParam()
        {
            MySqlParameter[] objparam = new MySqlParameter[2];

            objparam[0] = new MySqlParameter("@SURVEY_NM", SURVEY_NM);
            objparam[1] = new MySqlParameter("@SURVEY_TENANTID", SURVEY_TENANTID);
            return objparam;
        }
        /// <summary>
        /// Parameters shared by the clone fetch and the preview fetch; besides survey and tenant
        /// they identify whose earlier answers to load, via the GUID and MEMBER_ID properties.
        /// </summary>
        public MySqlParameter[] FormsQuestions_CloneParam()
        {
            MySqlParameter[] objparam = new MySqlParameter[4];

            // The parameter keeps the name @SURVEY_NM but its value is the SURVEY_ID property,
            // unlike FormsQuestionsParam which passes SURVEY_NM under the same name.
            objparam[0] = new MySqlParameter("@SURVEY_NM", SURVEY_ID);
            objparam[1] = new MySqlParameter("@SURVEY_TENANTID", SURVEY_TENANTID);
            objparam[2] = new MySqlParameter("@QR_GUIID", GUID);
            objparam[3] = new MySqlParameter("@QR_MBR_ID", MEMBER_ID);
            return objparam;
        }
        /// <summary>
        /// Parameters for the filter-dropdown query used by CLientFormsFilter.
        /// </summary>
        public MySqlParameter[] SurveyNameParam()
        {
            MySqlParameter[] objparam = new MySqlParameter[2];

            objparam[0] = new MySqlParameter("@tenantid", SURVEY_TENANTID);
            // The boolean status is sent as the integer 1 or 0, e.g. SURVEY_STATUS = true gives
            // @status = 1.
            objparam[1] = new MySqlParameter("@status", SURVEY_STATUS ? 1 : 0);
            return objparam;
            
        }
        /// <summary>
        /// Sets the current thread's UI culture from the given culture name so that the local
        /// resource lookup that follows in CLientFormsFilter resolves in that language; the name is
        /// passed straight to CultureInfo without checking.
        /// </summary>
        private void getUserLanguage(string UserLanguage)
        {
            string strURL = null;

            strURL = UserLanguage;

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(strURL);
        }
        /// <summary>
        /// Returns two option lists for the filter dropdowns joined by the separator "#@@#": first
        /// surveys (value SURVEY_ID, text SURVEY_NM), then form types (value and text both
        /// FormType). Each list starts with a selected value-0 option whose text is the localized
        /// "All" resource. When the query returns no tables the result is an empty string.
        /// </summary>
        public string CLientFormsFilter()
        {
            // The resource file whose "All" entry is read depends on the session value; one
            // specific value switches to a different page's resources.
            string strSource = "~/ClientForm.aspx";
            if (Convert.ToString(HttpContext.Current.Session["userLanguage"]).ToLower() == "eduforce")
            {
                strSource = "~/ClientForm_Edu.aspx";
            }
            // The culture must be set before GetLocalResourceObject so the "All" label comes back
            // in the session's language.
            getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));

            // Convert.ToString turns a missing resource into an empty string rather than null, so
            // the default option then has blank text.
            string attri = Convert.ToString(HttpContext.GetLocalResourceObject(strSource, "All"));

            StringBuilder sbRes = new StringBuilder();
            DataSet dt = new DataSet();
            dt = FormsProj.CLientFormsFilter(SurveyNameParam());
            // Only the table count is checked, but Tables[1] is read too, so the query must return
            // at least two tables whenever it returns any.
            if (dt.Tables.Count > 0)
            {
                sbRes.Append(CreateOptions(dt.Tables[0], "SURVEY_ID", "SURVEY_NM", attri));
                // Callers split the result on this separator to fill the two dropdowns separately.
                sbRes.Append("#@@#");
                sbRes.Append(CreateOptions(dt.Tables[1], "FormType", "FormType", attri));
            }
            return sbRes.ToString();
        }

        /// <summary>
        /// Renders the editable form: for each section a header block and a table with one row per
        /// question, where the input markup comes from CreateInputType, or from
        /// CreateInputType_Clone when Clone is set so earlier answers are shown. The returned
        /// string is the HTML, then the separator "#@@@#", then the survey name (empty when there
        /// are no sections).
        /// </summary>
        public string FormsQuestions()
        {
            StringBuilder sb = new StringBuilder();
            DataSet Query = new DataSet();

            // Clone chooses both the query and, further down, the renderer; the two must agree
            // because the clone renderer reads Tables[7] with the member's answers.
            if (Clone)
            {
                Query = FormsProj.FormsQusetion_Clone_GetAll(FormsQuestions_CloneParam());
            }
            else
            {
                Query = FormsProj.FormsQusetion_GetAll(FormsQuestionsParam());
            }
            DataTable dtUserResponse = new DataTable();
            DataTable dtAllQues = new DataTable();
            DataTable dtQuestions = new DataTable();
            DataTable dtSections = new DataTable();
            DataTable dtQuestionResponse = new DataTable();

            string hdnValue = "";
            string UserResponseValue = "";
            string UserResponseText = "";
            // Table layout expected from the query: 0 holds one row per question option with
            // section, question and response columns; 1 lists the questions with their section; 2
            // lists the sections; 4, 5 and 6 each hold a single value in their first cell. Tables
            // 4 to 6 must have at least one row or these reads throw.
            dtSections = Query.Tables[2];
            dtQuestions = Query.Tables[1];
            dtAllQues = Query.Tables[0];
            hdnValue = Query.Tables[4].Rows[0][0].ToString();
            UserResponseText = Query.Tables[5].Rows[0][0].ToString();
            UserResponseValue = Query.Tables[6].Rows[0][0].ToString();
            string strFormCreator = "";
            // With no sections nothing is rendered and strFormCreator stays empty, so the result
            // is just "#@@@#".
            if (dtSections.Rows.Count > 0)
            {
                // The survey name is taken from the first option row; this assumes Tables[0] is
                // not empty whenever sections exist.
                strFormCreator = Convert.ToString(dtAllQues.Rows[0]["SURVEY_NM"]);
                for (int i = 0; i < dtSections.Rows.Count; i++)
                {
                    // Two filtered views per section: dvQuestions holds every option row of the
                    // section (used for title and per-question details), SecQuestions holds one
                    // row per question and drives the inner loop. The filter text is built by
                    // concatenating the id, so it must be numeric for the filter expression to
                    // parse.
                    DataView dvQuestions = new DataView(dtAllQues);
                    dvQuestions.RowFilter = "QUESTION_SECTION_ID = " + dtSections.Rows[i]["QUESTION_SECTION_ID"];
                    DataView SecQuestions = new DataView(dtQuestions);
                    SecQuestions.RowFilter = "QUESTION_SECTION_ID = " + dtSections.Rows[i]["QUESTION_SECTION_ID"];
                    dtQuestionResponse = SecQuestions.ToTable();
                    sb.Append("<div class='margtop10' style='border: 1px solid #f5bb1e'>");
                    sb.Append("<div style='background-color: #fde696; border-bottom: 1px solid #f5bb1e;'>");
                    sb.Append("<div class='padbot10'>");
                    sb.Append("<div class='greyarrow margtop7 collage margleft10 leftFloat'>");
                    sb.Append("</div>");
                    sb.Append("<div class='leftFloat padtop6 fontblk15 margleft10'>");
                    // The section title is read from the first option row of the section, so a
                    // section with no option rows in Tables[0] throws here.
                    sb.Append(dvQuestions.ToTable().Rows[0]["SECTION_TITLE"]);
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    // These hidden inputs are written inside every section header with the same
                    // ids and the same values from Tables[4], [5] and [6] and the survey name.
                    sb.Append("<Input type='hidden' id='hid_QuestionId' value='");
                    sb.Append(hdnValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckText' value = '");
                    sb.Append(UserResponseText);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckText_Val' value = '");
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidServeyName' value = '");
                    sb.Append(dtAllQues.Rows[0]["SURVEY_NM"]);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidRequiredField' value = '");
                    sb.Append(UserResponseValue);
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("</div>");
                    sb.Append("</div>");
                    sb.Append("<div class='padleft15 padtop20 padright15 padbot15' style='background-color: #FFF;'>");
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0'>");

                    #region FormQues_Section

                    for (int j = 0; j < dtQuestionResponse.Rows.Count; j++)
                    {
                        // Narrows the section's option rows to the current question; every column
                        // read below comes from the first of these rows, and the full narrowed
                        // table is passed on so the renderer can list all of the question's
                        // options.
                        DataView dvQuestionResponse = new DataView(dvQuestions.ToTable());
                        dvQuestionResponse.RowFilter = "QUESTION_ID = " + dtQuestionResponse.Rows[j]["QUESTION_ID"];
                        sb.Append("<tr>");
                        sb.Append("<td valign='top' width='10'>");
                        // The first question in a section gets only a left margin; later ones add
                        // a top margin to space them from the question above.
                        if (j == 0)
                        {
                            sb.Append("<div class='margleft5'>");
                        }
                        else
                        {
                            sb.Append("<div class='margtop25'>");
                        }
                        sb.Append("<strong>");
                        sb.Append("Q)");
                        sb.Append("</strong>");
                        sb.Append("</div>");
                        sb.Append("</td>");
                        sb.Append("<td valign='top'>");
                        if (j == 0)
                        {
                            sb.Append("<div class='margleft5'>");
                        }
                        else
                        {
                            sb.Append("<div class='margleft5 margtop25'>");
                        }
                        sb.Append("<strong>");
                        sb.Append(dvQuestionResponse.ToTable().Rows[0]["QUESTION_VALUE"]);
                        sb.Append("</strong></div>");
                        sb.Append("<div class='margtop10 margleft5'>");
                        if (Clone)
                        {
                            // In clone mode Tables[7] holds the member's saved answers; filtering
                            // by QR_QUESTION_ID hands the renderer only this question's answers.
                            dtUserResponse = Query.Tables[7];
                            DataView dv = new DataView(dtUserResponse);
                            dv.RowFilter = "QR_QUESTION_ID = " + dtQuestionResponse.Rows[j]["QUESTION_ID"];
                            // QUESTION_ISREQD is converted with Convert.ToBoolean, so the column
                            // must hold a boolean or a value that converts to one (for example 0
                            // or 1); QUESTION_ID must convert to an int.
                            sb.Append(CreateInputType_Clone(Convert.ToString(dvQuestionResponse.ToTable().Rows[0]["QUESTION_TYPE"]), Convert.ToBoolean(dvQuestionResponse.ToTable().Rows[0]["QUESTION_ISREQD"]), dvQuestionResponse.ToTable(), Convert.ToInt32(dvQuestionResponse.ToTable().Rows[0]["QUESTION_ID"]),dv.ToTable()));
                        }
                        else
                        {
                            sb.Append(CreateInputType(Convert.ToString(dvQuestionResponse.ToTable().Rows[0]["QUESTION_TYPE"]), Convert.ToBoolean(dvQuestionResponse.ToTable().Rows[0]["QUESTION_ISREQD"]), dvQuestionResponse.ToTable(), Convert.ToInt32(dvQuestionResponse.ToTable().Rows[0]["QUESTION_ID"])));
                        }
                        sb.Append("</div>");
                        sb.Append("</td></tr>");
                    }
                    sb.Append("</table>");
                    sb.Append("</div>");
                    sb.Append("</div>");
                    sb.Append("<div class='margtop7 margbot7 greybig-dots2'>&nbsp;");
                    sb.Append("</div>");
                    #endregion
                }
            }
            // The separator goes after the HTML so the caller can split off the survey name that
            // follows.
            sb.Append("#@@@#");
            sb.Append(Convert.ToString(strFormCreator));
            return sb.ToString();
        }

        /// <summary>
        /// Renders a read-only view of a member's answers with the same section layout as
        /// FormsQuestions. Clone is checked before Preview, so when both are set the clone query is
        /// used. Question rows are emitted only when Preview is true and the member has at least
        /// one saved answer for that question; otherwise the section shows its header and an empty
        /// table.
        /// </summary>
        public string FormsQuestionsPreview()
        {
            StringBuilder sb = new StringBuilder();
            DataSet Query = new DataSet();

            if (Clone)
            {
                Query = FormsProj.FormsQusetion_Clone_GetAll(FormsQuestions_CloneParam());
            }
            else if (Preview)
            {
                // Preview reuses the clone parameter set, so GUID and MEMBER_ID select whose
                // answers are shown.
                Query = FormsProj.FormsQuestionsPreview(FormsQuestions_CloneParam());
            }
            else
            {
                Query = FormsProj.FormsQusetion_GetAll(FormsQuestionsParam());
            }
            DataTable dtUserResponse = new DataTable();
            DataTable dtAllQues = new DataTable();
            DataTable dtQuestions = new DataTable();
            DataTable dtSections = new DataTable();
            DataTable dtQuestionResponse = new DataTable();

            string hdnValue = "";
            string UserResponseValue = "";
            string UserResponseText = "";
            // Same table layout as FormsQuestions, with Tables[7] holding the member's answers.
            dtSections = Query.Tables[2];
            dtQuestions = Query.Tables[1];
            dtAllQues = Query.Tables[0];
            hdnValue = Query.Tables[4].Rows[0][0].ToString();
            UserResponseText = Query.Tables[5].Rows[0][0].ToString();
            UserResponseValue = Query.Tables[6].Rows[0][0].ToString();
            string strFormCreator = "";
            if (dtSections.Rows.Count > 0)
            {
                strFormCreator = Convert.ToString(dtAllQues.Rows[0]["SURVEY_NM"]);
                for (int i = 0; i < dtSections.Rows.Count; i++)
                {
                    DataView dvQuestions = new DataView(dtAllQues);
                    dvQuestions.RowFilter = "QUESTION_SECTION_ID = " + dtSections.Rows[i]["QUESTION_SECTION_ID"];
                    DataView SecQuestions = new DataView(dtQuestions);
                    SecQuestions.RowFilter = "QUESTION_SECTION_ID = " + dtSections.Rows[i]["QUESTION_SECTION_ID"];
                    dtQuestionResponse = SecQuestions.ToTable();
                    sb.Append("<div class='margtop10' style='border: 1px solid #f5bb1e'>");
                    sb.Append("<div style='background-color: #fde696; border-bottom: 1px solid #f5bb1e;'>");
                    sb.Append("<div class='padbot10'>");
                    sb.Append("<div class='greyarrow margtop7 collage margleft10 leftFloat'>");
                    sb.Append("</div>");
                    sb.Append("<div class='leftFloat padtop6 fontblk15 margleft10'>");
                    sb.Append(dvQuestions.ToTable().Rows[0]["SECTION_TITLE"]);
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input type='hidden' id='hid_QuestionId' value='");
                    sb.Append(hdnValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckText' value = '");
                    sb.Append(UserResponseText);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckText_Val' value = '");
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidServeyName' value = '");
                    sb.Append(dtAllQues.Rows[0]["SURVEY_NM"]);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidRequiredField' value = '");
                    sb.Append(UserResponseValue);
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("</div>");
                    sb.Append("</div>");
                    sb.Append("<div class='padleft15 padtop20 padright15 padbot15' style='background-color: #FFF;'>");
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0'>");

                    #region FormQues_Section

                    for (int j = 0; j < dtQuestionResponse.Rows.Count; j++)
                    {
                        DataView dvQuestionResponse = new DataView(dvQuestions.ToTable());
                        dvQuestionResponse.RowFilter = "QUESTION_ID = " + dtQuestionResponse.Rows[j]["QUESTION_ID"];
                        // Tables[7] is read for every question whatever the mode, so the query
                        // chosen above must return at least eight tables whenever any section has
                        // questions.
                        DataView dvPreview = new DataView(Query.Tables[7]);
                        dvPreview.RowFilter = "QR_QUESTION_ID = " + dtQuestionResponse.Rows[j]["QUESTION_ID"];
                        // Skipping unanswered questions means j no longer counts rendered rows, so
                        // the margin choice below follows the question's position in the section,
                        // not whether it is the first one shown.
                        if (Preview && dvPreview.ToTable().Rows.Count > 0)
                        {

                            sb.Append("<tr>");
                            sb.Append("<td valign='top' width='10'>");
                            if (j == 0)
                            {
                                sb.Append("<div class='margleft5'>");
                            }
                            else
                            {
                                sb.Append("<div class='margtop25'>");
                            }
                            sb.Append("<strong>");
                            sb.Append("Q)");
                            sb.Append("</strong>");
                            sb.Append("</div>");
                            sb.Append("</td>");
                            sb.Append("<td valign='top'>");
                            if (j == 0)
                            {
                                sb.Append("<div class='margleft5'>");
                            }
                            else
                            {
                                sb.Append("<div class='margleft5 margtop25'>");
                            }
                            sb.Append("<strong>");
                            sb.Append(dvQuestionResponse.ToTable().Rows[0]["QUESTION_VALUE"]);
                            sb.Append("</strong></div>");
                            sb.Append("<div class='margtop10 margleft5'>");
                            // This repeats the dvPreview filter on the same table; dv.ToTable() is
                            // what reaches the preview renderer.
                            dtUserResponse = Query.Tables[7];
                            DataView dv = new DataView(dtUserResponse);
                            dv.RowFilter = "QR_QUESTION_ID = " + dtQuestionResponse.Rows[j]["QUESTION_ID"];
                            sb.Append(CreateInputType_Preview(Convert.ToString(dvQuestionResponse.ToTable().Rows[0]["QUESTION_TYPE"]), Convert.ToBoolean(dvQuestionResponse.ToTable().Rows[0]["QUESTION_ISREQD"]), dvQuestionResponse.ToTable(), Convert.ToInt32(dvQuestionResponse.ToTable().Rows[0]["QUESTION_ID"]), dv.ToTable()));

                            sb.Append("</div>");
                            sb.Append("</td></tr>");
                        }
                    }
                    sb.Append("</table>");
                    sb.Append("</div>");
                    sb.Append("</div>");
                    sb.Append("<div class='margtop7 margbot7 greybig-dots2'>&nbsp;");
                    sb.Append("</div>");
                    #endregion
                }
            }
            sb.Append("#@@@#");
            sb.Append(Convert.ToString(strFormCreator));
            return sb.ToString();
        }

        /// <summary>
        /// Builds the clone-mode input for one question, pre-filled with the member's earlier
        /// answers in QuestionResponse_User. Choice types render the already chosen answers as a
        /// grid with delete buttons and offer only the remaining options in the dropdown. The input
        /// class is input-red-smp when the question is required and the answer-dependent check
        /// finds nothing; otherwise input-orange-smp. Hidden inputs hid_{id}, hid_Req_{id} and
        /// type-specific ones carry the saved values for the page scripts. An unknown question type
        /// yields an empty string.
        /// </summary>
        private string CreateInputType_Clone(string QuestionType, bool Required, DataTable QuestionResponse, int QuestionId,DataTable QuestionResponse_User)
        {
            // The caller already filtered these rows by question id; filtering again with the same
            // id leaves them unchanged.
            DataView dv = new DataView(QuestionResponse_User);
            dv.RowFilter = "QR_QUESTION_Id = " + QuestionId;
            StringBuilder sb = new StringBuilder();
            // The type is matched case-insensitively, e.g. "Text" and "TEXT" both take the "text"
            // branch.
            switch (QuestionType.ToLower())
            {
                case "text":
                    if (Required)
                    {
                        // For required text questions the red style marks an empty answer: no
                        // saved row gives red, any saved row gives orange.
                        if (dv.ToTable().Rows.Count == 0)
                        {
                            sb.Append("<input onblur='Text_Validate(this);' name='");
                            sb.Append(QuestionId);
                            sb.Append("' type='text' style='width: 670px; min-height: 15px;' class='input-red-smp pad3' id='txt");
                            sb.Append(QuestionId);
                            sb.Append("' value = '");
                            if (dv.ToTable().Rows.Count > 0)
                            {
                                // Saved text is attribute-encoded because it is placed inside a
                                // single-quoted value attribute.
                                sb.Append(HttpUtility.HtmlAttributeEncode(Convert.ToString(dv.ToTable().Rows[0]["QR_Text"])));
                            }
                            else
                            {
                                sb.Append("");
                            }
                            sb.Append("' />");
                        }
                        else
                        {
                            sb.Append("<input onblur='Text_Validate(this);' name='");
                            sb.Append(QuestionId);
                            sb.Append("' type='text' style='width: 670px; min-height: 15px;' class='input-orange-smp pad3' id='txt");
                            sb.Append(QuestionId);
                            sb.Append("' value = '");
                            if (dv.ToTable().Rows.Count > 0)
                            {
                                sb.Append(HttpUtility.HtmlAttributeEncode(Convert.ToString(dv.ToTable().Rows[0]["QR_Text"])));
                            }
                            else
                            {
                                sb.Append("");
                            }
                            sb.Append("' />");
                        }
                    }
                    else
                    {
                        sb.Append("<input onblur='Text_Validate(this);' name='");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 670px; min-height: 15px;' class='input-orange-smp pad3' id='txt");
                        sb.Append(QuestionId);
                        sb.Append("' value = '");
                        if (dv.ToTable().Rows.Count > 0)
                        {
                            sb.Append(HttpUtility.HtmlAttributeEncode(Convert.ToString(dv.ToTable().Rows[0]["QR_Text"])));
                        }
                        else
                        {
                            sb.Append("");
                        }
                        sb.Append("' />");
                    }
                    sb.Append("<Input type='hidden' id='hid_ResponseId_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    // The question's first option row supplies the response id that the page pairs
                    // with the typed text.
                    sb.Append(QuestionResponse.Rows[0]["RESPONSE_ID"]);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    // Pre-fills hid_ with "responseId^^text", e.g. response id 42 and saved text
                    // "yes" give "42^^yes"; with no saved answer it stays empty.
                    if (dv.ToTable().Rows.Count > 0)
                    {
                        sb.Append(QuestionResponse.Rows[0]["RESPONSE_ID"]);
                        sb.Append("^^" + HttpUtility.HtmlAttributeEncode(Convert.ToString(dv.ToTable().Rows[0]["QR_Text"])));
                    }
                    else
                    {
                        sb.Append("");
                    }
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    // bool.ToString writes "True" or "False", which is what the page reads from
                    // hid_Req_.
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    break;
                case "check":
                    string SelectedValue = "";
                    string SelectedText = "";
                    string stfGrid = "";
                    // Returns the grid of already chosen options and, through the refs, the
                    // "#"-joined ids and names of those choices, which feed the hidden inputs
                    // below.
                    stfGrid = CreateUser_Response_Check(dv.ToTable(), ref SelectedValue, ref SelectedText);
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        if (stfGrid == "")
                        {
                            sb.Append("<select name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlCheck");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                        else
                        {
                            sb.Append("<select name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlCheck");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                    }
                    else
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlCheck");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    // The dropdown omits options the member already chose, so the same option
                    // cannot be added twice from the initial render.
                    sb.Append(CreateOptions_Clone(QuestionResponse, dv.ToTable()));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divCheck");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"CheckBox(this);\" >");
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input name='");
                    sb.Append(QuestionId);
                    sb.Append("' type='hidden' id='hidCheck");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    // hidCheck gets the "#"-joined answer names and hidCheckVal and hid_ the
                    // "#"-joined response ids, e.g. "Red#Blue" and "3#7".
                    sb.Append(SelectedText);
                    sb.Append("'/>");
                    sb.Append("<Input name='");
                    sb.Append(QuestionId);
                    sb.Append("_val' type='hidden' id='hidCheckVal");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(SelectedValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(SelectedValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div>");

                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12' id = 'tblCheck");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(stfGrid);
                    sb.Append("</table>");
                    break;
                case "checktext":
                    string strCheckTextValue = "";
                    string strCheckTextText = "";
                    string strCheckTextBox_Text = "";
                    string strFinalCheckText = "";
                    // Besides the chosen-options grid, this helper adds a free-text row filled
                    // from the last saved row and returns that text through strCheckTextBox_Text.
                    strFinalCheckText = CreateUser_Response_CheckText(dv.ToTable(), ref strCheckTextValue, ref strCheckTextText, ref strCheckTextBox_Text);
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        if (strFinalCheckText == "")
                        {
                            sb.Append("<select name='");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlCheckText");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                        else
                        {
                            sb.Append("<select name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlCheckText");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                    }
                    else
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlCheckText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    sb.Append(CreateOptions_Clone(QuestionResponse, dv.ToTable()));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divCheckText");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"CheckBoxText(this);\" >");
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input type='hidden' id='hidCheckText");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(strCheckTextText);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckTextVal");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(strCheckTextValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(strCheckTextValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckText_Val");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    // The free text is attribute-encoded here while the id and name lists above
                    // are inserted as they come.
                    sb.Append(HttpUtility.HtmlAttributeEncode(strCheckTextBox_Text));
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12' id = 'tblCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strFinalCheckText);
                    sb.Append("</table>");
                    break;
                case "eachchecktext":
                    string eachCheckTextText = "";
                    string eachCheckTextValue = "";
                    string strEach_Text = "";
                    string strEach_UserResponse = "";
                    string strGridEachCheckText = "";
                    // Returns the grid of saved option-plus-text pairs; the refs receive
                    // "#"-joined ids, names and texts, and strEach_UserResponse gets pairs in the
                    // form "id^^text#id^^text".
                    strGridEachCheckText = CreateUser_Response_EachCheckText(dv.ToTable(), ref eachCheckTextText, ref eachCheckTextValue, ref strEach_Text, ref strEach_UserResponse);
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        if (strGridEachCheckText == "")
                        {
                            sb.Append("<select onchange=\"ValidateEachCheckText(this);\" name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlEachCheckText");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                        else
                        {
                            sb.Append("<select onchange=\"ValidateEachCheckText(this);\" name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlEachCheckText");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                    }
                    else
                    {
                        sb.Append("<select onchange=\"ValidateEachCheckText(this);\" name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlEachCheckText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    sb.Append(CreateOptions_Clone(QuestionResponse, dv.ToTable()));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='leftFloat margleft4'>");
                    // The text box beside the dropdown is red only when required and the member
                    // has no saved pairs; it always starts empty because saved texts appear in the
                    // grid instead.
                    if (Required && strGridEachCheckText == "")
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' id = 'txtEachCheckText");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-red-smp pad3' value='' onblur='EachCheckText_Validate(this);'/>");
                    }
                    else
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' id = 'txtEachCheckText");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-orange-smp pad3' value='' onblur='EachCheckText_Validate(this);'/>");
                    }
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divEachCheckText");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"EachCheckBoxText(this);\" >");
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input type='hidden' id='hidEachCheckText");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(eachCheckTextText);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidEachCheckTextVal");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(eachCheckTextValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    // hid_ holds every saved pair, e.g. ids 11 and 12 with texts "a" and "b" give
                    // "11^^a#12^^b", encoded for the attribute.
                    sb.Append(HttpUtility.HtmlAttributeEncode(strEach_UserResponse));
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidEachText_");
                    sb.Append(QuestionId);
                    sb.Append("' value ='");
                    sb.Append(HttpUtility.HtmlAttributeEncode(strEach_Text));
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("<div class='margtop15 margleft5'>");
                    sb.Append("<table width='100%%' border='0' cellspacing='0' cellpadding='0' id='tblEachCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strGridEachCheckText);
                    sb.Append("</table>");
                    sb.Append("</div>");
                    break;
                case "radio":
                    string SelectedRadioValue = "";
                    string SelectedRadioText = "";
                    string strUserRadioText = "";
                    // Radio keeps a single answer: the helper reads only the first saved row, so
                    // hidRadio, hidRadioVal and hid_ each hold one value.
                    strUserRadioText = CreateUser_Response_Radio(dv.ToTable(), ref SelectedRadioValue, ref SelectedRadioText);
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        if (strUserRadioText == "")
                        {
                            sb.Append("<select name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlRadio");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                        else
                        {
                            sb.Append("<select name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlRadio");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                    }
                    else
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlRadio");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    // Unlike the check types, the radio dropdown lists every option, including the
                    // one already saved.
                    sb.Append(CreateOptions(QuestionResponse));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divRadio");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"Radio(this);\">");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input type='hidden' id='hidRadio");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    sb.Append(SelectedRadioText);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidRadioVal");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    sb.Append(SelectedRadioValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    sb.Append(SelectedRadioValue);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("</div><div class='cleardiv'></div>");
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12 margleft5' id = 'tblRadio");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strUserRadioText);
                    sb.Append("</table>");
                    break;
                case "radiotext":
                    string SelectedRadioTextValue = "";
                    string SelectedRadioTextText = "";
                    string strFinalRadioText = "";

                    // Only the first saved row is used; its answer name and typed text appear in
                    // the grid row.
                    strFinalRadioText = CreateUser_Response_RadioText(dv.ToTable(), ref SelectedRadioTextValue, ref SelectedRadioTextText);
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        if (strFinalRadioText == "")
                        {
                            sb.Append("<select onchange=\"ValidateRadioText(this);\" name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlRadioText");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                        else
                        {
                            sb.Append("<select onchange=\"ValidateRadioText(this);\" name = '");
                            sb.Append(QuestionId);
                            sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlRadioText");
                            sb.Append(QuestionId);
                            sb.Append("'>");
                        }
                    }
                    else
                    {
                        sb.Append("<select onchange=\"ValidateRadioText(this);\" name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlRadioText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    sb.Append(CreateOptions(QuestionResponse));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='leftFloat margleft4'>");
                    // The radio-text box is red whenever the question is required, regardless of a
                    // saved answer, and it is not pre-filled.
                    if (Required)
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-red-smp pad3' id='txtRadioText");
                        sb.Append(QuestionId);
                        sb.Append("'/>");
                    }
                    else
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-orange-smp pad3' id='txtRadioText");
                        sb.Append(QuestionId);
                        sb.Append("'/>");
                    }
                    sb.Append("</div>");
                    sb.Append("<div onClick=\"RadioText(this);\" class='addico collage cursor leftFloat margleft10 margtop5' id='divRadioText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append("</div>");
                    sb.Append("<Input type='hidden' id='hidRadioText");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    sb.Append(SelectedRadioTextText);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidRadioTextVal");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    sb.Append(SelectedRadioTextValue);
                    sb.Append("'/>");

                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    // hid_ is "responseId^^answerName", e.g. 5 and "Other" give "5^^Other"; with
                    // no saved answer it is just "^^".
                    sb.Append(SelectedRadioTextValue);
                    sb.Append("^^");
                    sb.Append(SelectedRadioTextText);
                    sb.Append("'/>");

                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div><div class='cleardiv'></div>");
                    sb.Append("<div class='margtop15 margleft5'>");
                    sb.Append("<table width='100%%' border='0' cellspacing='0' cellpadding='0' id = 'tblRadioText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strFinalRadioText);
                    sb.Append("</table>");
                    sb.Append("</div>");
                    break;
                default:
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the read-only version of a question for FormsQuestionsPreview: text answers
        /// become an HTML-encoded span, and choice types become a table of saved answers built by
        /// the *_Preview helpers, which render no delete buttons. The Required flag does not change
        /// the output. An unknown type gives an empty string.
        /// </summary>
        private string CreateInputType_Preview(string QuestionType, bool Required, DataTable QuestionResponse, int QuestionId, DataTable QuestionResponse_User)
        {
            DataView dv = new DataView(QuestionResponse_User);
            dv.RowFilter = "QR_QUESTION_Id = " + QuestionId;
            StringBuilder sb = new StringBuilder();
            switch (QuestionType.ToLower())
            {
                case "text":
                    if (Required)
                    {
                        sb.Append("<span>");
                        // With no saved row the span is empty; FormsQuestionsPreview only calls
                        // this when at least one row exists.
                        if (dv.ToTable().Rows.Count > 0)
                        {
                            sb.Append(HttpUtility.HtmlEncode(Convert.ToString(dv.ToTable().Rows[0]["QR_Text"])));
                        }
                        else
                        {
                            sb.Append("");
                        }
                        sb.Append("</span>");
                    }
                    else
                    {
                        sb.Append("<span>");
                        if (dv.ToTable().Rows.Count > 0)
                        {
                            sb.Append(HttpUtility.HtmlEncode(Convert.ToString(dv.ToTable().Rows[0]["QR_Text"])));
                        }
                        else
                        {
                            sb.Append("");
                        }
                        sb.Append("</span>");
                    }
                    break;
                case "check":
                    string SelectedValue = "";
                    string SelectedText = "";
                    string stfGrid = "";
                    // The ref values are passed to keep the helper signature shared with the clone
                    // path; only the returned grid is written here.
                    stfGrid = CreateUser_Response_Check_Preview(dv.ToTable(), ref SelectedValue, ref SelectedText);
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12' id = 'tblCheck");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(stfGrid);
                    sb.Append("</table>");

                    break;
                case "checktext":
                    string strCheckTextValue = "";
                    string strCheckTextText = "";
                    string strCheckTextBox_Text = "";
                    string strFinalCheckText = "";
                    // The last saved row's text is shown as a span below the option grid; the
                    // earlier rows are the options.
                    strFinalCheckText = CreateUser_Response_CheckText_Preview(dv.ToTable(), ref strCheckTextValue, ref strCheckTextText, ref strCheckTextBox_Text);
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12' id = 'tblCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strFinalCheckText);
                    sb.Append("</table>");
                    break;
                case "eachchecktext":
                    string eachCheckTextText = "";
                    string eachCheckTextValue = "";
                    string strEach_Text = "";
                    string strEach_UserResponse = "";
                    string strGridEachCheckText = "";
                    strGridEachCheckText = CreateUser_Response_EachCheckText_Preview(dv.ToTable(), ref eachCheckTextText, ref eachCheckTextValue, ref strEach_Text, ref strEach_UserResponse);

                    sb.Append("<table width='100%%' border='0' cellspacing='0' cellpadding='0' id='tblEachCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strGridEachCheckText);
                    sb.Append("</table>");
                    sb.Append("</div>");
                    break;
                case "radio":
                    string SelectedRadioValue = "";
                    string SelectedRadioText = "";
                    string strUserRadioText = "";
                    strUserRadioText = CreateUser_Response_Radio_Preview(dv.ToTable(), ref SelectedRadioValue, ref SelectedRadioText);
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12 margleft5' id = 'tblRadio");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strUserRadioText);
                    sb.Append("</table>");
                    break;
                case "radiotext":
                    string SelectedRadioTextValue = "";
                    string SelectedRadioTextText = "";
                    string strFinalRadioText = "";

                    strFinalRadioText = CreateUser_Response_RadioText_Preview(dv.ToTable(), ref SelectedRadioTextValue, ref SelectedRadioTextText);
                    sb.Append("<table width='100%%' border='0' cellspacing='0' cellpadding='0' id = 'tblRadioText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append(strFinalRadioText);
                    sb.Append("</table>");
                    sb.Append("</div>");
                    break;
                default:
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Renders the saved radio answer as one grid row with a delete button whose id is "del_"
        /// plus the question id. Only the first row of dt is used; the refs receive its response id
        /// and answer name. With no rows it returns an empty string and leaves the refs as passed
        /// in.
        /// </summary>
        public string CreateUser_Response_Radio(DataTable dt, ref string UserResponseValue, ref string UserResponseText)
        {
            StringBuilder sb = new StringBuilder("");

            if (dt.Rows.Count > 0)
            {
                sb.Append("<tr><td valign='top'><div class='leftFloat dbarrow margtop3 collage'></div>");
                sb.Append("<div style='min-width:80px;' class='leftFloat margleft5'><strong>");
                sb.Append(dt.Rows[0]["QR_AnswerName"].ToString());
                sb.Append("</strong>");
                sb.Append("</div><div onClick='DeleteRadio(this);' class='smerrico collage cursor leftFloat margleft10' id='del_");
                sb.Append(dt.Rows[0]["QR_QUESTION_ID"].ToString());
                sb.Append("'></div>");
                sb.Append("<div class='cleardiv'></div></td>");
                sb.Append("<td valign='top'><div class='cleardiv'></div></td></tr>");
                UserResponseValue = dt.Rows[0]["QR_RESPONSE_ID"].ToString();
                UserResponseText = dt.Rows[0]["QR_AnswerName"].ToString();
            }
            return sb.ToString();
        }
        /// <summary>
        /// Same single-row rendering as CreateUser_Response_Radio without the delete button, for
        /// read-only preview.
        /// </summary>
        public string CreateUser_Response_Radio_Preview(DataTable dt, ref string UserResponseValue, ref string UserResponseText)
        {
            StringBuilder sb = new StringBuilder("");

            if (dt.Rows.Count > 0)
            {
                sb.Append("<tr><td valign='top'><div class='leftFloat dbarrow margtop3 collage'></div>");
                sb.Append("<div style='min-width:80px;' class='leftFloat margleft5'><strong>");
                sb.Append(dt.Rows[0]["QR_AnswerName"].ToString());
                sb.Append("</strong>");
                sb.Append("</div>");
                sb.Append("<div class='cleardiv'></div></td>");
                sb.Append("<td valign='top'><div class='cleardiv'></div></td></tr>");
                UserResponseValue = dt.Rows[0]["QR_RESPONSE_ID"].ToString();
                UserResponseText = dt.Rows[0]["QR_AnswerName"].ToString();
            }
            return sb.ToString();
        }
        /// <summary>
        /// Like CreateUser_Response_Radio but appends " - " and the HTML-encoded free text from
        /// QR_Text after the answer name; the delete handler is Delete_Radio. Only the first row
        /// counts.
        /// </summary>
        public string CreateUser_Response_RadioText(DataTable dt, ref string UserResponseValue, ref string UserResponseText)
        {
            StringBuilder sb = new StringBuilder("");

            if (dt.Rows.Count > 0)
            {
                sb.Append("<tr><td valign='top'><div class='leftFloat dbarrow margtop3 collage'></div>");
                sb.Append("<div style='min-width:80px;' class='leftFloat margleft5'><strong>");
                sb.Append(dt.Rows[0]["QR_AnswerName"].ToString());
                sb.Append("</strong> - ");
                sb.Append(HttpUtility.HtmlEncode(dt.Rows[0]["QR_Text"].ToString()));
                sb.Append("</div><div onClick='Delete_Radio(this);' class='smerrico collage cursor leftFloat margleft10' id='del_");
                sb.Append(dt.Rows[0]["QR_QUESTION_ID"].ToString());
                sb.Append("'></div>");
                sb.Append("<div class='cleardiv'></div></td>");
                sb.Append("<td valign='top'><div class='cleardiv'></div></td></tr>");
                UserResponseValue = dt.Rows[0]["QR_RESPONSE_ID"].ToString();
                UserResponseText = dt.Rows[0]["QR_AnswerName"].ToString();
            }
            return sb.ToString();
        }
        /// <summary>
        /// Read-only form of CreateUser_Response_RadioText: first row only, answer name plus
        /// encoded free text, no delete button.
        /// </summary>
        public string CreateUser_Response_RadioText_Preview(DataTable dt, ref string UserResponseValue, ref string UserResponseText)
        {
            StringBuilder sb = new StringBuilder("");

            if (dt.Rows.Count > 0)
            {
                sb.Append("<tr><td valign='top'><div class='leftFloat dbarrow margtop3 collage'></div>");
                sb.Append("<div style='min-width:80px;' class='leftFloat margleft5'><strong>");
                sb.Append(dt.Rows[0]["QR_AnswerName"].ToString());
                sb.Append("</strong> - ");
                sb.Append(HttpUtility.HtmlEncode(dt.Rows[0]["QR_Text"].ToString()));
                sb.Append("</div>");
                sb.Append("<div class='cleardiv'></div></td>");
                sb.Append("<td valign='top'><div class='cleardiv'></div></td></tr>");
                UserResponseValue = dt.Rows[0]["QR_RESPONSE_ID"].ToString();
                UserResponseText = dt.Rows[0]["QR_AnswerName"].ToString();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Lays the saved check answers out three per table row, each cell with a delete button
        /// carrying the response id in RepId, and builds "#"-joined lists of response ids and
        /// answer names through the refs. A closing "&lt;/tr&gt;" is always appended, so the
        /// returned string is never empty, even for no rows.
        /// </summary>
        public string CreateUser_Response_Check(DataTable dt, ref string UserResponseValue, ref string UserResponseText)
        {
            StringBuilder sb = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                int rowCount = 1;
                string del = "";
                string strName = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strName = dt.Rows[i]["QR_ANSWERNAME"].ToString();
                    // Long names are shortened for display: a name over 22 characters keeps its
                    // first 18 plus "..", e.g. a 25-character name shows as 20 characters; the
                    // full name stays in the title attribute.
                    if (dt.Rows[i]["QR_ANSWERNAME"].ToString().Length > 22)
                    {
                        strName = strName.Substring(0, 18) + "..";
                    }
                    if (i == 0)
                    {
                        sb.Append("<tr>");
                    }
                    else if (rowCount == 4)
                    {
                        sb.Append("</tr><tr>");
                        // Once the first break happens every later cell gets padtop15, spacing all
                        // rows after the first.
                        del = "padtop15";
                    }
                    sb.Append("<td width='33%' valign='top'id='del_");
                    sb.Append(dt.Rows[i]["QR_RESPONSE_ID"].ToString());
                    sb.Append("' class ='");
                    sb.Append(del);
                    sb.Append("'>");
                    sb.Append("<div class='leftFloat dbarrow margtop3 collage'></div><div class='leftFloat margleft5' style='min-width: 30px;' title='");
                    sb.Append(HttpUtility.HtmlAttributeEncode(dt.Rows[i]["QR_AnswerName"].ToString()));
                    sb.Append("'><strong>");
                    sb.Append(HttpUtility.HtmlEncode(strName));
                    // The delete button's id is "answerName_questionId", which lets the script
                    // recover both the answer and the question it belongs to.
                    sb.Append("</strong></div><div onClick='DeleteOptions(this);' class='smerrico collage cursor leftFloat margleft10' id = '");
                    sb.Append(HttpUtility.HtmlAttributeEncode(dt.Rows[i]["QR_AnswerName"].ToString()));
                    sb.Append("_");
                    sb.Append(dt.Rows[i]["QR_QUESTION_ID"].ToString());
                    sb.Append("' RepId='");
                    sb.Append(dt.Rows[i]["QR_RESPONSE_ID"].ToString());
                    sb.Append("'></div>");
                    sb.Append("<div class='cleardiv'></div></td>");
                    if (rowCount == 4)
                    {
                        rowCount = 2;
                    }
                    else
                    {
                        rowCount++;
                    }
                    // The first answer starts the lists and later ones are appended after "#",
                    // e.g. ids 3, 7, 9 give "3#7#9".
                    if (i == 0)
                    {
                        UserResponseValue = dt.Rows[i]["QR_RESPONSE_ID"].ToString();
                        UserResponseText = dt.Rows[i]["QR_AnswerName"].ToString();
                    }
                    else
                    {
                        UserResponseValue = UserResponseValue + "#" + dt.Rows[i]["QR_RESPONSE_ID"].ToString();
                        UserResponseText = UserResponseText + "#" + dt.Rows[i]["QR_AnswerName"].ToString();
                    }
                }
            }
            sb.Append("</tr>");
            return sb.ToString();
        }
        /// <summary>
        /// Same three-per-row grid as CreateUser_Response_Check with no delete buttons; it does not
        /// assign the ref parameters.
        /// </summary>
        public string CreateUser_Response_Check_Preview(DataTable dt, ref string UserResponseValue, ref string UserResponseText)
        {
            StringBuilder sb = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                int rowCount = 1;
                string del = "";
                string strName = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strName = dt.Rows[i]["QR_ANSWERNAME"].ToString();
                    if (dt.Rows[i]["QR_ANSWERNAME"].ToString().Length > 22)
                    {
                        strName = strName.Substring(0, 18) + "..";
                    }
                    if (i == 0)
                    {
                        sb.Append("<tr>");
                    }
                    else if (rowCount == 4)
                    {
                        sb.Append("</tr><tr>");
                        del = "padtop15";
                    }
                    sb.Append("<td width='33%' valign='top'id='del_");
                    sb.Append(dt.Rows[i]["QR_RESPONSE_ID"].ToString());
                    sb.Append("' class ='");
                    sb.Append(del);
                    sb.Append("'>");
                    sb.Append("<div class='leftFloat dbarrow margtop3 collage'></div><div class='leftFloat margleft5' style='min-width: 30px;' title='");
                    sb.Append(dt.Rows[i]["QR_AnswerName"].ToString());
                    sb.Append("'><strong>");
                    sb.Append(strName);
                    sb.Append("</strong></div>");
                    sb.Append("<div class='cleardiv'></div></td>");
                    if (rowCount == 4)
                    {
                        rowCount = 2;
                    }
                    else
                    {
                        rowCount++;
                    }
                }
            }
            sb.Append("</tr>");
            return sb.ToString();
        }

        /// <summary>
        /// Splits the saved rows into options and free text: rows 0 to Count-2 are rendered as the
        /// three-per-row option grid with delete buttons, and the last row supplies the text box
        /// value and UserTextboxText. With four saved rows, three become grid cells and the
        /// fourth's QR_Text fills the box. With no rows the result is an empty string.
        /// </summary>
        public string CreateUser_Response_CheckText(DataTable dt, ref string UserResponseValue, ref string UserResponseText,ref string UserTextboxText)
        {
            string UserResponse = "";
            StringBuilder sb = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                int rowCount = 1;
                string del = "";
                // Stopping one short of the end keeps the last row out of the grid and the id and
                // name lists, since it carries the free text.
                for (int i = 0; i < dt.Rows.Count - 1; i++)
                {
                    string strName = dt.Rows[i]["QR_ANSWERNAME"].ToString();
                    if (dt.Rows[i]["QR_ANSWERNAME"].ToString().Length > 22)
                    {
                        strName = strName.Substring(0, 18) + "..";
                    }
                    if (i == 0)
                    {
                        sb.Append("<tr>");
                    }
                    else if (rowCount == 4)
                    {
                        sb.Append("</tr><tr>");
                        del = "padtop15";
                    }
                    sb.Append("<td width='33%' valign='top'id='del_");
                    sb.Append(dt.Rows[i]["QR_RESPONSE_ID"].ToString());
                    sb.Append("' class ='");
                    sb.Append(del);
                    sb.Append("'>");
                    sb.Append("<div class='leftFloat dbarrow margtop3 collage'></div><div class='leftFloat margleft5' style='min-width: 30px;' title='");
                    sb.Append(HttpUtility.HtmlAttributeEncode(dt.Rows[i]["QR_AnswerName"].ToString()));
                    sb.Append("'><strong>");
                    sb.Append(HttpUtility.HtmlEncode(strName));
                    sb.Append("</strong></div><div onClick='DeleteOptionsCheckText(this);' class='smerrico collage cursor leftFloat margleft10' id = '");
                    sb.Append(HttpUtility.HtmlAttributeEncode(dt.Rows[i]["QR_AnswerName"].ToString()));
                    sb.Append("_");
                    sb.Append(dt.Rows[i]["QR_QUESTION_ID"].ToString());
                    sb.Append("' RepId='");
                    sb.Append(dt.Rows[i]["QR_RESPONSE_ID"].ToString());
                    sb.Append("'></div>");
                    sb.Append("<div class='cleardiv'></div></td>");
                    if (rowCount == 4)
                    {
                        rowCount = 2;
                    }
                    else
                    {
                        rowCount++;
                    }
                    if (i == 0)
                    {
                        UserResponse = dt.Rows[i]["QR_RESPONSE_ID"].ToString();
                        UserResponseValue = dt.Rows[i]["QR_RESPONSE_ID"].ToString();
                        UserResponseText = dt.Rows[i]["QR_AnswerName"].ToString();
                    }
                    else
                    {
                        UserResponse = UserResponse + "#" + dt.Rows[i]["QR_RESPONSE_ID"].ToString();
                        UserResponseValue = UserResponseValue + "#" + dt.Rows[i]["QR_RESPONSE_ID"].ToString();
                        UserResponseText = UserResponseText + "#" + dt.Rows[i]["QR_AnswerName"].ToString();
                    }
                }
                sb.Append("</tr>");
                sb.Append("<tr>");
                sb.Append("<td valign='top' colspan='3' class='padtop15'>");
                sb.Append("<input name='");
                // The text box is named and identified by the question id from the first row,
                // matching the txtCheckText{id} id the scripts use.
                sb.Append(dt.Rows[0]["QR_QUESTION_ID"].ToString());
                sb.Append("' type='text'");
                sb.Append("class='input-orange-smp pad3' value = '");
                sb.Append(HttpUtility.HtmlAttributeEncode(dt.Rows[dt.Rows.Count - 1]["QR_Text"].ToString()));
                sb.Append("' style='width: 670px; min-height: 15px;' name='' id='txtCheckText");
                sb.Append(dt.Rows[0]["QR_QUESTION_ID"].ToString());
                sb.Append("' onblur='CheckText_Validate(this);'/></td></tr>");
                UserTextboxText = dt.Rows[dt.Rows.Count - 1]["QR_Text"].ToString();
            }

            return sb.ToString();
        }
        /// <summary>
        /// Read-only form of CreateUser_Response_CheckText: the option grid without delete buttons,
        /// then the last row's text in an encoded span. Only UserTextboxText is assigned among the
        /// refs.
        /// </summary>
        public string CreateUser_Response_CheckText_Preview(DataTable dt, ref string UserResponseValue, ref string UserResponseText, ref string UserTextboxText)
        {
            
            StringBuilder sb = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                int rowCount = 1;
                string del = "";
                for (int i = 0; i < dt.Rows.Count - 1; i++)
                {
                    string strName = dt.Rows[i]["QR_ANSWERNAME"].ToString();
                    if (dt.Rows[i]["QR_ANSWERNAME"].ToString().Length > 22)
                    {
                        strName = strName.Substring(0, 18) + "..";
                    }
                    if (i == 0)
                    {
                        sb.Append("<tr>");
                    }
                    else if (rowCount == 4)
                    {
                        sb.Append("</tr><tr>");
                        del = "padtop15";
                    }
                    sb.Append("<td width='33%' valign='top'id='del_");
                    sb.Append(dt.Rows[i]["QR_RESPONSE_ID"].ToString());
                    sb.Append("' class ='");
                    sb.Append(del);
                    sb.Append("'>");
                    sb.Append("<div class='leftFloat dbarrow margtop3 collage'></div><div class='leftFloat margleft5' style='min-width: 30px;' title='");
                    sb.Append(dt.Rows[i]["QR_AnswerName"].ToString());
                    sb.Append("'><strong>");
                    sb.Append(strName);
                    sb.Append("</strong></div>");
                    sb.Append("<div class='cleardiv'></div></td>");
                    if (rowCount == 4)
                    {
                        rowCount = 2;
                    }
                    else
                    {
                        rowCount++;
                    }
                }
                sb.Append("</tr>");
                sb.Append("<tr>");
                sb.Append("<td valign='top' colspan='3' class='padtop15'>");
                sb.Append("<span>");
                sb.Append(HttpUtility.HtmlEncode(dt.Rows[dt.Rows.Count - 1]["QR_Text"].ToString()));
                sb.Append("</span></td></tr>");
                UserTextboxText = dt.Rows[dt.Rows.Count - 1]["QR_Text"].ToString();
            }

            return sb.ToString();
        }
        /// <summary>
        /// Each saved row is an option with its own text; cells show "name - text" with a delete
        /// button that keeps the text in an Each_text attribute. The refs receive "#"-joined ids,
        /// names and texts, and UserResponse gets "id^^text" pairs joined by "#". A closing
        /// "&lt;/tr&gt;" is always appended.
        /// </summary>
        public string CreateUser_Response_EachCheckText(DataTable dt, ref string UserResponseValue, ref string UserResponseText, ref string strResponse_EachText, ref string UserResponse)
        {

            string strError = "";
            int rowCount = 1;
            StringBuilder sb = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                string del = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        sb.Append("<tr>");
                    }
                    else if (i == 3)
                    {
                        sb.Append("</tr><tr>");
                        del = "padtop15";
                    }
                    sb.Append("<td valign='top' class ='");
                    sb.Append(del);
                    sb.Append("' id='del_");
                    sb.Append(dt.Rows[i]["QR_Response_ID"].ToString());
                    sb.Append("'><div class='leftFloat dbarrow margtop3 collage'></div>");
                    sb.Append("<div style='min-width:30px;' class='leftFloat margleft5'><strong>");
                    sb.Append(HttpUtility.HtmlEncode(dt.Rows[i]["QR_AnswerName"].ToString()));
                    sb.Append(" - </strong></div><div style='min-width:80px;' class='leftFloat margleft5'>");
                    sb.Append(HttpUtility.HtmlEncode(dt.Rows[i]["QR_Text"].ToString()));
                    sb.Append("</div><div onClick=DeleteOptionsEachCheckText(this) class='smerrico collage cursor leftFloat margleft10' id = '");
                    sb.Append(HttpUtility.HtmlAttributeEncode(dt.Rows[i]["QR_AnswerName"].ToString()));
                    sb.Append("_");
                    sb.Append(dt.Rows[i]["QR_QUESTION_ID"].ToString());
                    sb.Append("' RepId='");
                    sb.Append(dt.Rows[i]["QR_Response_ID"].ToString());
                    sb.Append("' Each_text ='");
                    sb.Append(HttpUtility.HtmlAttributeEncode(dt.Rows[i]["QR_TEXT"].ToString()));
                    sb.Append("'></div>");
                    sb.Append("<div class='cleardiv'></div></td>");
                    if (rowCount == 3)
                    {
                        rowCount = 2;
                    }
                    else
                    {
                        rowCount++;
                    }
                    if (i == 0)
                    {
                        // strError collects the id-text pairs, e.g. rows (11, "a") and (12, "b")
                        // give "11^^a#12^^b", and is copied into UserResponse after the loop.
                        strError = dt.Rows[i]["QR_Response_ID"].ToString() + "^^" + dt.Rows[i]["QR_TEXT"].ToString();
                        UserResponseValue = dt.Rows[i]["QR_Response_ID"].ToString();
                        UserResponseText = dt.Rows[i]["QR_AnswerName"].ToString();
                        strResponse_EachText = dt.Rows[i]["QR_Text"].ToString();
                    }
                    else
                    {
                        strError = strError + "#" + dt.Rows[i]["QR_Response_ID"].ToString() + "^^" + dt.Rows[i]["QR_TEXT"].ToString();
                        UserResponseValue = UserResponseValue + "#" + dt.Rows[i]["QR_Response_ID"].ToString();
                        UserResponseText = UserResponseText + "#" + dt.Rows[i]["QR_AnswerName"].ToString();
                        strResponse_EachText = strResponse_EachText + "#" + dt.Rows[i]["QR_Text"].ToString();
                    }
                }
            }

            sb.Append("</tr>");
            // UserResponse is assigned even when dt is empty, in which case it becomes an empty
            // string.
            UserResponse = strError;
            return sb.ToString();
        }
        /// <summary>
        /// Read-only form of CreateUser_Response_EachCheckText: same cell layout without delete
        /// buttons. strError is never filled here, so UserResponse always ends up empty.
        /// </summary>
        public string CreateUser_Response_EachCheckText_Preview(DataTable dt, ref string UserResponseValue, ref string UserResponseText, ref string strResponse_EachText, ref string UserResponse)
        {

            string strError = "";
            int rowCount = 1;
            StringBuilder sb = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                string del = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        sb.Append("<tr>");
                    }
                    else if (i == 3)
                    {
                        sb.Append("</tr><tr>");
                        del = "padtop15";
                    }
                    sb.Append("<td valign='top' class ='");
                    sb.Append(del);
                    sb.Append("' id='del_");
                    sb.Append(dt.Rows[i]["QR_Response_ID"].ToString());
                    sb.Append("'><div class='leftFloat dbarrow margtop3 collage'></div>");
                    sb.Append("<div style='min-width:30px;' class='leftFloat margleft5'><strong>");
                    sb.Append(dt.Rows[i]["QR_AnswerName"].ToString());
                    sb.Append(" - </strong></div><div style='min-width:80px;' class='leftFloat margleft5'>");
                    sb.Append(HttpUtility.HtmlEncode(dt.Rows[i]["QR_Text"].ToString()));
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'></div></td>");
                    if (rowCount == 3)
                    {
                        rowCount = 2;
                    }
                    else
                    {
                        rowCount++;
                    }
                }
            }

            sb.Append("</tr>");
            UserResponse = strError;
            return sb.ToString();
        }
        /// <summary>
        /// Dropdown options for a question: a leading "Select" with value 0, then one option per
        /// row with RESPONSE_ID as value and RESPONSE_VALUE as text. Value 0 lets the page tell
        /// "nothing chosen" apart from a real response id.
        /// </summary>
        private string CreateOptions(DataTable dtOptions)
        {
            StringBuilder sb = new StringBuilder("<option value='0'>Select</option>");
            if (dtOptions.Rows.Count > 0)
            {
                for (int i = 0; i < dtOptions.Rows.Count; i++)
                {
                    sb = sb.Append("<option value='");
                    sb = sb.Append(dtOptions.Rows[i]["RESPONSE_ID"]);
                    sb = sb.Append("'>");
                    sb = sb.Append(dtOptions.Rows[i]["RESPONSE_VALUE"]);
                    sb = sb.Append("</option>");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// General option list for CLientFormsFilter: a preselected value-0 entry with the given
        /// default text, then one option per row using the named value and text columns.
        /// </summary>
        private string CreateOptions(DataTable dtOptions, string value, string text, string DefaultOption)
        {
            StringBuilder sb = new StringBuilder("<option selected='selected' value='0'>");
            sb = sb.Append(DefaultOption);
            sb = sb.Append("</option>");
            if (dtOptions.Rows.Count > 0)
            {
                for (int i = 0; i < dtOptions.Rows.Count; i++)
                {
                    sb = sb.Append("<option value='");
                    sb = sb.Append(dtOptions.Rows[i][value]);
                    sb = sb.Append("'>");
                    sb = sb.Append(dtOptions.Rows[i][text]);
                    sb = sb.Append("</option>");
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Like the one-table CreateOptions but leaves out every option whose RESPONSE_ID matches a
        /// QR_RESPONSE_ID in the member's answers, e.g. options 5, 6, 7 with 6 already chosen give
        /// Select, 5, 7. Both id columns must convert to int.
        /// </summary>
        private string CreateOptions_Clone(DataTable dtOptions, DataTable dtUserOptions)
        {
            StringBuilder sb = new StringBuilder("<option value='0'>Select</option>");
            if (dtOptions.Rows.Count > 0)
            {
                for (int i = 0; i < dtOptions.Rows.Count; i++)
                {
                    // blnflg starts true and turns false on the first match, so an option is
                    // written only if no saved answer uses its id.
                    bool blnflg = true;
                    for (int j = 0; j < dtUserOptions.Rows.Count; j++)
                    {
                        if (Convert.ToInt32(dtOptions.Rows[i]["RESPONSE_ID"]) == Convert.ToInt32(dtUserOptions.Rows[j]["QR_RESPONSE_ID"]))
                        {
                            blnflg = false;
                            break;
                        }
                    }
                    if (blnflg)
                    {
                        sb = sb.Append("<option value='");
                        sb = sb.Append(dtOptions.Rows[i]["RESPONSE_ID"]);
                        sb = sb.Append("'>");
                        sb = sb.Append(dtOptions.Rows[i]["RESPONSE_VALUE"]);
                        sb = sb.Append("</option>");
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Builds the blank input for one question in the editable form: a text box, or a dropdown
        /// of options with an add button and an empty grid table that the page scripts fill as the
        /// user adds choices. The required flag selects the red or orange class and is written to
        /// hid_Req_{id}. An unknown type gives an empty string.
        /// </summary>
        private string CreateInputType(string QuestionType, bool Required, DataTable QuestionResponse, int QuestionId)
        {
            StringBuilder sb = new StringBuilder();
            switch (QuestionType.ToLower())
            {
                case "text":
                    if (Required)
                    {
                        // A text question whose text is "date_test" (any case) renders as a date
                        // box with fixed ids txtFormCreatedDate and imgFormCreatedDate instead of
                        // a plain text input, so at most one such field per page has unique ids.
                        if (QuestionResponse.Rows[0]["Question_Value"].ToString().ToLower() == "date_test")
                        {
                            sb = sb.Append("<div class='leftFloat'><input type='text' id='txtFormCreatedDate");
                            sb = sb.Append("' name='");
                            sb.Append(QuestionId);
                            sb = sb.Append("' class='pros-input-dte' style='width: 105px;' value =\"");
                            sb = sb.Append("\"/></div><div id='imgFormCreatedDate");
                            sb = sb.Append("' class='collage pros-dtimg  cursor  leftFloat'></div>");
                        }
                        else
                        {
                            sb.Append("<input onblur='Text_Validate(this);' name='");
                            sb.Append(QuestionId);
                            sb.Append("' type='text' style='width: 670px; min-height: 15px;' class='input-red-smp pad3' id='txt");
                            sb.Append(QuestionId);
                            sb.Append("'/>");
                        }
                    }
                    else
                    {
                        if (QuestionResponse.Rows[0]["Question_Value"].ToString().ToLower() == "date_test")
                        {
                            sb = sb.Append("<div class='leftFloat'><input  type='text' id='txtFormCreatedDate");
                            sb = sb.Append("' name='");
                            sb.Append(QuestionId);
                            sb = sb.Append("' class='pros-input-dte' style='width: 105px;' value =\"");
                            sb = sb.Append("\"/></div><div id='imgFormCreatedDate");
                            sb = sb.Append("' class='collage pros-dtimg  cursor  leftFloat'></div>");
                        }
                        else
                        {
                            sb.Append("<input onblur='Text_Validate(this);' name='");
                            sb.Append(QuestionId);
                            sb.Append("' type='text' style='width: 670px; min-height: 15px;' class='input-orange-smp pad3' id='txt");
                            sb.Append(QuestionId);
                            sb.Append("'/>");
                        }
                    }
                    sb.Append("<Input type='hidden' id='hid_ResponseId_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    // QuestionResponse must have at least one row; its first RESPONSE_ID is the id
                    // stored with the typed text.
                    sb.Append(QuestionResponse.Rows[0]["RESPONSE_ID"]);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    break;
                case "check":
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlCheck");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    else
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlCheck");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    // Fresh forms list every option, unlike the clone path which removes already
                    // chosen ones.
                    sb.Append(CreateOptions(QuestionResponse));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divCheck");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"CheckBox(this);\" >");
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input name='");
                    sb.Append(QuestionId);
                    sb.Append("' type='hidden' id='hidCheck");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input name='");
                    sb.Append(QuestionId);
                    sb.Append("_val' type='hidden' id='hidCheckVal");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div>");
                    // The empty table is the target the CheckBox script adds chosen options to;
                    // its id tblCheck{id} ties it to the dropdown ddlCheck{id}.
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12' id = 'tblCheck");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append("</table>");
                    break;
                case "checktext":
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        sb.Append("<select name='");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlCheckText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    else
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlCheckText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    sb.Append(CreateOptions(QuestionResponse));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divCheckText");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"CheckBoxText(this);\" >");
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input type='hidden' id='hidCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckTextVal");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidCheckText_Val");
                    sb.Append(QuestionId);
                    sb.Append("' value = '");
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12' id = 'tblCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append("</table>");
                    break;
                case "eachchecktext":
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        sb.Append("<select onchange=\"ValidateEachCheckText(this);\" name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlEachCheckText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    else
                    {
                        sb.Append("<select onchange=\"ValidateEachCheckText(this);\" name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlEachCheckText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    sb.Append(CreateOptions(QuestionResponse));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='leftFloat margleft4'>");
                    // In the blank form the each-check text box follows the required flag
                    // directly, since there are no saved pairs to consider.
                    if (Required)
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' id = 'txtEachCheckText");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-red-smp pad3' value='' onblur='EachCheckText_Validate(this);'/>");
                    }
                    else
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' id = 'txtEachCheckText");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-orange-smp pad3' value='' onblur='EachCheckText_Validate(this);'/>");
                    }
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divEachCheckText");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"EachCheckBoxText(this);\" >");
                    sb.Append("</div>");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input type='hidden' id='hidEachCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidEachCheckTextVal");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidEachText_");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("<div class='margtop15 margleft5'>");
                    sb.Append("<table width='100%%' border='0' cellspacing='0' cellpadding='0' id='tblEachCheckText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append("</table>");
                    sb.Append("</div>");
                    break;
                case "radio":
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlRadio");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    else
                    {
                        sb.Append("<select name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlRadio");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    sb.Append(CreateOptions(QuestionResponse));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='addico collage cursor leftFloat margleft10 margtop5' id='divRadio");
                    sb.Append(QuestionId);
                    sb.Append("' onClick=\"Radio(this);\">");
                    sb.Append("<div class='cleardiv'>");
                    sb.Append("<Input type='hidden' id='hidRadio");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidRadioVal");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div>");
                    sb.Append("</div><div class='cleardiv'></div>");
                    sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='margtop12 margleft5' id = 'tblRadio");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append("</table>");
                    break;
                case "radiotext":
                    sb.Append("<div class='leftFloat'>");
                    if (Required)
                    {
                        sb.Append("<select onchange=\"ValidateRadioText(this);\" name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-red-smp pad3' id = 'ddlRadioText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    else
                    {
                        sb.Append("<select onchange=\"ValidateRadioText(this);\" name = '");
                        sb.Append(QuestionId);
                        sb.Append("' style='width: 150px;' class='input-orange-smp pad3' id = 'ddlRadioText");
                        sb.Append(QuestionId);
                        sb.Append("'>");
                    }
                    sb.Append(CreateOptions(QuestionResponse));
                    sb.Append("</select>");
                    sb.Append("</div>");
                    sb.Append("<div class='leftFloat margleft4'>");
                    if (Required)
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-red-smp pad3' id='txtRadioText");
                        sb.Append(QuestionId);
                        sb.Append("'/>");
                    }
                    else
                    {
                        sb.Append("<input name = '");
                        sb.Append(QuestionId);
                        sb.Append("' type='text' style='width: 270px; min-height: 15px;' class='input-orange-smp pad3' id='txtRadioText");
                        sb.Append(QuestionId);
                        sb.Append("'/>");
                    }
                    sb.Append("</div>");
                    sb.Append("<div onClick=\"RadioText(this);\" class='addico collage cursor leftFloat margleft10 margtop5' id='divRadioText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append("</div>");
                    sb.Append("<Input type='hidden' id='hidRadioText");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hidRadioTextVal");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_");
                    sb.Append(QuestionId);
                    sb.Append("'/>");
                    sb.Append("<Input type='hidden' id='hid_Req_");
                    sb.Append(QuestionId);
                    sb.Append("' value='");
                    sb.Append(Required.ToString());
                    sb.Append("'/>");
                    sb.Append("</div><div class='cleardiv'></div>");
                    sb.Append("<div class='margtop15 margleft5'>");
                    sb.Append("<table width='100%%' border='0' cellspacing='0' cellpadding='0' id = 'tblRadioText");
                    sb.Append(QuestionId);
                    sb.Append("'>");
                    sb.Append("</table>");
                    sb.Append("</div>");
                    break;
                default:
                    break;
            }
            return sb.ToString();
        }
        /// <summary>
        /// Static pass-through that hands the uploaded-forms table to FormsProj for insertion and
        /// returns its integer result unchanged.
        /// </summary>
        public static int FormsUpload_Insert(DataTable dt)
        {
            return FormsProj.FormsUpload_Insert(dt);
        }
        /// <summary>
        /// Static pass-through that returns the uploaded-forms table FormsProj reads with the given
        /// parameters.
        /// </summary>
        public static DataTable Forms_UploadForm_get(MySqlParameter[] param)
        {
            return FormsProj.Forms_UploadForm_get(param);
        }
        /// <summary>
        /// Sends a server file to the browser as an attachment: clears the current response, sets
        /// the header, reads the file at the mapped physical path into memory, writes it and ends
        /// the response. Any exception is caught and ignored, so the caller gets no error if
        /// mapping, reading or writing fails.
        /// </summary>
        public void DownloadFile(string strURL)
        {
            try
            {
                var webClient = new WebClient();
                HttpResponse response = System.Web.HttpContext.Current.Response;
                response.Clear();
                response.ClearContent();
                response.ClearHeaders();
                // Buffering keeps the whole output in the response until End sends it, so the
                // cleared headers and the new Content-Disposition go out before the file bytes.
                response.Buffer = true;
                response.AddHeader("Content-Disposition", "attachment;filename=\"" + HttpContext.Current.Server.MapPath(strURL) + "\"");
                // Server.MapPath turns the virtual path into a local physical path, which
                // WebClient then reads as a file rather than over HTTP.
                byte[] data = webClient.DownloadData(HttpContext.Current.Server.MapPath(strURL));
                response.BinaryWrite(data);
                response.End();
            }
            catch (Exception)
            { }
        }
    }
}
