using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;
using static PRITANIX.Tests.ClubTestDb;

namespace PRITANIX.Tests
{
    /// <summary>
    /// 004's member reads and the enquiry's writes (MemberCommonBLL) on MariaDB, as the member pages call them.
    /// </summary>
    public class MemberReadsTests
    {
        /// <summary>
        /// The values of one column in row order, so a whole result compares with a single array.
        /// </summary>
        private static object[] Column(DataTable dt, string name)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r[name]).ToArray();
        }

        /// <summary>
        /// The member takes tenant + 1. The test ages below depend on the date of birth 1990-06-01.
        /// </summary>
        private static int NewMember(int tenant)
        {
            int member = tenant + 1;
            Scalar("INSERT INTO gym_memberCommon (meco_Commonid, meco_tenantId, meco_FirstName, meco_LastName, meco_Status, meco_Balance, meco_DateOfBirth) VALUES (@p0, @p1, 'Asha', 'Rao', 'Active', 250, '1990-06-01')", member, tenant);
            return member;
        }

        /// <summary>The member's details, age, status, data and the form's required fields and masters.</summary>
        [Fact]
        public void MemberDetailsFieldsAndMasters()
        {
            int tenant = NewTenant(), member = NewMember(tenant), user = tenant + 3, country = tenant;
            // The required field is tagged 'member' in prm_Ed1, so GlobalParametersGetAll(tenant,
            // "member") lists only that class. The service has no tag.
            Scalar("INSERT INTO gym_Parameters (PRM_Class, PRM_Value, PRM_TEXT, prm_Ed1, PRM_TenantID) VALUES ('RequiredField', 'meco_MobileNo', 'Mobile', 'member', @p0), ('ServicesInterestedIn', 'Yoga', 'Yoga', NULL, @p0)", tenant);
            Scalar("INSERT INTO CountryMaster (Coma_Id, Coma_Name) VALUES (@p0, 'India'); INSERT INTO StateMaster (Stma_StateCode, Stma_StateName, Stma_CountryCode) VALUES (@p0, 'Karnataka', @p0); INSERT INTO CityMaster (Cima_CityCode, Cima_CityName, Cima_StateCode) VALUES (@p0, 'Mysore', @p0)", country);
            Scalar("INSERT INTO Users (UserId, UserName, user_FirstName, user_lastName) VALUES (@p0, 'Ravi K', 'Ravi', 'K')", user);
            // The user is linked to the club in both tables, and the client rep list then shows
            // him.
            Scalar("INSERT INTO UserAccessTemplate (UserId, TenantId) VALUES (@p0, @p1)", user, tenant);
            Scalar("INSERT INTO UserTenantAccessLink (utal_userId, utal_tenantId, utal_accesstemplateId) VALUES (@p0, @p1, 0)", user, tenant);

            // Born 1990-06-01 and asked on 2026-12-13, the member is 36.
            Assert.Equal(36L, Convert.ToInt64(MemberCommonBLL.Get_MemberCommonDetails(member, tenant.ToString(), new DateTime(2026, 12, 13)).Rows[0]["meco_Age"]));
            Assert.Equal("Asha", MemberCommonBLL.MemberCommon_All(member, tenant, user.ToString()).Rows[0]["FirstName"]);
            Assert.Equal("Rao", MemberCommonBLL.MemberCommon_GetData(member, tenant).Rows[0]["meco_LastName"]);
            Assert.Equal("Active", MemberCommonBLL.get_currentactiveStatus(member, tenant).Rows[0]["meco_Status"]);
            Assert.Equal(new object[] { "meco_MobileNo" }, Column(MemberCommonBLL.GetReqField(tenant), "FieldName"));
            DataTable fields = MemberCommonBLL.MEMBERCOMMON_FIELDS(new[] { new MySqlParameter("@tenantid", tenant) });
            // The field named in gym_Parameters is the one marked required in the form's field
            // list.
            Assert.Equal(1L, Convert.ToInt64(fields.Select("FieldName = 'meco_MobileNo'")[0]["IsRequired"]));
            Assert.Equal(new object[] { "RequiredField" }, Column(MemberCommonBLL.GlobalParametersGetAll(tenant, "member"), "PRM_Class"));
            Assert.Equal(new object[] { "Yoga" }, Column(MemberCommonBLL.ServicesInterestedIn_GetAll(tenant.ToString()), "PRM_Value"));
            Assert.Equal(new object[] { "Ravi K" }, Column(MemberCommonBLL.ClientRepNewGetAll(tenant.ToString(), ""), "UserName"));
            DataSet places = MemberCommonBLL.CountryStateAndCityData(country, country);
            Assert.Equal(new object[] { "Karnataka" }, Column(places.Tables[1], "Stma_StateName"));
            Assert.Equal(new object[] { "Mysore" }, Column(places.Tables[2], "Cima_CityName"));
        }

        /// <summary>
        /// An enquiry comes again: its visit in the enquiry history, the repeat count, and the visit it
        /// promises, in one transaction.
        /// </summary>
        [Fact]
        public void Enquiry_HistoryRepeatAndPromisedVisit()
        {
            int tenant = NewTenant(), member = NewMember(tenant);
            // The columns are untyped, so every value goes in as a string. The names must match
            // the columns Insert_EnquiryHistory reads.
            DataTable visit = new DataTable();
            foreach (string c in new[] { "enhi_commonId", "enhi_enquiryDate", "enhi_tenantId", "enhi_Source", "enhi_EnquiryType", "enhi_PreferredWorkOuttime", "enhi_HostuserID",
                "enhi_FitnessGoal", "enhi_Comments", "enhi_text1", "enhi_text2", "enhi_text3", "enhi_text4", "enhi_text5", "enhi_text6", "enhi_text7", "enhi_text8",
                "enhi_text9", "enhi_text10", "enhi_createdBy", "enhi_createdDate" })
                visit.Columns.Add(c);
            // Values are in column order, 21 in all, with text1-text10 left null.
            visit.Rows.Add(member, "2026-12-13 10:00:00", tenant, "Walk-in", "Repeat", "Morning", "7", "Weight", "came back", null, null, null, null, null, null, null, null, null, null, "7", "2026-12-13 10:00:00");
            DataTable repeat = new DataTable();
            repeat.Columns.Add("meco_commonid"); repeat.Columns.Add("meco_EnquiryDate");
            repeat.Rows.Add(member, "2026-12-13 10:00:00");
            DataTable promised = new DataTable();
            foreach (string c in new[] { "prom_MemberId", "prom_TenantId", "prom_PromisedDate", "prom_Comments", "prom_CreatedBy", "prom_CreatedDate" })
                promised.Columns.Add(c);
            promised.Rows.Add(member, tenant, "2026-12-15 18:00:00", "after work", "7", "2026-12-13 10:00:00");

            // The history, the promised visit and the repeat count are written in one transaction,
            // which the reads below see afterwards.
            int count = InTransaction(tran =>
            {
                Assert.NotEqual(0, MemberCommonBLL.Insert_EnquiryHistory(visit, "Desk", "", tran));
                Assert.Equal(1, MemberCommonBLL.PromisedSave(promised, "Desk", tran, "2026-12-13"));
                return MemberCommonBLL.Gym_MemberCommon_UpdateRepeatEnquiry_Insert(repeat, tran);
            });

            // The repeat update changes the single enquiry row.
            Assert.Equal(1, count);
            Assert.Equal(new object[] { "came back" }, Column(MemberCommonBLL.EnquiryVisited_get(tenant.ToString(), member.ToString()), "enhi_Comments"));
            // The promised date, given as text, is stored and read back as a DateTime.
            Assert.Equal(new DateTime(2026, 12, 15, 18, 0, 0), Scalar("SELECT prom_PromisedDate FROM gym_promised WHERE prom_MemberId = @p0", member));
        }

        /// <summary>
        /// The member summary: a filled form's answers, the memberships, the basic info block on a day,
        /// the payments total, and the PAR-Q answered and attached, then read back.
        /// </summary>
        [Fact]
        public void MemberSummary_SurveyPackagesBasicInfoPaymentsAndParq()
        {
            int tenant = NewTenant(), member = NewMember(tenant), product = tenant;
            object survey = Scalar("INSERT INTO gym_SURVEY (SURVEY_TENANTID, SURVEY_NM) VALUES (@p0, 'Intake'); SELECT LAST_INSERT_ID()", tenant);
            object question = Scalar("INSERT INTO gym_QUESTION (QUESTION_VALUE) VALUES ('Goal?'); SELECT LAST_INSERT_ID()");
            // QR_GUIID ties the answer to one filling of the form. GetMemberSurvey reads it back
            // by that value.
            Scalar("INSERT INTO gym_QUESTION_RESPONSE (QR_GUIID, QR_MBR_ID, QR_SURVEY_ID, QR_QUESTION_ID, QR_Text) VALUES (@p0, @p1, @p2, @p3, 'Run 10k')", "g" + tenant, member, survey, question);
            Scalar("INSERT INTO gym_product (prod_Id, prod_name) VALUES (@p0, 'Gold')", product);
            // There are two Gold memberships, December and November. Packages lists both, but on
            // 2026-12-13 only December's is current, so the block shows Gold once.
            Scalar("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate) VALUES (@p0, @p1, @p2, 1, '2026-12-01', '2026-12-31'), (@p0, @p1, @p2, 1, '2026-11-01', '2026-11-30')", tenant, member, product);
            object bill = Scalar("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID) VALUES (@p0, @p1); SELECT LAST_INSERT_ID()", tenant, member);
            // The payments total 600 + 150 = 750.
            Scalar("INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid) VALUES (@p0, @p1, 600), (@p0, @p1, 150)", tenant, bill);
            // The old question is set to status 0, so only the first one comes back as active. MIN
            // picks the first inserted id.
            object parq = Scalar("INSERT INTO par_question (parq_TenantId, parq_Question) VALUES (@p0, 'Heart condition?'), (@p0, 'Old question'); UPDATE par_question SET parq_Status = 0 WHERE parq_Question = 'Old question'; SELECT MIN(parq_QuestionId) FROM par_question WHERE parq_TenantId = @p0", tenant);

            Assert.Equal(new object[] { "Run 10k" }, Column(MemberCommonBLL.GetMemberSurvey(member, "g" + tenant), "Answer"));
            Assert.Equal(2, MemberCommonBLL.Get_MemberPackages_All(member, tenant).Tables[0].Rows.Count);
            DataSet block = MemberCommonBLL.Get_BasicInfoBlock(member.ToString(), tenant.ToString(), "2026-12-13 09:00:00");
            Assert.Equal("Rao", block.Tables[0].Rows[0]["meco_LastName"]);
            Assert.Equal(new object[] { "Gold" }, Column(block.Tables[1], "prod_name"));
            Assert.Equal(750m, MemberCommonBLL.GetTotalpaymentforOneMember(tenant.ToString(), member.ToString()).Rows[0]["TotalPayment"]);

            DataTable questions = MemberCommonBLL.Get_ParqQuestions(tenant, 1);
            Assert.Single(questions.Rows);
            DataTable answers = new DataTable();
            // The question id is typed int to match the question table. Answer and comments stay
            // strings.
            answers.Columns.Add("parq_QuestionId", typeof(int)); answers.Columns.Add("parr_Answer"); answers.Columns.Add("parr_Comments");
            answers.Rows.Add(questions.Rows[0]["parq_QuestionId"], "No", "");
            DataTable files = new DataTable();
            files.Columns.Add("para_FileName"); files.Columns.Add("para_FilePath");
            files.Rows.Add("gp-letter.pdf", "/docs/gp-letter.pdf");
            // The answers and the attachment are saved in one transaction. The summed count is not
            // checked.
            InTransaction(tran => MemberCommonBLL.Updateparq(tran, answers, member, tenant) + MemberCommonBLL.UpdateparqAttachment(tran, files, member, tenant));

            Assert.Equal(new object[] { "No" }, Column(MemberCommonBLL.Get_MemberParqData(member, tenant), "parr_Answer"));
            Assert.Equal(new object[] { "gp-letter.pdf" }, Column(MemberCommonBLL.Get_MemberParqAttachment(member, tenant), "para_FileName"));
        }
    }
}
