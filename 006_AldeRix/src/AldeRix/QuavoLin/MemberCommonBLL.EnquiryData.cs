/*
 * Packs the enquiry fields held on a MemberCommonBLL instance into two forms used for saving an
 * enquiry: a new MemberCommon_WebPurchase entity, and an array of 80 named MySQL parameters. Both
 * methods read the same instance fields and never assign them, so the caller must fill those
 * fields first, and either method can be called any number of times in any order. The parameter
 * array holds fewer fields than the entity and adds a creation date computed at call time. A
 * private helper turns an arbitrary object into a "yyyy-MM-dd HH:mm:ss" string, or null when it
 * cannot.
 */
using System;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using AldeRix.QuavoLin.Helper;
using Elmah;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Returns a new entity on each call, filled by plain property copies with no validation or
        /// conversion. Nulls, empty strings and out-of-range values therefore pass through exactly
        /// as they stand on this instance. The caller owns the returned object.
        /// </summary>
        public MemberCommon_WebPurchase SaveEnquiryParam_SetData()
        {
            MemberCommon_WebPurchase _EnquiryEntity = new MemberCommon_WebPurchase();

            // Properties here are matched by name, not by position. Reordering these assignments
            // changes nothing, unlike the index slots in SaveEnquiryParam_Old.
            _EnquiryEntity.meco_tenantid=meco_tenantid;
            _EnquiryEntity.meco_Lastname=meco_Lastname;
            _EnquiryEntity.meco_Firstname=meco_Firstname;
            _EnquiryEntity.meco_MiddleName=meco_MiddleName;
            _EnquiryEntity.meco_EnquiryDate = meco_EnquiryDate;            

            _EnquiryEntity.meco_DateOfBirth=meco_DateOfBirth;
            _EnquiryEntity.meco_Gender = meco_Gender;
            _EnquiryEntity.meco_Anniversary = meco_Anniversary;
            _EnquiryEntity.meco_SpouseName = meco_SpouseName;           

            _EnquiryEntity.meco_EnquiryDate = meco_EnquiryDate;
           

            _EnquiryEntity.meco_OfficeTelno = meco_OfficeTelno;
            _EnquiryEntity.meco_HomeNo = meco_HomeNo;
            _EnquiryEntity.meco_MobileNo = meco_MobileNo;
            _EnquiryEntity.meco_Fax =meco_Fax;
            _EnquiryEntity.meco_Source=meco_Source;

            _EnquiryEntity.meco_addressline1 = meco_addressline1;
            _EnquiryEntity.meco_addressline2 = meco_addressline2;
            _EnquiryEntity.meco_addressline3 = meco_addressline3;

            _EnquiryEntity.meco_Emailaddress=meco_Emailaddress;
            _EnquiryEntity.meco_addrLocatoin = meco_addrLocatoin;
            _EnquiryEntity.meco_addrCountry = meco_addrCountry;
            _EnquiryEntity.meco_addrCity = meco_addrCity;
            _EnquiryEntity.meco_addrState = meco_addrState;
            _EnquiryEntity.meco_addrPinCode = meco_addrPinCode;
            _EnquiryEntity.meco_Type=meco_Type;  
            _EnquiryEntity.meco_NameofOrg=meco_NameofOrg;
            _EnquiryEntity.meco_Designation=meco_Designation;
            _EnquiryEntity.meco_Salary=meco_Salary;
       
            _EnquiryEntity.meco_Occuption=meco_Occuption;
            _EnquiryEntity.meco_FitnessGoal=meco_FitnessGoal;
            _EnquiryEntity.meco_bloodgroup=meco_bloodgroup;
            _EnquiryEntity.meco_Height=meco_Height;
            _EnquiryEntity.meco_weight=meco_weight;
           
            _EnquiryEntity.meco_PreferredWorkOuttime=meco_PreferredWorkOuttime;
            _EnquiryEntity.meco_Promised=meco_Promised;
            _EnquiryEntity.meco_HostuserID=meco_HostuserID;
            _EnquiryEntity.meco_deleted=meco_deleted;
            _EnquiryEntity.meco_Status = meco_Status;
            _EnquiryEntity.meco_MembershipType = meco_MembershipType;
       
            _EnquiryEntity.meco_EnquiryType=meco_EnquiryType;
            _EnquiryEntity.meco_CreatedBy=meco_CreatedBy;
            // TimeZone travels with the data. SaveEnquiryParam_Old uses the same value to work out
            // the creation date, so both outputs depend on it being set.
            _EnquiryEntity.TimeZone = TimeZone;

            _EnquiryEntity.meco_OfficeSTDCode = meco_OfficeSTDCode;
            _EnquiryEntity.meco_HomeSTDCode = meco_HomeSTDCode;
            _EnquiryEntity.meco_FaxSTDCode = meco_FaxSTDCode;
            _EnquiryEntity.meco_OfficeCountryCode = meco_OfficeCountryCode;
            _EnquiryEntity.meco_HomeCountryCode = meco_HomeCountryCode;
            _EnquiryEntity.meco_FaxCountryCode = meco_FaxCountryCode;
            _EnquiryEntity.meco_MobileCountryCode = meco_MobileCountryCode;

            _EnquiryEntity.meco_preferred_course = meco_preferred_course;
            _EnquiryEntity.meco_preferred_language = meco_preferred_language;

            _EnquiryEntity.meco_preferred_timingsFirst = meco_preferred_timingsFirst;
            _EnquiryEntity.meco_preferred_timingsScnd = meco_preferred_timingsScnd;
            _EnquiryEntity.meco_workshop_intrestedIn = meco_workshop_intrestedIn;
            _EnquiryEntity.meco_InterestedInJobWithUs = meco_InterestedInJobWithUs;

            _EnquiryEntity.meco_hostelAccommodation = meco_hostelAccommodation;

            _EnquiryEntity.meco_productInterestedIn = meco_productInterestedIn;
            _EnquiryEntity.meco_SecondMobileCountryCode = meco_SecondMobileCountryCode;
            _EnquiryEntity.meco_SecondMobileNo = meco_SecondMobileNo;
            _EnquiryEntity.meco_SecondLandLineCountryCode = meco_SecondLandLineCountryCode;
            _EnquiryEntity.meco_SecondLandLineSTDCode = meco_SecondLandLineSTDCode;
            _EnquiryEntity.meco_SecondLandlineNo = meco_SecondLandlineNo;
            _EnquiryEntity.meco_EmergencyContactNo = meco_EmergencyContactNo;
            _EnquiryEntity.meco_EmergencyContactPerson = meco_EmergencyContactPerson;
            _EnquiryEntity.meco_Club = meco_Club;
            _EnquiryEntity.meco_facebookId = meco_facebookId;
            _EnquiryEntity.meco_twitterId = meco_twitterId;
            _EnquiryEntity.meco_orkutId = meco_orkutId;
            _EnquiryEntity.meco_linkedinId = meco_linkedinId;

            _EnquiryEntity.meco_medicalAlert = meco_medicalAlert;
            _EnquiryEntity.meco_personalInterest = meco_personalInterest;
                   
                    // These nine fields also make up the last nine slots, 71 to 79, of the
                    // parameter array.
                    _EnquiryEntity.meco_NationalIn = meco_NationalIn;
                    _EnquiryEntity.meco_Nationality = meco_Nationality;
                    _EnquiryEntity.meco_ReferredBy = meco_ReferredBy;
                    _EnquiryEntity.meco_accesscardissued = meco_accesscardissued;
                    _EnquiryEntity.meco_accesscardissuedate = meco_accesscardissuedate;
                    _EnquiryEntity.meco_ethnicity = meco_ethnicity;
                    _EnquiryEntity.meco_generalInfo = meco_generalInfo;
                    _EnquiryEntity.meco_personalizeMessage = meco_personalizeMessage;
                    _EnquiryEntity.meco_marketingPreferences = meco_marketingPreferences;


                    // The member type and follow-up fields from here down, including club,
                    // campaign and extra comments, go only to the entity. The parameter array has
                    // no slot for any of them.
                    _EnquiryEntity.membertype = membertype;

                    _EnquiryEntity.exportedfrom = exportedfrom;
                    _EnquiryEntity.followuptype = followuptype;
                    _EnquiryEntity.followupstatus = followupstatus;
                    _EnquiryEntity.callresponse = callresponse;
                    _EnquiryEntity.callcomments = callcomments;
                    _EnquiryEntity.callconvertibility = callconvertibility;
                    _EnquiryEntity.followupdate = followupdate;
                    _EnquiryEntity.nextfollowupdate = nextfollowupdate;
                    _EnquiryEntity.recordstatus = recordstatus;
                    _EnquiryEntity.expecteddate = expecteddate;
                    _EnquiryEntity.expectedamt = expectedamt;
                    _EnquiryEntity.Clubid = Clubid;
                    _EnquiryEntity.FollowupRequired = FollowupRequired;
                    // The entity's Campaignid is fed from this class's CampaignId. The two names
                    // differ only in letter case.
                    _EnquiryEntity.Campaignid = CampaignId;
                    _EnquiryEntity.Extra_comments = Extra_comments;
            
            return _EnquiryEntity;
        }


        /// <summary>
        /// Builds a fixed-size array in which every index from 0 to 79 is filled exactly once.
        /// MySQL binds parameters by name, so the index only decides the slot. To add a parameter,
        /// grow the array size and use the next index. Writing past index 79 throws
        /// IndexOutOfRangeException, and a skipped index leaves a null element in the array. Each
        /// name must match a placeholder in the statement or procedure that receives the array.
        /// </summary>
        public MySqlParameter[] SaveEnquiryParam_Old()
        {
            MySqlParameter[] prams = new MySqlParameter[80];

            prams[0] = new MySqlParameter("@meco_tenantid", meco_tenantid);           
            prams[1] = new MySqlParameter("@meco_Lastname", meco_Lastname);
            prams[2] = new MySqlParameter("@meco_Firstname", meco_Firstname);
            prams[3] = new MySqlParameter("@meco_MiddleName", meco_MiddleName);
            // The enquiry date is sent twice, here as @meco_EnrollmentDate and again at index 9 as
            // @meco_EnquiryDate. Both slots carry the same value.
            prams[4] = new MySqlParameter("@meco_EnrollmentDate", meco_EnquiryDate);

            prams[5] = new MySqlParameter("@meco_DateOfBirth", meco_DateOfBirth);
            prams[6] = new MySqlParameter("@meco_Gender", meco_Gender);
            prams[7] = new MySqlParameter("@meco_Anniversary", meco_Anniversary);
            prams[8] = new MySqlParameter("@meco_SpouseName", meco_SpouseName);
            prams[9] = new MySqlParameter("@meco_EnquiryDate", meco_EnquiryDate);
           

            // Only the office and home numbers map an empty string to null. Mobile and fax numbers
            // at indexes 12 and 13 pass an empty string through unchanged.
            prams[10] = new MySqlParameter("@meco_OfficeTelno", (meco_OfficeTelno=="")?null:meco_OfficeTelno);
            prams[11] = new MySqlParameter("@meco_HomeNo", (meco_HomeNo == "") ? null : meco_HomeNo);
            prams[12] = new MySqlParameter("@meco_MobileNo", meco_MobileNo);
            prams[13] = new MySqlParameter("@meco_Fax",meco_Fax);
            prams[14] = new MySqlParameter("@meco_Source", meco_Source);

            // Parameter names mostly repeat the field names, but not always. Here the name is
            // capitalised, and later @meco_Preferred_Course, @meco_PreferredLanguages, @meco_club
            // and @meco_personalinterest differ from their fields. Follow the SQL side, not the
            // field name, when renaming.
            prams[15] = new MySqlParameter("@meco_Addressline1", meco_addressline1);
            prams[16] = new MySqlParameter("@meco_addressline2", meco_addressline2);
            prams[17] = new MySqlParameter("@meco_addressline3", meco_addressline3);

            prams[18] = new MySqlParameter("@meco_Emailaddress", meco_Emailaddress);
            prams[19] = new MySqlParameter("@meco_addrLocatoin", meco_addrLocatoin);
            prams[20] = new MySqlParameter("@meco_addrCountry", meco_addrCountry);
            prams[21] = new MySqlParameter("@meco_addrCity", meco_addrCity);
            prams[22] = new MySqlParameter("@meco_addrState", meco_addrState);
            prams[23] = new MySqlParameter("@meco_addrPinCode", meco_addrPinCode);
            prams[24] = new MySqlParameter("@meco_Type", meco_Type);            
            prams[25] = new MySqlParameter("@meco_NameofOrg", meco_NameofOrg);
            prams[26] = new MySqlParameter("@meco_Designation", meco_Designation);
            prams[27] = new MySqlParameter("@meco_Salary", meco_Salary);

            prams[28] = new MySqlParameter("@meco_Occuption", meco_Occuption);
            prams[29] = new MySqlParameter("@meco_FitnessGoal", meco_FitnessGoal);
            prams[30] = new MySqlParameter("@meco_bloodgroup", meco_bloodgroup);
            prams[31] = new MySqlParameter("@meco_Height", meco_Height);
            prams[32] = new MySqlParameter("@meco_weight", meco_weight);

            prams[33] = new MySqlParameter("@meco_PreferredWorkOuttime", meco_PreferredWorkOuttime);
            prams[34] = new MySqlParameter("@meco_Promised", meco_Promised);
            prams[35] = new MySqlParameter("@meco_HostuserID", meco_HostuserID);
            prams[36] = new MySqlParameter("@meco_deleted", meco_deleted);

            prams[37] = new MySqlParameter("@meco_Status", meco_Status);
            prams[38] = new MySqlParameter("@meco_MembershipType", meco_MembershipType);           
            prams[39] = new MySqlParameter("@meco_EnquiryType", meco_EnquiryType);
            prams[40] = new MySqlParameter("@meco_CreatedBy", meco_CreatedBy);
            // The creation date is computed when this method runs, not taken from a field. It is
            // the current time in the instance's TimeZone, reduced to a day-level string.
            // "dd-MMM-yyyy" gives a two-digit day, an abbreviated month name and a four-digit
            // year, and drops the time of day. The month abbreviation comes from the current
            // culture, because no culture is passed to ToString.
            prams[41] = new MySqlParameter("@meco_CreatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZone).DateTime.ToString("dd-MMM-yyyy"));

            prams[42] = new MySqlParameter("@meco_OfficeSTDCode", meco_OfficeSTDCode);
            prams[43] = new MySqlParameter("@meco_HomeSTDCode", meco_HomeSTDCode);
            prams[44] = new MySqlParameter("@meco_FaxSTDCode", meco_FaxSTDCode);
            prams[45] = new MySqlParameter("@meco_OfficeCountryCode", meco_OfficeCountryCode);
            prams[46] = new MySqlParameter("@meco_HomeCountryCode", meco_HomeCountryCode);
            prams[47] = new MySqlParameter("@meco_FaxCountryCode", meco_FaxCountryCode);
            prams[48] = new MySqlParameter("@meco_MobileCountryCode", meco_MobileCountryCode);
            // Here and at index 50 the parameter names differ from the field names, so a search on
            // the field name will not find the SQL placeholder.
            prams[49] = new MySqlParameter("@meco_Preferred_Course", meco_preferred_course);
            prams[50] = new MySqlParameter("@meco_PreferredLanguages", meco_preferred_language);

            prams[51] = new MySqlParameter("@meco_preferred_timingsFirst", meco_preferred_timingsFirst);
            prams[52] = new MySqlParameter("@meco_preferred_timingsScnd", meco_preferred_timingsScnd);
            prams[53] = new MySqlParameter("@meco_workshop_intrestedIn", meco_workshop_intrestedIn);
            prams[54] = new MySqlParameter("@meco_InterestedInJobWithUs", meco_InterestedInJobWithUs);
            prams[55] = new MySqlParameter("@meco_hostelAccommodation", meco_hostelAccommodation);
            prams[56] = new MySqlParameter("@meco_productInterestedIn", meco_productInterestedIn);

            prams[57] = new MySqlParameter("@meco_SecondMobileCountryCode", meco_SecondMobileCountryCode);
            prams[58] = new MySqlParameter("@meco_SecondMobileNo", meco_SecondMobileNo);
            prams[59] = new MySqlParameter("@meco_SecondLandLineCountryCode", meco_SecondLandLineCountryCode);
            prams[60] = new MySqlParameter("@meco_SecondLandLineSTDCode", meco_SecondLandLineSTDCode);
            prams[61] = new MySqlParameter("@meco_SecondLandlineNo", meco_SecondLandlineNo);
            prams[62] = new MySqlParameter("@meco_EmergencyContactNo", meco_EmergencyContactNo);
            prams[63] = new MySqlParameter("@meco_EmergencyContactPerson", meco_EmergencyContactPerson);
            // The club is sent as @meco_club, in lower case, while the field is meco_Club.
            prams[64] = new MySqlParameter("@meco_club", meco_Club);
            prams[65] = new MySqlParameter("@meco_facebookId", meco_facebookId);
            prams[66] = new MySqlParameter("@meco_twitterId", meco_twitterId);
            prams[67] = new MySqlParameter("@meco_orkutId", meco_orkutId);
            prams[68] = new MySqlParameter("@meco_linkedinId", meco_linkedinId);
            prams[69] = new MySqlParameter("@meco_medicalAlert", meco_medicalAlert);
            prams[70] = new MySqlParameter("@meco_personalinterest", meco_personalInterest);

                    // The last block fills slots 71 to 79. Slot 79 is the final one the 80-element
                    // array allows.
                    prams[71] = new MySqlParameter("@meco_NationalIn", meco_NationalIn);
                    prams[72] = new MySqlParameter("@meco_Nationality", meco_Nationality);
                    prams[73] = new MySqlParameter("@meco_ReferredBy", meco_ReferredBy);
                    prams[74] = new MySqlParameter("@meco_accesscardissued", meco_accesscardissued);
                    prams[75] = new MySqlParameter("@meco_accesscardissuedate", meco_accesscardissuedate);
                    prams[76] = new MySqlParameter("@meco_ethnicity", meco_ethnicity);
                    prams[77] = new MySqlParameter("@meco_generalInfo", meco_generalInfo);
                    prams[78] = new MySqlParameter("@meco_personalizeMessage", meco_personalizeMessage);
                    prams[79] = new MySqlParameter("@meco_marketingPreferences", meco_marketingPreferences);

             

            // The caller receives the array itself, so changing a parameter's value after this
            // call changes what gets executed.
            return prams;
        }

        /// <summary>
        /// Despite its name, returns a string rather than a DateTime. Any value that converts to a
        /// date comes back as a 24-hour "yyyy-MM-dd HH:mm:ss" string, and everything else comes
        /// back as null. It never throws.
        /// </summary>
        private string ToDateTime(Object _datetime)
        {

            string _returnvalue = null;
            // The early null check matters because Convert.ToDateTime(null) returns
            // DateTime.MinValue instead of failing. Without this check, null would come back as
            // DateTime.MinValue's timestamp.
            if (_datetime == null) return null;
            // A database NULL read from a data reader or DataRow arrives as DBNull.Value, and it
            // is reported as null like a missing value.
            if (_datetime == System.DBNull.Value) return null;
            // An empty string yields null whether or not this check matches. Otherwise, parsing
            // the empty string throws, and the catch below also returns null.
            if ("" == _datetime) return null;
            try
            {
                // Convert.ToDateTime takes DateTime values as they are and parses strings with the
                // current culture. For example, a value at 9:05:30 PM becomes its date followed by
                // " 21:05:30", because HH is the 24-hour clock.
                _returnvalue = Convert.ToDateTime(_datetime).ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
                // Any conversion failure becomes null, such as unparsable text (FormatException)
                // or a type with no date conversion (InvalidCastException). Callers cannot tell a
                // bad input from a missing one.
                _returnvalue = null;
            }
            return _returnvalue;

        }             



    }
}
