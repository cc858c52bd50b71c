/*
 * Holds member data for a purchase as public fields. Most names match MemberCommon_Entity, minus
 * some fields such as the company id, with purchase fields added at the end. The product, package,
 * activation and purchase values are all strings. No constructor or logic is present, so every
 * field keeps its type's default until set.
 */
using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// No field for a company id appears here, so a copy from MemberCommon_Entity loses
    /// meco_companyid.
    /// </summary>
    public class MemberCommon_WebPurchase
    {
        /// <summary>
        /// Plain ints, so unset ids read as 0 rather than null.
        /// </summary>
        public int meco_Commonid;
        public int meco_tenantid;
        public string meco_Lastname;
        public string meco_Firstname;
        public string meco_MiddleName;
        public Nullable<DateTime> meco_EnrollmentDate;
        public string meco_DateOfBirth;
        public string meco_Gender;
        public Nullable<DateTime> meco_Anniversary;
        public string meco_SpouseName;
        public int meco_Age;
        /// <summary>
        /// Non-nullable, so an unset enquiry date is DateTime.MinValue; meco_EnrollmentDate is
        /// nullable.
        /// </summary>
        public DateTime meco_EnquiryDate;
        public string meco_OfficeTelno;
        public string meco_HomeNo;
        public string meco_MobileNo;
        public string meco_Fax;
        public string meco_Source;
        public string meco_addrFlatno;
        public string meco_addrResi_building;
        public string meco_addrlandMark;
        public string meco_addrRoad;
        public string meco_Emailaddress;
        public string meco_addrLocatoin;
        public string meco_addrCountry;
        public string meco_addrCity;
        public string meco_addrState;
        public string meco_addrPinCode;
        public string meco_Type;
        public string meco_NameofOrg;
        public string meco_Designation;
        public string meco_Salary;
        public string meco_Occuption;
        public string meco_FitnessGoal;
        public string meco_bloodgroup;
        public string meco_Height;
        public string meco_weight;
        public string meco_PreferredWorkOuttime;
        public string meco_Comments;
        public string meco_Promised;
        public string meco_HostuserID;
        public string meco_deleted;
        public string meco_Status;
        public Nullable<int> meco_MembershipType;
        public string meco_EnquiryType;
        public string meco_CreatedBy;
        public string meco_UpdatedBy;
        public Nullable<DateTimeOffset> meco_CreatedDate;
        public Nullable<DateTimeOffset> meco_UpdatedDate;
        public string meco_OfficeSTDCode;
        public string meco_HomeSTDCode;
        public string meco_FaxSTDCode;
        public string meco_OfficeCountryCode;
        public string meco_HomeCountryCode;
        public string meco_FaxCountryCode;
        public string meco_MobileCountryCode;
        public string meco_preferred_course;
        public string meco_preferred_language;
        public string meco_preferred_timingsFirst;
        public string meco_preferred_timingsScnd;
        public string meco_workshop_intrestedIn;
        public Nullable<bool> meco_InterestedInJobWithUs;
        public Nullable<bool> meco_hostelAccommodation;
        public string meco_productInterestedIn;
        public string meco_migrationId;
        public Nullable<int> meco_exportedby;
        public Nullable<DateTime> meco_exporteddate;
        public string meco_sheet;
        public int meco_exportedForFollowUpby;
        public Nullable<DateTime> meco_exportedForFolloUpdate;
        public string meco_FollowupType;
        public string meco_SecondMobileCountryCode;
        public string meco_SecondMobileNo;
        public string meco_SecondLandLineCountryCode;
        public string meco_SecondLandLineSTDCode;
        public string meco_SecondLandlineNo;
        public string meco_enrollmentkey;
        public string meco_EmergencyContactNo;
        public string meco_EmergencyContactPerson;
        public string meco_addressline1;
        public string meco_addressline2;
        public string meco_addressline3;
        public Nullable<int> meco_Club;
        public string meco_facebookId;
        public string meco_twitterId;
        public string meco_orkutId;
        public string meco_linkedinId;
        public Nullable<int> meco_enrollmentkey_New;
        public string meco_medicalAlert;
        public string meco_personalInterest;
        /// <summary>
        /// Only meco_NationalIn is kept; the entity's meco_NationalIDType has no match here.
        /// </summary>
        public string meco_NationalIn;
        public string meco_Nationality;
        public Nullable<int> meco_ReferredBy;
        /// <summary>
        /// A plain bool that starts false; the nullable issue date beside it starts null.
        /// </summary>
        public bool meco_accesscardissued;
        public Nullable<DateTime> meco_accesscardissuedate;
        public string meco_ethnicity;
        public string meco_generalInfo;
        public string meco_personalizeMessage;
        public string meco_marketingPreferences;
        public string ImageExtension;
        public string TimeZone;
        /// <summary>
        /// The follow-up fields that follow have the same names as those in Followup and
        /// MemberCommon_Entity.
        /// </summary>
        public string membertype;
        public string exportedfrom;
        public string followuptype;
        public string followupstatus;
        public string callresponse;
        public string callcomments;
        public string callconvertibility;
        public Nullable<DateTime> followupdate;
        public Nullable<DateTime> nextfollowupdate;
        public string recordstatus;
        public Nullable<DateTime> createddate;
        public Nullable<int> createdby;
        public string tenantId;
        public Nullable<DateTime> expecteddate;
        public Nullable<int> expectedamt;
        public Nullable<int> Clubid;
        public bool FollowupRequired;
        /// <summary>
        /// The purchase fields are all strings, including Productid and Packageid, so any number
        /// inside needs parsing.
        /// </summary>
        public string Termsandcondition;
        public string Productid;       
        /// <summary>
        /// Activationdate and meco_purchasedate hold dates as text, so their format is set by
        /// whoever fills them.
        /// </summary>
        public string Activationdate;
        public string Referencekey;
        public string meco_purchasedate;
        public string meco_imagepath;
        public string Campaignid;
        public string Extra_comments;
        /// <summary>
        /// VoucherNumber is a free string and starts null.
        /// </summary>
        public string VoucherNumber;
        public string Packageid;       
    }
}
