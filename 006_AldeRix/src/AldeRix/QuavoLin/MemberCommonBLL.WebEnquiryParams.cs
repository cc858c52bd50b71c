/*
 * Turns one web purchase or enquiry record into the fixed set of 104 named MySQL parameters that a
 * save command binds to. SaveEnquiryParam_Web reads the record's properties in a fixed index order
 * and normalises each value. Null or empty strings and nullable values without a value become
 * DBNull.Value, flags become 1 or 0, and date fields pass through the class's ToDateTime method. A
 * new array is built on every call and nothing is kept between calls, so the method itself runs no
 * query and shares no state.
 */
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using System;
using PRITANIX;
using System.Security.Cryptography;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        #region starts
        /// <summary>
        /// Returns a new, fully filled array, and the caller attaches it to a MySqlCommand whose
        /// SQL uses these exact parameter names. oData must not be null, because every slot reads a
        /// property from it and a null object throws NullReferenceException on the first
        /// assignment.
        /// </summary>
        public MySqlParameter[] SaveEnquiryParam_Web(MemberCommon_WebPurchase oData)
        {
            // The length must equal the number of slots filled below. Adding a parameter means
            // raising 104 as well, or the new index throws IndexOutOfRangeException; a slot left
            // unfilled stays null in the returned array.
            MySqlParameter[] arParms = new MySqlParameter[104];
            // The tenant id is passed unchanged, with no empty check, so the command receives
            // whatever value the object holds.
            arParms[0] = new MySqlParameter("@meco_tenantid", oData.meco_tenantid);
            // This is the pattern for most text fields: string.IsNullOrEmpty turns both null and
            // "" into DBNull.Value, so the column gets SQL NULL instead of an empty string, while
            // a value of only spaces counts as text and is sent. The (Object) cast gives both
            // branches of the conditional one type, since DBNull and string have no common type
            // otherwise.
            arParms[1] = new MySqlParameter("@meco_Lastname", string.IsNullOrEmpty(oData.meco_Lastname) ? (Object)DBNull.Value : oData.meco_Lastname);
            arParms[2] = new MySqlParameter("@meco_Firstname", string.IsNullOrEmpty(oData.meco_Firstname) ? (Object)DBNull.Value : oData.meco_Firstname);
            arParms[3] = new MySqlParameter("@meco_MiddleName", string.IsNullOrEmpty(oData.meco_MiddleName) ? (Object)DBNull.Value : oData.meco_MiddleName);
            // The enrollment date is filled from meco_EnquiryDate, the same source as the
            // @meco_EnquiryDate slot at index 9, so both parameters carry the same value. Date
            // fields use ToDateTime instead of an IsNullOrEmpty or HasValue check.
            arParms[4] = new MySqlParameter("@meco_EnrollmentDate", ToDateTime(oData.meco_EnquiryDate));
            arParms[5] = new MySqlParameter("@meco_DateOfBirth", ToDateTime(oData.meco_DateOfBirth));
            arParms[6] = new MySqlParameter("@meco_Gender", string.IsNullOrEmpty(oData.meco_Gender) ? (Object)DBNull.Value : oData.meco_Gender);
            arParms[7] = new MySqlParameter("@meco_Anniversary", ToDateTime(oData.meco_Anniversary));
            arParms[8] = new MySqlParameter("@meco_SpouseName", string.IsNullOrEmpty(oData.meco_SpouseName) ? (Object)DBNull.Value : oData.meco_SpouseName);

            // This reads meco_EnquiryDate again, giving the same value as @meco_EnrollmentDate at
            // index 4.
            arParms[9] = new MySqlParameter("@meco_EnquiryDate", ToDateTime(oData.meco_EnquiryDate));
            arParms[10] = new MySqlParameter("@meco_OfficeTelno", string.IsNullOrEmpty(oData.meco_OfficeTelno) ? (Object)DBNull.Value : oData.meco_OfficeTelno);
            arParms[11] = new MySqlParameter("@meco_HomeNo", string.IsNullOrEmpty(oData.meco_HomeNo) ? (Object)DBNull.Value : oData.meco_HomeNo);
            // The mobile number skips the IsNullOrEmpty check that the other phone fields around
            // it use, so an empty string reaches the command as an empty string rather than
            // DBNull.Value.
            arParms[12] = new MySqlParameter("@meco_MobileNo", oData.meco_MobileNo);
            arParms[13] = new MySqlParameter("@meco_Fax", string.IsNullOrEmpty(oData.meco_Fax) ? (Object)DBNull.Value : oData.meco_Fax);
            arParms[14] = new MySqlParameter("@meco_Source", string.IsNullOrEmpty(oData.meco_Source) ? (Object)DBNull.Value : oData.meco_Source);
            // Parameter names do not always match property casing: this one reads
            // meco_addressline1 but binds as @meco_Addressline1. The command matches on the quoted
            // name, so renaming a property never changes what is bound.
            arParms[15] = new MySqlParameter("@meco_Addressline1", string.IsNullOrEmpty(oData.meco_addressline1) ? (Object)DBNull.Value : oData.meco_addressline1);
            arParms[16] = new MySqlParameter("@meco_addressline2", string.IsNullOrEmpty(oData.meco_addressline2) ? (Object)DBNull.Value : oData.meco_addressline2);
            arParms[17] = new MySqlParameter("@meco_addressline3", string.IsNullOrEmpty(oData.meco_addressline3) ? (Object)DBNull.Value : oData.meco_addressline3);
            arParms[18] = new MySqlParameter("@meco_Emailaddress", string.IsNullOrEmpty(oData.meco_Emailaddress) ? (Object)DBNull.Value : oData.meco_Emailaddress);
            arParms[19] = new MySqlParameter("@meco_addrLocatoin", string.IsNullOrEmpty(oData.meco_addrLocatoin) ? (Object)DBNull.Value : oData.meco_addrLocatoin);
            arParms[20] = new MySqlParameter("@meco_addrCountry", string.IsNullOrEmpty(oData.meco_addrCountry) ? (Object)DBNull.Value : oData.meco_addrCountry);
            arParms[21] = new MySqlParameter("@meco_addrCity", string.IsNullOrEmpty(oData.meco_addrCity) ? (Object)DBNull.Value : oData.meco_addrCity);
            arParms[22] = new MySqlParameter("@meco_addrState", string.IsNullOrEmpty(oData.meco_addrState) ? (Object)DBNull.Value : oData.meco_addrState);
            arParms[23] = new MySqlParameter("@meco_addrPinCode", string.IsNullOrEmpty(oData.meco_addrPinCode) ? (Object)DBNull.Value : oData.meco_addrPinCode);
            arParms[24] = new MySqlParameter("@meco_Type", string.IsNullOrEmpty(oData.meco_Type) ? (Object)DBNull.Value : oData.meco_Type);
            arParms[25] = new MySqlParameter("@meco_NameofOrg", string.IsNullOrEmpty(oData.meco_NameofOrg) ? (Object)DBNull.Value : oData.meco_NameofOrg);
            arParms[26] = new MySqlParameter("@meco_Designation", string.IsNullOrEmpty(oData.meco_Designation) ? (Object)DBNull.Value : oData.meco_Designation);
            arParms[27] = new MySqlParameter("@meco_Salary", string.IsNullOrEmpty(oData.meco_Salary) ? (Object)DBNull.Value : oData.meco_Salary);
            arParms[28] = new MySqlParameter("@meco_Occuption", string.IsNullOrEmpty(oData.meco_Occuption) ? (Object)DBNull.Value : oData.meco_Occuption);
            arParms[29] = new MySqlParameter("@meco_FitnessGoal", string.IsNullOrEmpty(oData.meco_FitnessGoal) ? (Object)DBNull.Value : oData.meco_FitnessGoal);
            arParms[30] = new MySqlParameter("@meco_bloodgroup", string.IsNullOrEmpty(oData.meco_bloodgroup) ? (Object)DBNull.Value : oData.meco_bloodgroup);
            arParms[31] = new MySqlParameter("@meco_Height", string.IsNullOrEmpty(oData.meco_Height) ? (Object)DBNull.Value : oData.meco_Height);
            arParms[32] = new MySqlParameter("@meco_weight", string.IsNullOrEmpty(oData.meco_weight) ? (Object)DBNull.Value : oData.meco_weight);
            arParms[33] = new MySqlParameter("@meco_PreferredWorkOuttime", string.IsNullOrEmpty(oData.meco_PreferredWorkOuttime) ? (Object)DBNull.Value : oData.meco_PreferredWorkOuttime);
            arParms[34] = new MySqlParameter("@meco_Promised", string.IsNullOrEmpty(oData.meco_Promised) ? (Object)DBNull.Value : oData.meco_Promised);
            arParms[35] = new MySqlParameter("@meco_HostuserID", string.IsNullOrEmpty(oData.meco_HostuserID) ? (Object)DBNull.Value : oData.meco_HostuserID);

            // The deleted marker is treated as a string field here, so an empty value is sent as
            // NULL like any other text.
            arParms[36] = new MySqlParameter("@meco_deleted", string.IsNullOrEmpty(oData.meco_deleted) ? (Object)DBNull.Value : oData.meco_deleted);
            arParms[37] = new MySqlParameter("@meco_Status", string.IsNullOrEmpty(oData.meco_Status) ? (Object)DBNull.Value : oData.meco_Status);
            // Nullable value fields test HasValue instead: no value becomes DBNull.Value, and a
            // present value is boxed as its underlying type, for example an int? holding 3 is sent
            // as the int 3.
            arParms[38] = new MySqlParameter("@meco_MembershipType", (!oData.meco_MembershipType.HasValue) ? (Object)DBNull.Value : oData.meco_MembershipType);
            arParms[39] = new MySqlParameter("@meco_EnquiryType", string.IsNullOrEmpty(oData.meco_EnquiryType) ? (Object)DBNull.Value : oData.meco_EnquiryType);
            arParms[40] = new MySqlParameter("@meco_CreatedBy", string.IsNullOrEmpty(oData.meco_CreatedBy) ? (Object)DBNull.Value : oData.meco_CreatedBy);
            // The created date is read through .Value with no HasValue check, so a record without
            // a created date fails here instead of falling back to DBNull.Value. The value is sent
            // as formatted text, not as a date. For a clock time of 14:30, "hh:mm tt" gives "02:30
            // PM", and the month abbreviation and AM/PM marker depend on the current culture.
            arParms[41] = new MySqlParameter("@meco_CreatedDate", oData.meco_CreatedDate.Value.DateTime.ToString("dd-MMM-yyyy hh:mm tt"));
            arParms[42] = new MySqlParameter("@meco_OfficeSTDCode", string.IsNullOrEmpty(oData.meco_OfficeSTDCode) ? (Object)DBNull.Value : oData.meco_OfficeSTDCode);
            arParms[43] = new MySqlParameter("@meco_HomeSTDCode", string.IsNullOrEmpty(oData.meco_HomeSTDCode) ? (Object)DBNull.Value : oData.meco_HomeSTDCode);
            arParms[44] = new MySqlParameter("@meco_FaxSTDCode", string.IsNullOrEmpty(oData.meco_FaxSTDCode) ? (Object)DBNull.Value : oData.meco_FaxSTDCode);
            arParms[45] = new MySqlParameter("@meco_OfficeCountryCode", string.IsNullOrEmpty(oData.meco_OfficeCountryCode) ? (Object)DBNull.Value : oData.meco_OfficeCountryCode);
            arParms[46] = new MySqlParameter("@meco_HomeCountryCode", string.IsNullOrEmpty(oData.meco_HomeCountryCode) ? (Object)DBNull.Value : oData.meco_HomeCountryCode);
            arParms[47] = new MySqlParameter("@meco_FaxCountryCode", string.IsNullOrEmpty(oData.meco_FaxCountryCode) ? (Object)DBNull.Value : oData.meco_FaxCountryCode);
            arParms[48] = new MySqlParameter("@meco_MobileCountryCode", string.IsNullOrEmpty(oData.meco_MobileCountryCode) ? (Object)DBNull.Value : oData.meco_MobileCountryCode);
            // The property is meco_preferred_course, but the bound name is @meco_Preferred_Course.
            // The next line likewise reads meco_preferred_language into @meco_PreferredLanguages.
            arParms[49] = new MySqlParameter("@meco_Preferred_Course", string.IsNullOrEmpty(oData.meco_preferred_course) ? (Object)DBNull.Value : oData.meco_preferred_course);
            arParms[50] = new MySqlParameter("@meco_PreferredLanguages", string.IsNullOrEmpty(oData.meco_preferred_language) ? (Object)DBNull.Value : oData.meco_preferred_language);
            arParms[51] = new MySqlParameter("@meco_preferred_timingsFirst", string.IsNullOrEmpty(oData.meco_preferred_timingsFirst) ? (Object)DBNull.Value : oData.meco_preferred_timingsFirst);
            arParms[52] = new MySqlParameter("@meco_preferred_timingsScnd", string.IsNullOrEmpty(oData.meco_preferred_timingsScnd) ? (Object)DBNull.Value : oData.meco_preferred_timingsScnd);
            arParms[53] = new MySqlParameter("@meco_workshop_intrestedIn", string.IsNullOrEmpty(oData.meco_workshop_intrestedIn) ? (Object)DBNull.Value : oData.meco_workshop_intrestedIn);
            // Flags compare with == true, so only true gives 1. False, and null if the flag is
            // nullable, both give 0, and the value is sent as an integer rather than a boolean.
            arParms[54] = new MySqlParameter("@meco_InterestedInJobWithUs", (oData.meco_InterestedInJobWithUs == true) ? 1 : 0);
            arParms[55] = new MySqlParameter("@meco_hostelAccommodation", ((oData.meco_hostelAccommodation == true) ? 1 : 0));
            arParms[56] = new MySqlParameter("@meco_productInterestedIn", string.IsNullOrEmpty(oData.meco_productInterestedIn) ? (Object)DBNull.Value : oData.meco_productInterestedIn);
            arParms[57] = new MySqlParameter("@meco_SecondMobileCountryCode", string.IsNullOrEmpty(oData.meco_SecondMobileCountryCode) ? (Object)DBNull.Value : oData.meco_SecondMobileCountryCode);
            arParms[58] = new MySqlParameter("@meco_SecondMobileNo", string.IsNullOrEmpty(oData.meco_SecondMobileNo) ? (Object)DBNull.Value : oData.meco_SecondMobileNo);
            arParms[59] = new MySqlParameter("@meco_SecondLandLineCountryCode", string.IsNullOrEmpty(oData.meco_SecondLandLineCountryCode) ? (Object)DBNull.Value : oData.meco_SecondLandLineCountryCode);
            arParms[60] = new MySqlParameter("@meco_SecondLandLineSTDCode", string.IsNullOrEmpty(oData.meco_SecondLandLineSTDCode) ? (Object)DBNull.Value : oData.meco_SecondLandLineSTDCode);
            arParms[61] = new MySqlParameter("@meco_SecondLandlineNo", string.IsNullOrEmpty(oData.meco_SecondLandlineNo) ? (Object)DBNull.Value : oData.meco_SecondLandlineNo);
            arParms[62] = new MySqlParameter("@meco_EmergencyContactNo", string.IsNullOrEmpty(oData.meco_EmergencyContactNo) ? (Object)DBNull.Value : oData.meco_EmergencyContactNo);
            // The emergency contact person is passed as is, without the IsNullOrEmpty mapping
            // applied to the contact number on the previous line.
            arParms[63] = new MySqlParameter("@meco_EmergencyContactPerson", oData.meco_EmergencyContactPerson);
            // The bound name is lowercase @meco_club, read from meco_Club through the HasValue
            // pattern.
            arParms[64] = new MySqlParameter("@meco_club", (!oData.meco_Club.HasValue) ? (Object)DBNull.Value : oData.meco_Club);
            arParms[65] = new MySqlParameter("@meco_facebookId", string.IsNullOrEmpty(oData.meco_facebookId) ? (Object)DBNull.Value : oData.meco_facebookId);
            arParms[66] = new MySqlParameter("@meco_twitterId", string.IsNullOrEmpty(oData.meco_twitterId) ? (Object)DBNull.Value : oData.meco_twitterId);
            arParms[67] = new MySqlParameter("@meco_orkutId", string.IsNullOrEmpty(oData.meco_orkutId) ? (Object)DBNull.Value : oData.meco_orkutId);
            arParms[68] = new MySqlParameter("@meco_linkedinId", string.IsNullOrEmpty(oData.meco_linkedinId) ? (Object)DBNull.Value : oData.meco_linkedinId);
            arParms[69] = new MySqlParameter("@meco_medicalAlert", string.IsNullOrEmpty(oData.meco_medicalAlert) ? (Object)DBNull.Value : oData.meco_medicalAlert);
            arParms[70] = new MySqlParameter("@meco_personalinterest", string.IsNullOrEmpty(oData.meco_personalInterest) ? (Object)DBNull.Value : oData.meco_personalInterest);
            arParms[71] = new MySqlParameter("@meco_NationalIn", string.IsNullOrEmpty(oData.meco_NationalIn) ? (Object)DBNull.Value : oData.meco_NationalIn);
            arParms[72] = new MySqlParameter("@meco_Nationality", string.IsNullOrEmpty(oData.meco_Nationality) ? (Object)DBNull.Value : oData.meco_Nationality);
            // The referrer is a nullable value rather than text, so it follows the HasValue rule,
            // not the string rule.
            arParms[73] = new MySqlParameter("@meco_ReferredBy", (!oData.meco_ReferredBy.HasValue) ? (Object)DBNull.Value : oData.meco_ReferredBy);
            arParms[74] = new MySqlParameter("@meco_accesscardissued", (oData.meco_accesscardissued == true) ? 1 : 0);
            arParms[75] = new MySqlParameter("@meco_accesscardissuedate", ToDateTime(oData.meco_accesscardissuedate));
            arParms[76] = new MySqlParameter("@meco_ethnicity", string.IsNullOrEmpty(oData.meco_ethnicity) ? (Object)DBNull.Value : oData.meco_ethnicity);
            arParms[77] = new MySqlParameter("@meco_generalInfo", string.IsNullOrEmpty(oData.meco_generalInfo) ? (Object)DBNull.Value : oData.meco_generalInfo);
            arParms[78] = new MySqlParameter("@meco_personalizeMessage", string.IsNullOrEmpty(oData.meco_personalizeMessage) ? (Object)DBNull.Value : oData.meco_personalizeMessage);
            // Marketing preferences are passed unchanged, with no null or empty mapping.
            arParms[79] = new MySqlParameter("@meco_marketingPreferences", oData.meco_marketingPreferences);
            arParms[80] = new MySqlParameter("@membertype", string.IsNullOrEmpty(oData.membertype) ? (Object)DBNull.Value : oData.membertype);
            arParms[81] = new MySqlParameter("@exportedfrom", ToDateTime(oData.exportedfrom));
            arParms[82] = new MySqlParameter("@followuptype", string.IsNullOrEmpty(oData.followuptype) ? (Object)DBNull.Value : oData.followuptype);
            arParms[83] = new MySqlParameter("@followupstatus", string.IsNullOrEmpty(oData.followupstatus) ? (Object)DBNull.Value : oData.followupstatus);
            arParms[84] = new MySqlParameter("@callresponse", string.IsNullOrEmpty(oData.callresponse) ? (Object)DBNull.Value : oData.callresponse);
            arParms[85] = new MySqlParameter("@callcomments", string.IsNullOrEmpty(oData.callcomments) ? (Object)DBNull.Value : oData.callcomments);
            arParms[86] = new MySqlParameter("@callconvertibility", string.IsNullOrEmpty(oData.callconvertibility) ? (Object)DBNull.Value : oData.callconvertibility);
            arParms[87] = new MySqlParameter("@followupdate", ToDateTime(oData.followupdate));
            arParms[88] = new MySqlParameter("@nextfollowupdate", ToDateTime(oData.nextfollowupdate));
            // The record status is passed unchanged, like the tenant id and mobile number, so no
            // DBNull substitution happens for it.
            arParms[89] = new MySqlParameter("@recordstatus", oData.recordstatus);
            arParms[90] = new MySqlParameter("@expecteddate", ToDateTime(oData.expecteddate));
            arParms[91] = new MySqlParameter("@expectedamt", (!oData.expectedamt.HasValue) ? (Object)DBNull.Value : oData.expectedamt);
            // This is a separate slot from @meco_club at index 64 and reads a different property,
            // Clubid, so the two can carry different values.
            arParms[92] = new MySqlParameter("@Clubid", (!oData.Clubid.HasValue) ? (Object)DBNull.Value : oData.Clubid);
            // The test is the reverse of the other flags: only false gives 0, and anything else
            // gives 1, including null if FollowupRequired is nullable. A missing value therefore
            // counts as follow-up required. The bound name @FollowupReq differs from the property
            // name.
            arParms[93] = new MySqlParameter("@FollowupReq", (oData.FollowupRequired == false) ? 0 : 1);
            arParms[94] = new MySqlParameter("@Termsandcondition", string.IsNullOrEmpty(oData.Termsandcondition) ? (Object)DBNull.Value : oData.Termsandcondition);

            // Product, activation and reference fields follow the same string and ToDateTime rules
            // as the member fields. The property names here start with a capital (Productid,
            // Activationdate, Referencekey), while the bound names are lowercase.
            arParms[95] = new MySqlParameter("@productid", string.IsNullOrEmpty(oData.Productid) ? (Object)DBNull.Value : oData.Productid);
            arParms[96] = new MySqlParameter("@activationdate", ToDateTime(oData.Activationdate));
            arParms[97] = new MySqlParameter("@referencekey", string.IsNullOrEmpty(oData.Referencekey) ? (Object)DBNull.Value : oData.Referencekey);
            
            // The common id is passed unchanged, with no null or empty check.
            arParms[98] = new MySqlParameter("@meco_commonid", oData.meco_Commonid);
            arParms[99] = new MySqlParameter("@meco_purchasedate", ToDateTime(oData.meco_purchasedate));
            arParms[100] = new MySqlParameter("@meco_imagepath", string.IsNullOrEmpty(oData.meco_imagepath) ? (Object)DBNull.Value : oData.meco_imagepath);
            // Campaign, extra comments and voucher number are the last three slots, indices 101 to
            // 103, and all use the string rule.
            arParms[101] = new MySqlParameter("@campaignid", string.IsNullOrEmpty(oData.Campaignid) ? (Object)DBNull.Value : oData.Campaignid);
            arParms[102] = new MySqlParameter("@extra_comments", string.IsNullOrEmpty(oData.Extra_comments) ? (Object)DBNull.Value : oData.Extra_comments);
            arParms[103] = new MySqlParameter("@VoucherNumber", string.IsNullOrEmpty(oData.VoucherNumber) ? (Object)DBNull.Value : oData.VoucherNumber);
            // Each index from 0 to 103 is assigned exactly once above, so the returned array holds
            // no null slots.
            return arParms;
        }
        #endregion
    }
}
