/*
 * Builds the full set of named MySQL parameters for saving an enquiry record from the values
 * already set on this object, so those values must be filled in before the call. Strings that are
 * null or empty become DBNull, dates go through Common.ToDateTime with DBNull when it yields null,
 * nullable values become DBNull only when null, and flag values become 1 or 0. A few values are
 * computed at call time and not read from the object. The created date comes from the current time
 * in the object's TimeZone, and an assignee of "auto" is resolved through a helper that picks a
 * follow-up assignee for the tenant.
 */
using AldeRix.CylaRio;
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using System;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        #region "Enquiries"
        /// <summary>
        /// Each call allocates a fresh array of new parameter objects and reads the object's values
        /// at that moment, so later changes to the object do not affect an array already returned.
        /// The array holds parameters only; it does not open a connection or run a command.
        /// </summary>
        public MySqlParameter[] SaveEnquiryParam()
        {
            // The length 104 must equal the last index used plus one. Adding a parameter without
            // enlarging the array throws IndexOutOfRangeException, and enlarging it without
            // filling the new slot leaves a null element in the returned array.
            MySqlParameter[] AddMemberParms = new MySqlParameter[104];
            // The tenant id is sent as it is, without the empty-to-DBNull mapping used for most
            // text values. It is also converted to an integer further down when the assignee is
            // resolved automatically.
            AddMemberParms[0] = new MySqlParameter("@meco_tenantid", meco_tenantid);
            // Null and "" both map to DBNull so the column is stored as NULL rather than an empty
            // string. Whitespace is not empty here, so " " is sent unchanged; the same rule holds
            // for every parameter built with string.IsNullOrEmpty below.
            AddMemberParms[1] = new MySqlParameter("@meco_Lastname", string.IsNullOrEmpty(meco_Lastname) ? (object)DBNull.Value : meco_Lastname);
            AddMemberParms[2] = new MySqlParameter("@meco_Firstname", string.IsNullOrEmpty(meco_Firstname) ? (object)DBNull.Value : meco_Firstname);
            AddMemberParms[3] = new MySqlParameter("@meco_MiddleName", string.IsNullOrEmpty(meco_MiddleName) ? (object)DBNull.Value : meco_MiddleName);
            // This parameter takes its value from meco_EnquiryDate, the same source as
            // @meco_EnquiryDate further down, so both carry the same date. Common.ToDateTime runs
            // twice per date field, once for the null test and once for the value.
            AddMemberParms[4] = new MySqlParameter("@meco_EnrollmentDate", Common.ToDateTime(meco_EnquiryDate) != null ? Common.ToDateTime(meco_EnquiryDate) : (object)DBNull.Value);
            AddMemberParms[5] = new MySqlParameter("@meco_DateOfBirth", Common.ToDateTime(meco_DateOfBirth) != null ? Common.ToDateTime(meco_DateOfBirth) : (object)DBNull.Value);
            AddMemberParms[6] = new MySqlParameter("@meco_Gender", string.IsNullOrEmpty(meco_Gender) ? (object)DBNull.Value : meco_Gender);
            AddMemberParms[7] = new MySqlParameter("@meco_Anniversary", Common.ToDateTime(meco_Anniversary) != null ? Common.ToDateTime(meco_Anniversary) : (object)DBNull.Value);
            AddMemberParms[8] = new MySqlParameter("@meco_SpouseName", string.IsNullOrEmpty(meco_SpouseName) ? (object)DBNull.Value : meco_SpouseName);
            AddMemberParms[9] = new MySqlParameter("@meco_EnquiryDate", Common.ToDateTime(meco_EnquiryDate) != null ? Common.ToDateTime(meco_EnquiryDate) : (object)DBNull.Value);
            AddMemberParms[10] = new MySqlParameter("@meco_OfficeTelno", string.IsNullOrEmpty(meco_OfficeTelno) ? (object)DBNull.Value : meco_OfficeTelno);
            AddMemberParms[11] = new MySqlParameter("@meco_HomeNo", string.IsNullOrEmpty(meco_HomeNo) ? (object)DBNull.Value : meco_HomeNo);
            AddMemberParms[12] = new MySqlParameter("@meco_MobileNo", string.IsNullOrEmpty(meco_MobileNo) ? (object)DBNull.Value : meco_MobileNo);
            AddMemberParms[13] = new MySqlParameter("@meco_Fax", string.IsNullOrEmpty(meco_Fax) ? (object)DBNull.Value : meco_Fax);
            AddMemberParms[14] = new MySqlParameter("@meco_Source", string.IsNullOrEmpty(meco_Source) ? (object)DBNull.Value : meco_Source);
            AddMemberParms[15] = new MySqlParameter("@meco_Addressline1", string.IsNullOrEmpty(meco_addressline1) ? (object)DBNull.Value : meco_addressline1);
            AddMemberParms[16] = new MySqlParameter("@meco_addressline2", string.IsNullOrEmpty(meco_addressline2) ? (object)DBNull.Value : meco_addressline2);
            AddMemberParms[17] = new MySqlParameter("@meco_addressline3", string.IsNullOrEmpty(meco_addressline3) ? (object)DBNull.Value : meco_addressline3);
            AddMemberParms[18] = new MySqlParameter("@meco_Emailaddress", string.IsNullOrEmpty(meco_Emailaddress) ? (object)DBNull.Value : meco_Emailaddress);
            AddMemberParms[19] = new MySqlParameter("@meco_addrLocatoin", string.IsNullOrEmpty(meco_addrLocatoin) ? (object)DBNull.Value : meco_addrLocatoin);
            AddMemberParms[20] = new MySqlParameter("@meco_addrCountry", string.IsNullOrEmpty(meco_addrCountry) ? (object)DBNull.Value : meco_addrCountry);
            AddMemberParms[21] = new MySqlParameter("@meco_addrCity", string.IsNullOrEmpty(meco_addrCity) ? (object)DBNull.Value : meco_addrCity);
            AddMemberParms[22] = new MySqlParameter("@meco_addrState", string.IsNullOrEmpty(meco_addrState) ? (object)DBNull.Value : meco_addrState);
            AddMemberParms[23] = new MySqlParameter("@meco_addrPinCode", string.IsNullOrEmpty(meco_addrPinCode) ? (object)DBNull.Value : meco_addrPinCode);
            AddMemberParms[24] = new MySqlParameter("@meco_Type", string.IsNullOrEmpty(meco_Type) ? (object)DBNull.Value : meco_Type);
            AddMemberParms[25] = new MySqlParameter("@meco_NameofOrg", string.IsNullOrEmpty(meco_NameofOrg) ? (object)DBNull.Value : meco_NameofOrg);
            AddMemberParms[26] = new MySqlParameter("@meco_Designation", string.IsNullOrEmpty(meco_Designation) ? (object)DBNull.Value : meco_Designation);
            AddMemberParms[27] = new MySqlParameter("@meco_Salary", string.IsNullOrEmpty(meco_Salary) ? (object)DBNull.Value : meco_Salary);
            AddMemberParms[28] = new MySqlParameter("@meco_Occuption", string.IsNullOrEmpty(meco_Occuption) ? (object)DBNull.Value : meco_Occuption);
            AddMemberParms[29] = new MySqlParameter("@meco_FitnessGoal", string.IsNullOrEmpty(meco_FitnessGoal) ? (object)DBNull.Value : meco_FitnessGoal);
            AddMemberParms[30] = new MySqlParameter("@meco_bloodgroup", string.IsNullOrEmpty(meco_bloodgroup) ? (object)DBNull.Value : meco_bloodgroup);
            AddMemberParms[31] = new MySqlParameter("@meco_Height", string.IsNullOrEmpty(meco_Height) ? (object)DBNull.Value : meco_Height);
            AddMemberParms[32] = new MySqlParameter("@meco_weight", string.IsNullOrEmpty(meco_weight) ? (object)DBNull.Value : meco_weight);
            AddMemberParms[33] = new MySqlParameter("@meco_PreferredWorkOuttime", string.IsNullOrEmpty(meco_PreferredWorkOuttime) ? (object)DBNull.Value : meco_PreferredWorkOuttime);
            AddMemberParms[34] = new MySqlParameter("@meco_Promised", string.IsNullOrEmpty(meco_Promised) ? (object)DBNull.Value : meco_Promised);
            AddMemberParms[35] = new MySqlParameter("@meco_HostuserID", string.IsNullOrEmpty(meco_HostuserID) ? (object)DBNull.Value : meco_HostuserID);
            AddMemberParms[36] = new MySqlParameter("@meco_deleted", string.IsNullOrEmpty(meco_deleted) ? (object)DBNull.Value : meco_deleted);
            AddMemberParms[37] = new MySqlParameter("@meco_Status", string.IsNullOrEmpty(meco_Status) ? (object)DBNull.Value : meco_Status);
            // This value is tested only against null, not for emptiness, so any non-null value is
            // passed unchanged. The cast to object is needed because both branches of the
            // conditional must share one type with DBNull.Value.
            AddMemberParms[38] = new MySqlParameter("@meco_MembershipType", meco_MembershipType != null ? (object)meco_MembershipType : DBNull.Value);
            AddMemberParms[39] = new MySqlParameter("@meco_EnquiryType", string.IsNullOrEmpty(meco_EnquiryType) ? (object)DBNull.Value : meco_EnquiryType);
            AddMemberParms[40] = new MySqlParameter("@meco_CreatedBy", string.IsNullOrEmpty(meco_CreatedBy) ? (object)DBNull.Value : meco_CreatedBy);
            // No value from the object is read for the created date. It is the current time
            // converted to the object's TimeZone, taken when the array is built, and it never
            // falls back to DBNull.
            AddMemberParms[41] = new MySqlParameter("@meco_CreatedDate", Common.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZone).DateTime));
            AddMemberParms[42] = new MySqlParameter("@meco_OfficeSTDCode", string.IsNullOrEmpty(meco_OfficeSTDCode) ? (object)DBNull.Value : meco_OfficeSTDCode);
            AddMemberParms[43] = new MySqlParameter("@meco_HomeSTDCode", string.IsNullOrEmpty(meco_HomeSTDCode) ? (object)DBNull.Value : meco_HomeSTDCode);
            AddMemberParms[44] = new MySqlParameter("@meco_FaxSTDCode", string.IsNullOrEmpty(meco_FaxSTDCode) ? (object)DBNull.Value : meco_FaxSTDCode);
            AddMemberParms[45] = new MySqlParameter("@meco_OfficeCountryCode", string.IsNullOrEmpty(meco_OfficeCountryCode) ? (object)DBNull.Value : meco_OfficeCountryCode);
            AddMemberParms[46] = new MySqlParameter("@meco_HomeCountryCode", string.IsNullOrEmpty(meco_HomeCountryCode) ? (object)DBNull.Value : meco_HomeCountryCode);
            AddMemberParms[47] = new MySqlParameter("@meco_FaxCountryCode", string.IsNullOrEmpty(meco_FaxCountryCode) ? (object)DBNull.Value : meco_FaxCountryCode);
            AddMemberParms[48] = new MySqlParameter("@meco_MobileCountryCode", string.IsNullOrEmpty(meco_MobileCountryCode) ? (object)DBNull.Value : meco_MobileCountryCode);
            // The parameter names here differ in case and spelling from the fields they read, so
            // renaming a field does not rename its parameter, and the reverse also holds.
            AddMemberParms[49] = new MySqlParameter("@meco_Preferred_Course", string.IsNullOrEmpty(meco_preferred_course) ? (object)DBNull.Value : meco_preferred_course);
            AddMemberParms[50] = new MySqlParameter("@meco_PreferredLanguages", string.IsNullOrEmpty(meco_preferred_language) ? (object)DBNull.Value : meco_preferred_language);
            AddMemberParms[51] = new MySqlParameter("@meco_preferred_timingsFirst", string.IsNullOrEmpty(meco_preferred_timingsFirst) ? (object)DBNull.Value : meco_preferred_timingsFirst);
            AddMemberParms[52] = new MySqlParameter("@meco_preferred_timingsScnd", string.IsNullOrEmpty(meco_preferred_timingsScnd) ? (object)DBNull.Value : meco_preferred_timingsScnd);
            AddMemberParms[53] = new MySqlParameter("@meco_workshop_intrestedIn", string.IsNullOrEmpty(meco_workshop_intrestedIn) ? (object)DBNull.Value : meco_workshop_intrestedIn);
            AddMemberParms[54] = new MySqlParameter("@meco_InterestedInJobWithUs", meco_InterestedInJobWithUs != null ? (object)meco_InterestedInJobWithUs : DBNull.Value);
            AddMemberParms[55] = new MySqlParameter("@meco_hostelAccommodation", meco_hostelAccommodation != null ? (object)meco_hostelAccommodation : DBNull.Value);
            AddMemberParms[56] = new MySqlParameter("@meco_productInterestedIn", string.IsNullOrEmpty(meco_productInterestedIn) ? (object)DBNull.Value : meco_productInterestedIn);
            AddMemberParms[57] = new MySqlParameter("@meco_SecondMobileCountryCode", string.IsNullOrEmpty(meco_SecondMobileCountryCode) ? (object)DBNull.Value : meco_SecondMobileCountryCode);
            AddMemberParms[58] = new MySqlParameter("@meco_SecondMobileNo", string.IsNullOrEmpty(meco_SecondMobileNo) ? (object)DBNull.Value : meco_SecondMobileNo);
            // The second landline is split into country code, STD code and number, the same
            // three-part layout the office, home and fax numbers use above, where the codes are
            // separate parameters.
            AddMemberParms[59] = new MySqlParameter("@meco_SecondLandLineCountryCode", string.IsNullOrEmpty(meco_SecondLandLineCountryCode) ? (object)DBNull.Value : meco_SecondLandLineCountryCode);
            AddMemberParms[60] = new MySqlParameter("@meco_SecondLandLineSTDCode", string.IsNullOrEmpty(meco_SecondLandLineSTDCode) ? (object)DBNull.Value : meco_SecondLandLineSTDCode);
            AddMemberParms[61] = new MySqlParameter("@meco_SecondLandlineNo", string.IsNullOrEmpty(meco_SecondLandlineNo) ? (object)DBNull.Value : meco_SecondLandlineNo);
            AddMemberParms[62] = new MySqlParameter("@meco_EmergencyContactNo", string.IsNullOrEmpty(meco_EmergencyContactNo) ? (object)DBNull.Value : meco_EmergencyContactNo);
            AddMemberParms[63] = new MySqlParameter("@meco_EmergencyContactPerson", string.IsNullOrEmpty(meco_EmergencyContactPerson) ? (object)DBNull.Value : meco_EmergencyContactPerson);
            AddMemberParms[64] = new MySqlParameter("@meco_club", meco_Club != null ? (object)meco_Club : DBNull.Value);
            AddMemberParms[65] = new MySqlParameter("@meco_facebookId", string.IsNullOrEmpty(meco_facebookId) ? (object)DBNull.Value : meco_facebookId);
            AddMemberParms[66] = new MySqlParameter("@meco_twitterId", string.IsNullOrEmpty(meco_twitterId) ? (object)DBNull.Value : meco_twitterId);
            AddMemberParms[67] = new MySqlParameter("@meco_orkutId", string.IsNullOrEmpty(meco_orkutId) ? (object)DBNull.Value : meco_orkutId);
            AddMemberParms[68] = new MySqlParameter("@meco_linkedinId", string.IsNullOrEmpty(meco_linkedinId) ? (object)DBNull.Value : meco_linkedinId);
            AddMemberParms[69] = new MySqlParameter("@meco_medicalAlert", string.IsNullOrEmpty(meco_medicalAlert) ? (object)DBNull.Value : meco_medicalAlert);
            AddMemberParms[70] = new MySqlParameter("@meco_personalinterest", string.IsNullOrEmpty(meco_personalInterest) ? (object)DBNull.Value : meco_personalInterest);
            AddMemberParms[71] = new MySqlParameter("@meco_NationalIn", string.IsNullOrEmpty(meco_NationalIn) ? (object)DBNull.Value : meco_NationalIn);
            AddMemberParms[72] = new MySqlParameter("@meco_Nationality", string.IsNullOrEmpty(meco_Nationality) ? (object)DBNull.Value : meco_Nationality);
            AddMemberParms[73] = new MySqlParameter("@meco_ReferredBy", meco_ReferredBy != null ? (object)meco_ReferredBy : DBNull.Value);
            // The flag is turned into text, trimmed and lower-cased, then compared with "true".
            // For example " True " gives 1, while "1", "yes" or any other text gives 0, so the
            // column never receives DBNull.
            AddMemberParms[74] = new MySqlParameter("@meco_accesscardissued", Convert.ToString(meco_accesscardissued).Trim().ToLower() == "true" ? 1 : 0);
            // Unlike the other dates, the access card issue date has no DBNull fallback here, so
            // whatever Common.ToDateTime returns is passed straight through.
            AddMemberParms[75] = new MySqlParameter("@meco_accesscardissuedate", Common.ToDateTime(meco_accesscardissuedate));
            AddMemberParms[76] = new MySqlParameter("@meco_ethnicity", string.IsNullOrEmpty(meco_ethnicity) ? (object)DBNull.Value : meco_ethnicity);
            AddMemberParms[77] = new MySqlParameter("@meco_generalInfo", string.IsNullOrEmpty(meco_generalInfo) ? (object)DBNull.Value : meco_generalInfo);
            AddMemberParms[78] = new MySqlParameter("@meco_personalizeMessage", string.IsNullOrEmpty(meco_personalizeMessage) ? (object)DBNull.Value : meco_personalizeMessage);
            AddMemberParms[79] = new MySqlParameter("@meco_marketingPreferences", string.IsNullOrEmpty(meco_marketingPreferences) ? (object)DBNull.Value : meco_marketingPreferences);
            AddMemberParms[80] = new MySqlParameter("@membertype", string.IsNullOrEmpty(membertype) ? (object)DBNull.Value : membertype);
            AddMemberParms[81] = new MySqlParameter("@exportedfrom", string.IsNullOrEmpty(exportedfrom) ? (object)DBNull.Value : exportedfrom);
            AddMemberParms[82] = new MySqlParameter("@followuptype", string.IsNullOrEmpty(followuptype) ? (object)DBNull.Value : followuptype);
            AddMemberParms[83] = new MySqlParameter("@followupstatus", string.IsNullOrEmpty(followupstatus) ? (object)DBNull.Value : followupstatus);
            AddMemberParms[84] = new MySqlParameter("@callresponse", string.IsNullOrEmpty(callresponse) ? (object)DBNull.Value : callresponse);
            AddMemberParms[85] = new MySqlParameter("@callcomments", string.IsNullOrEmpty(callcomments) ? (object)DBNull.Value : callcomments);
            AddMemberParms[86] = new MySqlParameter("@callconvertibility", string.IsNullOrEmpty(callconvertibility) ? (object)DBNull.Value : callconvertibility);
            // The follow-up dates use the same rule as the other dates: DBNull when
            // Common.ToDateTime yields null, otherwise the converted value.
            AddMemberParms[87] = new MySqlParameter("@followupdate", Common.ToDateTime(followupdate) != null ? Common.ToDateTime(followupdate) : (object)DBNull.Value);
            AddMemberParms[88] = new MySqlParameter("@nextfollowupdate", Common.ToDateTime(nextfollowupdate) != null ? Common.ToDateTime(nextfollowupdate) : (object)DBNull.Value);
            AddMemberParms[89] = new MySqlParameter("@recordstatus", string.IsNullOrEmpty(recordstatus) ? (object)DBNull.Value : recordstatus);
            AddMemberParms[90] = new MySqlParameter("@expecteddate", Common.ToDateTime(expecteddate) != null ? Common.ToDateTime(expecteddate) : (object)DBNull.Value);
            // The expected amount and club id are tested only against null, so any non-null value,
            // including a zero if the type is numeric, is sent as a real value.
            AddMemberParms[91] = new MySqlParameter("@expectedamt", expectedamt != null ? (object)expectedamt : DBNull.Value);
            AddMemberParms[92] = new MySqlParameter("@Clubid", Clubid != null ? (object)Clubid : DBNull.Value);
            // The same text comparison as the access card flag is used here: only text that reads
            // "true" after trimming and lower-casing gives 1, anything else gives 0.
            AddMemberParms[93] = new MySqlParameter("@FollowupReq", Convert.ToString(FollowupRequired).Trim().ToLower() == "true" ? 1 : 0);
            AddMemberParms[94] = new MySqlParameter("@meco_PaybackNo", string.IsNullOrEmpty(meco_Paybackno) ? (object)DBNull.Value : meco_Paybackno);
            AddMemberParms[95] = new MySqlParameter("@contactype", string.IsNullOrEmpty(contactype) ? (object)DBNull.Value : contactype);
            // The client language is passed without any null or empty mapping, so the value on the
            // object goes to the provider as it stands.
            AddMemberParms[96] = new MySqlParameter("@meco_clientlanguage", meco_clientlanguage);
            // A local copy is used so that resolving "auto" does not overwrite the object's
            // assignto field, which keeps its original value after the call.
            string strAssignTo = assignto;
            // The comparison is exact and case-sensitive, so "Auto" or " auto" is not resolved and
            // is sent on as a literal assignee value.
            if (strAssignTo == "auto")
            {
                // The global:: prefix is needed because this code sits inside AldeRix.QuavoLin,
                // where an unqualified QuavoLin would resolve to that nested namespace first. The
                // tenant id goes through Convert.ToInt32, which throws on text that is not
                // numeric, and the helper's result is converted back to a string.
                strAssignTo = Convert.ToString(global::QuavoLin.ClsHelper.FunGetAutoAssigneeID_Followup(Convert.ToInt32(meco_tenantid), followuptype, 0));
            }
            // Both an empty value and the literal text "null" become DBNull. This covers a helper
            // result that converts to an empty string as well as an assignee that arrives as the
            // word "null".
            AddMemberParms[97] = new MySqlParameter("@AssignTo", string.IsNullOrEmpty(strAssignTo) || (strAssignTo == "null") ? (object)DBNull.Value : strAssignTo);
            // Only the exact value "0" is mapped to DBNull here. Null and "" do not get the usual
            // mapping, so "0" gives NULL in the column while "" is sent as an empty string.
            AddMemberParms[98] = new MySqlParameter("@meco_maritalstatus", meco_maritalstatus == "0" ? (object)DBNull.Value : meco_maritalstatus);
            // The client type, corporate flag, tax number and building name are all passed as they
            // stand, with no null or empty mapping applied.
            AddMemberParms[99] = new MySqlParameter("@meco_clienttype", meco_clienttype);
            // Only an exact empty string becomes DBNull. A null value fails the == "" test and is
            // passed on as null, and whitespace is sent unchanged.
            AddMemberParms[100] = new MySqlParameter("@meco_IDType", meco_NationalIDType == "" ? (object)DBNull.Value : meco_NationalIDType);
            AddMemberParms[101] = new MySqlParameter("@isCorporate", IsCorporate);
            AddMemberParms[102] = new MySqlParameter("@meco_taxnumber", meco_taxnumber);
            AddMemberParms[103] = new MySqlParameter("@meco_bldngName", meco_bldngName  );
            // The caller receives every slot from index 0 to 103 filled with a named parameter.
            // Each parameter carries its own name, so the value a name receives does not depend on
            // its position in the array.
            return AddMemberParms;
        }
        #endregion
    }
}
