/*
 * Turns the entity's meco_ fields into the MySQL parameter set for an enquiry update, fetches a
 * single referred-by value, and renders the country table as HTML option strings. Most text fields
 * pass through an empty-to-NULL mapping, so the database gets NULL instead of empty strings. Both
 * country builders read the same DAL country table. Each passes the session's language to
 * getUserLanguage before reading localized resource strings. GetCountry also writes the matching
 * country's STD code into CountryCode_Contact as a side effect, so that property is only current
 * after GetCountry has run.
 */
#region NameSpaces

using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Linq;

using AldeRix.CylaRio;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;

using System.Web.UI;
using System.Web.UI.HtmlControls;

#endregion

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Builds a fixed 83-slot parameter array from the current property values, with commonId
        /// naming the row. The array length must match the highest index assigned plus one. Adding
        /// a parameter without growing the array throws IndexOutOfRangeException. Growing it
        /// without assigning the new slot leaves a null element in the returned array.
        /// </summary>
        public MySqlParameter[] UpdateEnquiryParam(int commonId)
        {
            MySqlParameter[] p = new MySqlParameter[83];


            // The row id comes from the argument. The tenant id is passed as stored, with no null
            // mapping.
            p[0] = new MySqlParameter("@meco_Commonid", commonId);
            p[1] = new MySqlParameter("@meco_tenantid", meco_tenantid);
            // This pattern repeats for most text fields: null or "" becomes DBNull.Value, so an
            // empty form field is stored as NULL rather than as an empty string.
            p[2] = new MySqlParameter("@meco_Lastname", !string.IsNullOrEmpty(meco_Lastname) ? meco_Lastname : (object)DBNull.Value);
            p[3] = new MySqlParameter("@meco_Firstname", !string.IsNullOrEmpty(meco_Firstname) ? meco_Firstname : (object)DBNull.Value);
            p[4] = new MySqlParameter("@meco_MiddleName", !string.IsNullOrEmpty(meco_MiddleName) ? meco_MiddleName : (object)DBNull.Value);
            // The parameter named for the enrollment date is fed from meco_EnquiryDate, and it is
            // passed without any null mapping.
            p[5] = new MySqlParameter("@meco_EnrollmentDate", meco_EnquiryDate);
            // Only the date part is sent, as a "yyyy-MM-dd" string. For example, a birth date of 5
            // March 1990 at 14:00 becomes "1990-03-05". A null value becomes DBNull.
            p[6] = new MySqlParameter("@meco_DateOfBirth", meco_DateOfBirth != null ? Convert.ToDateTime(meco_DateOfBirth).ToString("yyyy-MM-dd") : (object)DBNull.Value);
            p[7] = new MySqlParameter("@meco_Gender", !string.IsNullOrEmpty(meco_Gender) ? meco_Gender : (object)DBNull.Value);
            // Unlike the date of birth, the anniversary value is passed as-is with no formatting;
            // only null is mapped to DBNull.
            p[8] = new MySqlParameter("@meco_Anniversary", meco_Anniversary == null ? DBNull.Value : (object)meco_Anniversary);
            p[9] = new MySqlParameter("@meco_SpouseName", !string.IsNullOrEmpty(meco_SpouseName) ? meco_SpouseName : (object)DBNull.Value);
            p[10] = new MySqlParameter("@meco_OfficeTelno", !string.IsNullOrEmpty(meco_OfficeTelno) ? meco_OfficeTelno : (object)DBNull.Value);
            p[11] = new MySqlParameter("@meco_HomeNo", !string.IsNullOrEmpty(meco_HomeNo) ? meco_HomeNo : (object)DBNull.Value);
            p[12] = new MySqlParameter("@meco_MobileNo", !string.IsNullOrEmpty(meco_MobileNo) ? meco_MobileNo : (object)DBNull.Value);
            p[13] = new MySqlParameter("@meco_Fax", !string.IsNullOrEmpty(meco_Fax) ? meco_Fax : (object)DBNull.Value);
            p[14] = new MySqlParameter("@meco_Source", !string.IsNullOrEmpty(meco_Source) ? meco_Source : (object)DBNull.Value);
            p[15] = new MySqlParameter("@meco_addressline1", !string.IsNullOrEmpty(meco_addressline1) ? meco_addressline1 : (object)DBNull.Value);
            p[16] = new MySqlParameter("@meco_addressline2", !string.IsNullOrEmpty(meco_addressline2) ? meco_addressline2 : (object)DBNull.Value);
            p[17] = new MySqlParameter("@meco_addressline3", !string.IsNullOrEmpty(meco_addressline3) ? meco_addressline3 : (object)DBNull.Value);
            p[18] = new MySqlParameter("@meco_Emailaddress", !string.IsNullOrEmpty(meco_Emailaddress) ? meco_Emailaddress : (object)DBNull.Value);
            p[19] = new MySqlParameter("@meco_addrLocatoin", !string.IsNullOrEmpty(meco_addrLocatoin) ? meco_addrLocatoin : (object)DBNull.Value);
            // Non-null values go through Convert.ToInt16, so the database receives a 16-bit
            // integer; null becomes DBNull. The next line follows the same rule.
            p[20] = new MySqlParameter("@meco_addrCountry", !string.IsNullOrEmpty(meco_addrCountry) ? meco_addrCountry : (object)DBNull.Value);
            p[21] = new MySqlParameter("@meco_addrCity", !string.IsNullOrEmpty(meco_addrCity) ? meco_addrCity : (object)DBNull.Value);
            p[22] = new MySqlParameter("@meco_addrState", !string.IsNullOrEmpty(meco_addrState) ? meco_addrState : (object)DBNull.Value);
            p[23] = new MySqlParameter("@meco_addrPinCode", !string.IsNullOrEmpty(meco_addrPinCode) ? meco_addrPinCode : (object)DBNull.Value);
            p[24] = new MySqlParameter("@meco_Type", !string.IsNullOrEmpty(meco_Type) ? meco_Type : (object)DBNull.Value);
            p[25] = new MySqlParameter("@meco_NameofOrg", !string.IsNullOrEmpty(meco_NameofOrg) ? meco_NameofOrg : (object)DBNull.Value);
            p[26] = new MySqlParameter("@meco_Designation", !string.IsNullOrEmpty(meco_Designation) ? meco_Designation : (object)DBNull.Value);
            p[27] = new MySqlParameter("@meco_Salary", !string.IsNullOrEmpty(meco_Salary) ? meco_Salary : (object)DBNull.Value);
            p[28] = new MySqlParameter("@meco_Occuption", !string.IsNullOrEmpty(meco_Occuption) ? meco_Occuption : (object)DBNull.Value);
            p[29] = new MySqlParameter("@meco_FitnessGoal", !string.IsNullOrEmpty(meco_FitnessGoal) ? meco_FitnessGoal : (object)DBNull.Value);
            p[30] = new MySqlParameter("@meco_bloodgroup", !string.IsNullOrEmpty(meco_bloodgroup) ? meco_bloodgroup : (object)DBNull.Value);
            p[31] = new MySqlParameter("@meco_Height", !string.IsNullOrEmpty(meco_Height) ? meco_Height : (object)DBNull.Value);
            p[32] = new MySqlParameter("@meco_weight", !string.IsNullOrEmpty(meco_weight) ? meco_weight : (object)DBNull.Value);
            p[33] = new MySqlParameter("@meco_PreferredWorkOuttime", !string.IsNullOrEmpty(meco_PreferredWorkOuttime) ? meco_PreferredWorkOuttime : (object)DBNull.Value);
            p[34] = new MySqlParameter("@meco_HostuserID", !string.IsNullOrEmpty(meco_HostuserID) ? meco_HostuserID : (object)DBNull.Value);
            p[35] = new MySqlParameter("@meco_EnquiryType", !string.IsNullOrEmpty(meco_EnquiryType) ? meco_EnquiryType : (object)DBNull.Value);
            // The updating user is taken from meco_CreatedBy; there is no separate updated-by
            // property in use here.
            p[36] = new MySqlParameter("@meco_UpdatedBy", !string.IsNullOrEmpty(meco_CreatedBy) ? meco_CreatedBy : (object)DBNull.Value);
            // The timestamp is computed here from the current time in the TimeZone property's
            // zone, not supplied by the caller. It is formatted in 24-hour form, so 2:05 pm
            // becomes "yyyy-MM-dd 14:05:00".
            p[37] = new MySqlParameter("@meco_UpdatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZone).DateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            p[38] = new MySqlParameter("@meco_OfficeSTDCode", !string.IsNullOrEmpty(meco_OfficeSTDCode) ? meco_OfficeSTDCode : (object)DBNull.Value);
            // There is no DBNull mapping here, and Convert.ToInt16 turns a null value into 0, so a
            // missing value is stored as 0 rather than NULL.
            p[39] = new MySqlParameter("@meco_HomeSTDCode", !string.IsNullOrEmpty(meco_HomeSTDCode) ? meco_HomeSTDCode : (object)DBNull.Value);
            // Passed unformatted when set; null becomes DBNull.
            p[40] = new MySqlParameter("@meco_FaxSTDCode", !string.IsNullOrEmpty(meco_FaxSTDCode) ? meco_FaxSTDCode : (object)DBNull.Value);
            p[41] = new MySqlParameter("@meco_OfficeCountryCode", !string.IsNullOrEmpty(meco_OfficeCountryCode) ? meco_OfficeCountryCode : (object)DBNull.Value);
            p[42] = new MySqlParameter("@meco_HomeCountryCode", !string.IsNullOrEmpty(meco_HomeCountryCode) ? meco_HomeCountryCode : (object)DBNull.Value);
            p[43] = new MySqlParameter("@meco_FaxCountryCode", !string.IsNullOrEmpty(meco_FaxCountryCode) ? meco_FaxCountryCode : (object)DBNull.Value);
            p[44] = new MySqlParameter("@meco_MobileCountryCode", !string.IsNullOrEmpty(meco_MobileCountryCode) ? meco_MobileCountryCode : (object)DBNull.Value);
            p[45] = new MySqlParameter("@meco_preferred_course", !string.IsNullOrEmpty(meco_preferred_course) ? meco_preferred_course : (object)DBNull.Value);
            // The client language is passed directly without the empty-to-NULL mapping, as are
            // IsCorporate and meco_taxnumber below.
            p[46] = new MySqlParameter("@meco_preferred_language", !string.IsNullOrEmpty(meco_preferred_language) ? meco_preferred_language : (object)DBNull.Value);
            p[47] = new MySqlParameter("@meco_preferred_timingsFirst", !string.IsNullOrEmpty(meco_preferred_timingsFirst) ? meco_preferred_timingsFirst : (object)DBNull.Value);
            p[48] = new MySqlParameter("@meco_preferred_timingsScnd", !string.IsNullOrEmpty(meco_preferred_timingsScnd) ? meco_preferred_timingsScnd : (object)DBNull.Value);
            // The parameter named @meco_IDType is fed from meco_NationalIDType.
            p[49] = new MySqlParameter("@meco_workshop_intrestedIn", !string.IsNullOrEmpty(meco_workshop_intrestedIn) ? meco_workshop_intrestedIn : (object)DBNull.Value);
            p[50] = new MySqlParameter("@meco_InterestedInJobWithUs", meco_InterestedInJobWithUs == null ? DBNull.Value : (object)Convert.ToInt16(meco_InterestedInJobWithUs));
            p[51] = new MySqlParameter("@meco_hostelAccommodation", meco_hostelAccommodation == null ? DBNull.Value : (object)Convert.ToInt16(meco_hostelAccommodation));
            p[52] = new MySqlParameter("@meco_productInterestedIn", !string.IsNullOrEmpty(meco_productInterestedIn) ? meco_productInterestedIn : (object)DBNull.Value);
            p[53] = new MySqlParameter("@meco_SecondMobileCountryCode", !string.IsNullOrEmpty(meco_SecondMobileCountryCode) ? meco_SecondMobileCountryCode : (object)DBNull.Value);
            p[54] = new MySqlParameter("@meco_SecondMobileNo", !string.IsNullOrEmpty(meco_SecondMobileNo) ? meco_SecondMobileNo : (object)DBNull.Value);
            p[55] = new MySqlParameter("@meco_SecondLandLineCountryCode", !string.IsNullOrEmpty(meco_SecondLandLineCountryCode) ? meco_SecondLandLineCountryCode : (object)DBNull.Value);
            p[56] = new MySqlParameter("@meco_SecondLandLineSTDCode", !string.IsNullOrEmpty(meco_SecondLandLineSTDCode) ? meco_SecondLandLineSTDCode : (object)DBNull.Value);
            p[57] = new MySqlParameter("@meco_SecondLandlineNo", !string.IsNullOrEmpty(meco_SecondLandlineNo) ? meco_SecondLandlineNo : (object)DBNull.Value);
            p[58] = new MySqlParameter("@meco_EmergencyContactNo", !string.IsNullOrEmpty(meco_EmergencyContactNo) ? meco_EmergencyContactNo : (object)DBNull.Value);
            p[59] = new MySqlParameter("@meco_EmergencyContactPerson", !string.IsNullOrEmpty(meco_EmergencyContactPerson) ? meco_EmergencyContactPerson : (object)DBNull.Value);
            p[60] = new MySqlParameter("@meco_facebookId", !string.IsNullOrEmpty(meco_facebookId) ? meco_facebookId : (object)DBNull.Value);
            p[61] = new MySqlParameter("@meco_twitterId", !string.IsNullOrEmpty(meco_twitterId) ? meco_twitterId : (object)DBNull.Value);
            p[62] = new MySqlParameter("@meco_orkutId", !string.IsNullOrEmpty(meco_orkutId) ? meco_orkutId : (object)DBNull.Value);
            p[63] = new MySqlParameter("@meco_linkedinId", !string.IsNullOrEmpty(meco_linkedinId) ? meco_linkedinId : (object)DBNull.Value);
            p[64] = new MySqlParameter("@meco_medicalAlert", !string.IsNullOrEmpty(meco_medicalAlert) ? meco_medicalAlert : (object)DBNull.Value);
            p[65] = new MySqlParameter("@meco_personalInterest", !string.IsNullOrEmpty(meco_personalInterest) ? meco_personalInterest : (object)DBNull.Value);
            p[66] = new MySqlParameter("@meco_nationalIn", !string.IsNullOrEmpty(meco_NationalIn) ? meco_NationalIn : (object)DBNull.Value);
            p[67] = new MySqlParameter("@meco_Nationality", !string.IsNullOrEmpty(meco_Nationality) ? meco_Nationality : (object)DBNull.Value);
            p[68] = new MySqlParameter("@meco_ReferredBy", meco_ReferredBy == null ? DBNull.Value : (object)meco_ReferredBy);
            p[69] = new MySqlParameter("@meco_accesscardissued", Convert.ToInt16(meco_accesscardissued));
            p[70] = new MySqlParameter("@meco_accesscardissuedate", meco_accesscardissuedate == null ? DBNull.Value : (object)meco_accesscardissuedate);
            p[71] = new MySqlParameter("@meco_ethnicity", !string.IsNullOrEmpty(meco_ethnicity) ? meco_ethnicity : (object)DBNull.Value);
            p[72] = new MySqlParameter("@meco_generalInfo", !string.IsNullOrEmpty(meco_generalInfo) ? meco_generalInfo : (object)DBNull.Value);
            p[73] = new MySqlParameter("@meco_personalizeMessage", !string.IsNullOrEmpty(meco_personalizeMessage) ? meco_personalizeMessage : (object)DBNull.Value);
            p[74] = new MySqlParameter("@meco_marketingPreferences", !string.IsNullOrEmpty(meco_marketingPreferences) ? meco_marketingPreferences : (object)DBNull.Value);
            p[75] = new MySqlParameter("@meco_paybackno", !string.IsNullOrEmpty(meco_Paybackno) ? meco_Paybackno : (object)DBNull.Value);
            p[76] = new MySqlParameter("@meco_clientlanguage", meco_clientlanguage);
            p[77] = new MySqlParameter("@meco_maritalstatus", !string.IsNullOrEmpty(meco_maritalstatus) ? meco_maritalstatus : (object)DBNull.Value);
            p[78] = new MySqlParameter("@meco_clienttype", !string.IsNullOrEmpty(meco_clienttype) ? meco_clienttype : (object)DBNull.Value);
            p[79] = new MySqlParameter("@meco_IDType", !string.IsNullOrEmpty(meco_NationalIDType) ? meco_NationalIDType : (object)DBNull.Value);
            p[80] = new MySqlParameter("@meco_bldngName", !string.IsNullOrEmpty(meco_bldngName) ? meco_bldngName : (object)DBNull.Value);
            p[81] = new MySqlParameter("@isCorporate", IsCorporate);
            p[82] = new MySqlParameter("@meco_taxnumber", meco_taxnumber);


            // The array is returned unexecuted; running the update is left to the caller.
            return p;
        }

        #region GetReferredBy
        /// <summary>
        /// Looks up a referred-by entry for the tenant and search text through the DAL. It returns
        /// the first column of the first row, or "" when no row matches.
        /// </summary>
        public string GetReferredBy(int tenantid, string text)
        {
            string textContent = "";
            DataTable dt = AldeRix.VelneVik.MemberCommonDAL.GetReferredBy(tenantid, text);
            // Without this check, Rows[0] would throw on an empty result.
            if (dt.Rows.Count > 0)
            {
                // Convert.ToString maps a DBNull cell to "", so a NULL column also yields an empty
                // string.
                textContent = Convert.ToString(dt.Rows[0][0]);
            }

            return textContent;
        }
        #endregion


        #region GetCountry
        /// <summary>
        /// Builds a country dropdown's option markup. The first option is a localized "Select"
        /// placeholder with value 0, followed by one option per country row. Each option's value is
        /// coma_id, its name attribute carries the STD code, and its label is localized. The row
        /// whose id equals CountryCode is marked selected.
        /// </summary>
        public string GetCountry()
        {
            string page1 = "~/MemberCommon_ff.aspx";
            string page = "~/country.aspx";
            // Must run before the GetLocalResourceObject calls below. A missing userLanguage
            // session key reaches it as "", because Convert.ToString(null) returns an empty
            // string.
            getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            // The placeholder text comes from another page's local resources, keyed "Select".
            string selectRes = Convert.ToString(HttpContext.GetLocalResourceObject(page1, "Select"));
            DataTable dt;
            StringBuilder sb = new StringBuilder("");
            // The value 0 marks "nothing chosen", so real country ids are expected to be non-zero
            // for the placeholder to stay distinct.
            sb = sb.Append("<option value='0'>" + selectRes + "</option>");

            dt = MemberCommonDAL.Country_Getall();


            // With no rows, the result is only the placeholder option.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb = sb.Append("<option value='");
                    sb = sb.Append(dt.Rows[i]["coma_id"]);
                    // CountryCode is compared against each row's coma_id converted to int. For
                    // example, with CountryCode 5 and a row (coma_id 5, coma_stdCode "44"), the
                    // output is <option value='5' selected=selected  name='44'> and
                    // CountryCode_Contact becomes "44". If no row matches, nothing is selected and
                    // CountryCode_Contact keeps its previous value. If several rows match, the
                    // last one wins.
                    if (CountryCode == Convert.ToInt32(dt.Rows[i]["coma_id"]))
                    {
                        sb = sb.Append("' selected=selected  name='");
                        sb = sb.Append(dt.Rows[i]["coma_stdCode"]); ;
                        sb = sb.Append("'>");
                        CountryCode_Contact = Convert.ToString(dt.Rows[i]["coma_stdCode"]);
                    }
                    else
                    {


                        // Non-selected rows still carry the STD code in the name attribute, so
                        // client code can read a code for any option.
                        sb = sb.Append("' name='");
                        sb = sb.Append(dt.Rows[i]["coma_stdCode"]); ;
                        sb = sb.Append("'>");
                    }
                    // The visible label is not the stored name itself. It is the country page's
                    // local resource whose key is coma_name, so the text follows the resource
                    // files for the current language.
                    sb = sb.Append(Convert.ToString(HttpContext.GetLocalResourceObject(page, dt.Rows[i]["coma_name"].ToString())));
                    sb = sb.Append("</option>");
                }
            }
            return (sb.ToString());
        }
        #endregion


        #region Country_GetAll
        /// <summary>
        /// Builds the same option list for filtering purposes. The leading option has value -1 and
        /// a localized "All" label, no option is pre-selected, and CountryCode_Contact is left
        /// untouched.
        /// </summary>
        public string Country_GetAll()
        {
            string page = "~/ClientForm.aspx";
            // Same language setup as GetCountry, so the "All" lookup below uses the session's
            // language.
            getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string allRes = Convert.ToString(HttpContext.GetLocalResourceObject(page, "All"));

            DataTable dt;
            StringBuilder sb = new StringBuilder("");
            // Using -1 keeps the "all countries" choice distinct from both real ids and the 0
            // placeholder used by GetCountry.
            sb = sb.Append("<option value='-1'>" + allRes + "</option>");

            dt = MemberCommonDAL.Country_Getall();


            // An empty country table leaves just the "All" option.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    sb = sb.Append("<option value='");
                    sb = sb.Append(dt.Rows[i]["coma_id"]);
                    // As in GetCountry, the STD code rides along in the name attribute.
                    sb = sb.Append("' name='");
                    sb = sb.Append(dt.Rows[i]["coma_stdCode"]);
                    sb = sb.Append("'>");
                    // Unlike GetCountry, the label is the raw coma_name from the table with no
                    // resource translation, so it does not change with the user's language.
                    sb = sb.Append(dt.Rows[i]["coma_name"]);
                    sb = sb.Append("</option>");
                }
            }
            return (sb.ToString());
        }
        #endregion
    }
}
