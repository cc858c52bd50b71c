/*
 * Defines two member data holders. MemberCommon_Entity is a wide set of public fields covering
 * personal details, contacts, address, preferences, export and follow-up data. Member_Search is a
 * smaller set of auto-properties whose names are lower-cased versions of some of those fields. Its
 * phone numbers are unsigned numbers rather than strings. Neither class has a constructor or
 * logic, so every field keeps its type's default until a caller assigns it.
 */
using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// Mixes typed and text values: some dates are nullable DateTime, meco_DateOfBirth is a string,
    /// and the ids are plain ints that start at 0.
    /// </summary>
    public class MemberCommon_Entity
    {
        
public int meco_companyid;
public int meco_Commonid;
public int meco_tenantid;
public string meco_Lastname;
public string meco_Firstname;
public string meco_MiddleName;
/// <summary>
/// Nullable, so an unset enrollment date is null. This differs from meco_EnquiryDate, which is a
/// non-nullable DateTime.
/// </summary>
public Nullable<DateTime> meco_EnrollmentDate;
/// <summary>
/// Kept as a string, unlike the other dates, so its format is whatever the caller puts in.
/// </summary>
public string meco_DateOfBirth;
public string meco_Gender;
public Nullable<DateTime> meco_Anniversary;
public string meco_SpouseName;
/// <summary>
/// A plain int, so an unset age reads as 0, not null.
/// </summary>
public int meco_Age;
/// <summary>
/// Non-nullable, so an unset value is DateTime.MinValue.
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
public Nullable<int>meco_MembershipType;
public string meco_EnquiryType;
public string meco_CreatedBy;
public string meco_UpdatedBy;
/// <summary>
/// Created and updated dates use DateTimeOffset, which keeps the UTC offset, unlike the DateTime
/// fields elsewhere in this class.
/// </summary>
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
public int meco_clientlanguage;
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
/// <summary>
/// A plain int, while meco_exportedby is nullable, so an unset value here reads as 0.
/// </summary>
public int meco_exportedForFollowUpby;
public Nullable<DateTime> meco_exportedForFolloUpdate;
public string meco_FollowupType;
public string meco_SecondMobileCountryCode;
public string meco_SecondMobileNo;
public string meco_SecondLandLineCountryCode;
public string meco_SecondLandLineSTDCode;
public string meco_SecondLandlineNo;
/// <summary>
/// meco_enrollmentkey is text, while meco_enrollmentkey_New holds a nullable int; the class keeps
/// both and does not tie them together.
/// </summary>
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
public string meco_NationalIDType;
public string meco_NationalIn;
public string meco_Nationality;
public Nullable<int> meco_ReferredBy;

/// <summary>
/// A non-nullable bool, so it starts false; the matching issue date is nullable and starts null.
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
/// From here the names match Followup's fields (membertype through Clubid), so a value can be
/// copied field by field between the two classes. The date fields here have no _To partners.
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
/// <summary>
/// Plain bools that start false.
/// </summary>
public bool FollowupRequired;
public bool DisableField;
public string CampaignId;
public string Extra_comments;
public string meco_Paybackno;
public string contactype;
public string assignto;
public string meco_maritalstatus;
public string meco_clienttype;
public string meco_photo;
public int meco_homeclubtenantid;
public string meco_homeclubtenantname;
public bool IsCorporate;
public string meco_taxnumber;
    }

/// <summary>
/// Member_Search
/// </summary>
public class Member_Search
{
    /// <summary>
    /// Ids are long here, while MemberCommon_Entity uses int, so copying back to the entity narrows
    /// the value.
    /// </summary>
    public long meco_commonid { get; set; }
    public long meco_companyid { get; set; }
    public long meco_tenantid { get; set; }
    public string meco_nameoforg { get; set; }
    public string meco_firstname { get; set; }
    public string meco_lastname { get; set; }
    public string meco_middlename { get; set; }
    public string meco_photo { get; set; }
    public string meco_emailaddress { get; set; }
    /// <summary>
    /// The phone and fax numbers are ulong, so they default to 0 and must be non-negative. Any
    /// leading zeros or plus sign from a text number are lost in conversion.
    /// </summary>
    public ulong meco_mobileno { get; set; }
    public ulong meco_secondmobileno { get; set; }
    public ulong meco_officetelno { get; set; }
    public ulong meco_fax { get; set; }
    public ulong meco_homeno { get; set; }
    public ulong meco_secondlandlineno { get; set; }
    public long meco_homeclubtenantid { get; set; }
    public string meco_status { get; set; }
    public string meco_nationality { get; set; }
    public string meco_enrollmentkey { get; set; }
    /// <summary>
    /// Unlike meco_enrollmentkey_New in the entity, which is a nullable int, this is a non-nullable
    /// ulong, so an unset key reads as 0.
    /// </summary>
    public ulong meco_enrollmentkey_new { get; set; }
    public string meco_type { get; set; }
    public string meco_addrlocation { get; set; }
    public string meco_nationalid { get; set; }
    public string meco_homeclubtenantname { get; set; }
}
}
