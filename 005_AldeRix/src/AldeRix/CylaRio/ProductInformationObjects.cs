/*
 * Defines the JSON shapes for clubs, club search requests, staff and member profiles, agreements
 * and member usage, plus the static endpoint addresses and token held in ATFEnt. Every type is a
 * plain class with public fields. JavaScriptSerializer reads and writes public fields by name, so
 * each field name as declared is the JSON key. Nested resources such as address, coordinates,
 * goals, contracts and members are written as nested JSON objects under their owner. ATClub,
 * ATClubReq, ClubResource, AgreementResource and VendorAgreementResource each have the same
 * toJsonString method, which serializes the whole instance with a new serializer. Apart from
 * ATFEnt's static fields, no state is shared between objects.
 */
using System;
using System.Web.Script.Serialization;
namespace AldeRix.CylaRio
{
    /// <summary>
    /// Settings live in public static fields that are not readonly. Any code can reassign them, and
    /// the new value is seen by every later reader in the same application domain.
    /// </summary>
    public class ATFEnt
    {
        public ATFEnt()
        {

        }
        public static string tokengen = "https://api.clubvendor.example/token";                    //Oauth Token
        /// <summary>
        /// The club, agreement and member addresses end in a slash, so an identifier or path
        /// segment can be joined straight on. The agreement post address has no trailing slash.
        /// </summary>
        public static string clubGet = "https://api.clubvendor.example/vendors/";                  //Club Get
        public static string agreementGet = "https://api.clubvendor.example/clubs/";               //Agreement Get
        public static string updateagreement = "https://api.clubvendor.example/vendoragreement";   //Agreement Post
        public static string memberGet = "https://api.clubvendor.example/members/";                //Member Get
        public static string SEBApiToken = "YOUR_API_TOKEN";                  // Api Token
    }
    /// <summary>
    /// The lower-case, underscored field names match the keys of an OAuth 2.0 token response. Every
    /// value, expires_in included, is held as a string, so any expiry arithmetic must parse it
    /// first.
    /// </summary>
    public class EntToken
    {
        public string access_token;
        public string token_type;
        public string expires_in;
        public string refresh_token;
        public string issued;
        public string expires;
    }

    /// <summary>
    /// Vendor-level fields are lower-case while ClubStatus, StatementFee and ClubGuid are
    /// Pascal-case. The serializer writes each name exactly as declared, so renaming a field
    /// changes its JSON key.
    /// </summary>
    public class ATClub
    {
        public long billingNumber;
        public string afNumber;
        public string clubName;
        public AddressResource address;
        /// <summary>
        /// ClubStatus and StatementFee are value types, so an unset value is written as 0, not
        /// null.
        /// </summary>
        public short ClubStatus;
        public decimal StatementFee;
        public string ClubGuid;
        /// <summary>
        /// Serializes this club and its nested address, which is written as null when unset, into
        /// one JSON string. A new JavaScriptSerializer is built on each call, so calls share no
        /// serializer state. The catch passes any serializer exception, such as one for going past
        /// its default length or recursion limits, back to the caller. The finally clears the local
        /// reference whether or not serialization succeeded.
        /// </summary>
        public string toJsonString()
        {
            //get in JOSN string format.
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try
            {
                return jsSerializer.Serialize(this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                jsSerializer = null;
            }
        }
    }
    public class AddressResource
    {
        public string city;
        public string stateProvince;
        public string postCode;
        public string address;
        public string address2;
        public string country;
    }



    #region ClubGetRequest
    /// <summary>
    /// Query values for a club search. Nullable flags let IsMetric and IsDeleted stay unset, and an
    /// unset flag serializes as null instead of false. Location, date and time-zone values are
    /// plain strings in whatever format the caller supplies.
    /// </summary>
    public class ATClubReq
    {
        public string LatLong;
        public bool? IsMetric;
        public string State;
        public string VendorId;
        public string NameSearch;
        public string UpdatedSinceDate;
        public bool? IsDeleted;
        public string TimeZone;
        public string City;
        /// <summary>
        /// Page and PageSize are non-nullable longs, so a request built without setting them
        /// carries 0 for both.
        /// </summary>
        public long Page;
        public long PageSize;
        public string Sort;
        public string SortDirection;
        public string Expand;
        public string Exclude;
        /// <summary>
        /// Works the same way as ATClub.toJsonString. Unset string filters stay in the output as
        /// keys with null values; they are not dropped.
        /// </summary>
        public string toJsonString()
        {
            //get in JOSN string format.
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try
            {
                return jsSerializer.Serialize(this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                jsSerializer = null;
            }
        }
    }
    #endregion

    #region Common
    /// <summary>
    /// The //Optional notes hold only for reference and nullable members. LastHeartbeat is a long
    /// and always appears in serialized output, as 0 when never set.
    /// </summary>
    public class ClubResource
    {
        public string ClubGuid;             //Optional
        public string AfNumber;             //Optional
        public string BillingNumber;        //Optional
        public string Name;                 //Optional
        public string Differentiator;       //Optional
        public string PhoneNumber;          //Optional
        public string Email;                //Optional
        public long LastHeartbeat;          //Optional
        public string WebsiteUrl;           //Optional
        public bool? ShouldBeExcludedFromMaps;          //Optional
        public string PassUrl;             //Optional
        public string C2i;                //Optional
        public bool? ClubPurple;            //Optional
        public string ClubFacebookLink;            //Optional
        public string ClubTwitterLink;              //Optional
        public string Updated;              //Optional
        public string OpeningDate;          //Optional
        public bool? IsDeleted;             //Optional
        public bool? HasClubConnectPremium;         //Optional
        public bool? IsAlloyClub;           //Optional
        public string Id;                   //Optional
        public AddressResource Address;   //Optional
        public CoordinatesResource Coordinates;    //Optional
        public ClubStatusResource Status;          //Optional
        /// <summary>
        /// Settings is the only collection created on construction. A new instance therefore
        /// serializes it as an empty object, while Staff, Images, ClubLinks and Offers serialize as
        /// null until assigned. Dictionary keys become JSON property names.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Settings = new System.Collections.Generic.Dictionary<string, string>();
        public ClubAmenitiesResource Amenities;      //Optional
        /// <summary>
        /// Staff entries refer back to clubs through HomeClub and Clubs. If such a reference
        /// reaches this same instance, the object graph is circular and JavaScriptSerializer throws
        /// when toJsonString walks it.
        /// </summary>
        public System.Collections.Generic.List<StaffResource> Staff;        //Optional
        public System.Collections.Generic.List<NamedLinkResource> Images;   //Optional   
        public System.Collections.Generic.List<NamedLinkResource> ClubLinks;   //Optional
        public System.Collections.Generic.List<ClubOfferResource> Offers;      //Optional
        /// <summary>
        /// Serializes the full club graph: address, coordinates, status, settings, amenities, staff
        /// with their own nested profiles, images, links and offers. Output size grows with
        /// everything attached, and a large or deep graph can reach the serializer's limits. The
        /// resulting exception is rethrown to the caller.
        /// </summary>
        public string toJsonString()
        {
            //get in JOSN string format.
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try
            {
                return jsSerializer.Serialize(this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                jsSerializer = null;
            }
        }

    }

    /// <summary>
    /// Latitude and Longitude are decimals and can't be null, so an unset position serializes as 0,
    /// 0.
    /// </summary>
    public class CoordinatesResource
    {
        public decimal Latitude;
        public decimal Longitude;
    }

    /// <summary>
    /// A numeric status code held as a byte, so limited to 0 through 255, next to its text
    /// description.
    /// </summary>
    public class ClubStatusResource
    {
        public byte Id;
        public string Description;
    }

    public class CustomAmenitiesResource
    {
        public byte Type;
        public string Description;
    }

    #region StaffResource
    /// <summary>
    /// Staff profile. Bio through Clubs are staff-only fields; the rest repeat PersonResource's
    /// fields as separate declarations, not through inheritance, so a field added to one class does
    /// not appear in the other.
    /// </summary>
    public class StaffResource
    {
        public string Bio;              //Optional
        public string Name;             //Optional
        public string PhotoUrl;         //Optional
        public string Type;             //Optional
        /// <summary>
        /// HomeClub holds a full ClubResource, while Club holds only the short ClubSummaryResource.
        /// The two are independent and may both be set.
        /// </summary>
        public ClubResource HomeClub;         //Optional
        /// <summary>
        /// Rating, Height, UserId, StubUserId and Id are non-nullable, so despite //Optional they
        /// serialize as 0 when unset.
        /// </summary>
        public decimal Rating;          //Optional
        public System.Collections.Generic.List<ExpertiseResource> Expertise;  //Optional
        public System.Collections.Generic.List<ClubResource> Clubs;           //Optional
        public ClubSummaryResource Club;      //Optional
        public long UserId;             //Optional
        public string Username;         //Optional
        public string FirstName;        //Optional
        public string MiddleInitial;    //Optional
        public string Email;            //Optional
        public string Password;         //Optional
        public bool? IsDeleted;         //Optional
        public string Created;          //Optional
        public string Updated;          //Optional
        public string UserType;         //Optional
        public bool? HasPhoto;          //Optional
        public string PersonPhoto;      //Optional
        public string FullName;         //Optional
        public UserStatsSummaryResource StatsSummary;     //Optional
        public decimal Height;          //Optional
        public UserMeasurementSummaryResource Measurements;   //Optional
        public GoalResource Goals;      //Optional
        public AutoGoalCollectionResource AutoGoals;  //Optional
        public UserUnitsResource Units;   //Optional
        public LeadInfoResource DigitalLeadInfo;    //Optional
        public string DateOfBirth;      //Optional
        public bool? IsMale;            //Optional
        public string Timezone;         //Optional
        public bool? IsStub;            //Optional
        public bool? HasMmfMvp;         //Optional
        public long StubUserId;         //Optional
        public long Id;                 //Optional
        public string Guid;             //Optional
        public string LastName;         //Optional
    }
    /// <summary>
    /// Short club reference with only id, AfNumber and name. Staff and people use it where the full
    /// ClubResource would pull in a whole nested graph.
    /// </summary>
    public class ClubSummaryResource
    {
        public string Id;
        public string AfNumber;
        public string Name;
    }
    public class ExpertiseResource
    {
        public string Id;
        public string Name;
        public string CostDesc;
    }
    /// <summary>
    /// Groups one UnitsResource per measure: distance, energy, weight and body. Each carries its
    /// own label and decimal conversion factor.
    /// </summary>
    public class UserUnitsResource
    {
        public long UserUnitsID;
        public UnitsResource DistanceUnits;
        public UnitsResource EnergyUnits;
        public UnitsResource WeightUnits;
        public UnitsResource BodyUnits;
    }
    public class UnitsResource
    {
        public long UnitsID;
        public UnitsTypeResource UnitsType;
        public string Label;
        public decimal Conversion;
    }
    public class UnitsTypeResource
    {
        public long UnitsTypeID;
        public string Name;
    }
    public class LeadInfoResource
    {
        public string SocialMediaUid;
        public string DigitalSource;
    }
    /// <summary>
    /// Auto goals keyed by string, each with its own history, plus an aggregate history across all
    /// of them. The dictionary keys become JSON property names when serialized.
    /// </summary>
    public class AutoGoalCollectionResource
    {
        public long UserId;
        public System.Collections.Generic.Dictionary<string, AutoGoalResource> AutoGoals;
        public System.Collections.Generic.List<AutoGoalHistoryResource> AggregateHistory;
    }
    public class AutoGoalResource
    {
        public long Label;
        public System.Collections.Generic.List<AutoGoalHistoryResource> History;
    }
    /// <summary>
    /// CumulativeValue and PercentComplete are stored values. Nothing in this class computes them
    /// from Goal and Value.
    /// </summary>
    public class AutoGoalHistoryResource
    {
        public decimal Goal;
        public decimal Value;
        public string Date;
        public decimal CumulativeValue;
        public decimal PercentComplete;
        public string Status;
        public AutoGoalGoneGreenResource Streaking;
    }
    public class AutoGoalGoneGreenResource
    {
        public string Label;
        public decimal Goal;
        public decimal Value;
        public string Date;
    }
    public class GoalResource
    {
        public long UserId;
        public DailyGoalResource Daily;
        public OverallGoalResource Overall;
        public System.Collections.Generic.List<MeasurementGoalResource> MeasurementGoals;
    }
    public class DailyGoalResource
    {
        public long UserId;
        public long Id;
        public string DateSet;
        public DailyGoalTypeResource Type;
        public decimal Goal;
        public decimal CurrentValue;
        public string Label;
        public decimal CurrentPercent;
        public System.Collections.Generic.List<DailyGoalHistoryResource> Last7Days;
    }
    /// <summary>
    /// Id is an enum, and JavaScriptSerializer writes an enum as its underlying number, not its
    /// name. MeasurementGoalTypeResource.Id is serialized the same way.
    /// </summary>
    public class DailyGoalTypeResource
    {
        public string Name;
        public bool? IsWeekly;
        public DailyGoalTypes Id;
    }
    public class DailyGoalHistoryResource
    {
        public decimal Goal;
        public decimal Value;
        public string Date;
        public long GoalId;
        public decimal PercentAchieved;
    }
    /// <summary>
    /// Goal here is a string, whereas the daily and measurement goals hold a decimal target.
    /// </summary>
    public class OverallGoalResource
    {
        public long UserId;
        public long Id;
        public string DateSet;
        public string Goal;
        public string GoalDate;
        public bool? IsComplete;
        public decimal CurrentPercent;
    }
    public class MeasurementGoalResource
    {
        public long UserId;
        public long Id;
        public decimal Goal;
        public string Name;
        public MeasurementGoalTypeResource Type;
        public decimal CurrentValue;
        public decimal StartingValue;
        public string GoalDate;
        public string DateSet;
        public string UpdateDate;
        public decimal CurrentPercentValue;
        public decimal CurrentPercentTime;
    }
    public class MeasurementGoalTypeResource
    {
        public MeasurementGoalTypes Id;
        public string Name;
    }
    public class UserMeasurementSummaryResource
    {
        public decimal Height;
        public decimal Weight;
        public decimal BodyFat;
        public decimal WaistSize;
        public string RecordDate;
    }
    /// <summary>
    /// Counters and goals are non-nullable numbers that default to 0. Timestamps such as LastVisit
    /// and LastWorkout are strings whose format is not checked here.
    /// </summary>
    public class UserStatsSummaryResource
    {
        public long Steps;
        public long StepsGoal;
        public decimal EnergyBurnt;
        public decimal EnergyBurnedGoal;
        public decimal EnergyEaten;
        public decimal Distance;
        public decimal DistanceGoal;
        public long ActiveTime;
        public long ActiveTimeGoal;
        public string JournalDate;
        public long TotalChatSentLast30Days;
        public long TotalChatReadLast30Days;
        public long TotalChatSentToday;
        public long TotalChatReadToday;
        public long UnreadChat;
        public long NewNotifications;
        public long NewFriendRequests;
        public string LastVisit;
        public long GymVisits;
        public long GymVisitsGoal;
        public string LastChatSent;
        public string LastChatRead;
        public string LastChatReceived;
        public string LastActivity;
        public string LastWorkout;
        public string LastFitnessDeviceActivity;
        public string LastFitnessDataReceived;
        public string LastAfaInteraction;
        public long AfaInteractions;
        public RetentionScoreResource RetentionScore;
        public long GoalsMet;
        public bool? IsNewMember;
    }
    /// <summary>
    /// Each activity has a Count and a Value field. TotalRetentionScore is stored alongside them,
    /// not summed from them in this class. RecordDate and IsNew are typed as long.
    /// </summary>
    public class RetentionScoreResource
    {
        public long TotalRetentionScore;
        public long MemberUsageCount;
        public long MemberUsageValue;
        public long FollowupCount;
        public long FollowupValue;
        public long SmallGroupTrainingCount;
        public long SmallGroupTrainingValue;
        public long AutomatedTrackingCount;
        public long AutomatedTrackingValue;
        public long ManualTrackingCount;
        public long ManualTrackingValue;
        public long ChatReadCount;
        public long ChatReadValue;
        public long CompletedGroupTraining;
        public long CompletedGroupValue;
        public long AppointmentCount;
        public long AppointmentValue;
        public long PersonalTrainingCount;
        public long PersonalTrainingValue;
        public long RecordDate;
        public long IsNew;
        public long EmailCount;
        public long CallCount;
        public long TaskCount;
        public long AutomatedCommunicationCount;
        public long TotalAutomatedCommunicationCount;
        public long AutomatedCommunicationValue;
        public RetentionScoreAggregatesResource Aggregates;

    }
    /// <summary>
    /// MovingAverages maps string keys to string values, so any numeric averages must be parsed by
    /// the reader.
    /// </summary>
    public class RetentionScoreAggregatesResource
    {
        public string Trend;
        public System.Collections.Generic.Dictionary<string, string> MovingAverages;
        public decimal AveragePercentageChange;
    }
    public class NamedLinkResource
    {
        public string Name;
        public string Href;
    }
    public class ClubOfferResource
    {
        public string Title;
        public string Description;
        public string Validity;
    }
    /// <summary>
    /// Contracts stays null until assigned and then serializes as null.
    /// </summary>
    public class AgreementResource
    {
        public long AgreementID;
        public string AgreementGuid;
        public string Color;
        public string StatusMessage;
        public System.Collections.Generic.List<ContractResource> Contracts;
        public string Updated;
        public string PaymentMode;
        /// <summary>
        /// Works the same way as the other toJsonString methods. Each contract's sales person is a
        /// full PersonResource, so the output includes that person's nested stats, goals and units
        /// whenever they are set.
        /// </summary>
        public string toJsonString()
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try
            {
                return jsSerializer.Serialize(this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                jsSerializer = null;
            }
        }
    }
    /// <summary>
    /// Status and ContractStatus, and likewise Type and ContractType, are independent fields.
    /// Nothing keeps Status equal to ContractStatus.Id, so code that sets one of a pair must also
    /// set the other.
    /// </summary>
    public class ContractResource
    {
        public long Id;
        public ContractStatuses Status;
        public ContractStatusesResource ContractStatus;
        public ContractTypes Type;
        public ContractTypesResource ContractType;
        public long Version;
        public string StartDate;
        public string EndDate;
        public string SignDate;
        public string SaleDate;
        public PersonResource SalesPerson;
        /// <summary>
        /// DownPayment and MonthlyDues are non-nullable decimals. An unset amount serializes as 0,
        /// the same as a real zero.
        /// </summary>
        public decimal DownPayment;
        public decimal MonthlyDues;
        public bool? IsAutoRenew;
        public string Number;
        public long ClubID;
    }
    public class ContractStatusesResource
    {
        public string Name;
        public ContractStatuses Id;
    }
    public class DoorResource
    {
        public long Id;
        public bool? IsTanning;
    }
    public class ContractTypesResource
    {
        public string Name;
        public ContractTypes Id;
    }

    #endregion

    #endregion

    #region Agreement
    /// <summary>
    /// Agreement with a primary Member, SecondaryMembers, and contracts that each carry a list of
    /// fees. Money fields are non-nullable decimals, so unset amounts appear as 0 and can't be told
    /// apart from real zero balances. Every date is a string.
    /// </summary>
    public class VendorAgreementResource
    {
        public string AgreementGuid;
        public string ClubGuid;
        public string Color;
        public string StatusMessage1;
        public string StatusMessage2;
        public string StatusMessage3;
        public string VendorSyncDate;
        public System.Collections.Generic.List<VendorContract> Contracts;
        public VendorMember Member;
        public System.Collections.Generic.List<VendorMember> SecondaryMembers;
        public string AgreementTerm;
        public decimal AmountCollected;
        public decimal BalanceDue;
        public decimal CancelAmount;
        public long DaysPastDue;
        public decimal DownPaymentTotal;
        public decimal LastPaymentAmount;
        public string LastPaymentDate;
        public string NextDraftDate;
        public decimal NextPaymentAmount;
        public decimal PastDueAmount;
        public decimal Value;
        public decimal ValueRemaining;
        public decimal WriteOffAmount;
        public string WriteOffDate;
        public string FreezeType;
        public string FreezeStartDate;
        public string FreezeEndDate;
        public string MasterAgreement;
        public string PaymentToken;
        public string PaymentMethodType;
        public string PaymentMethodSubType;
        /// <summary>
        /// Expiration month and year are separate longs that default to 0. Nothing here limits the
        /// month to 1 through 12.
        /// </summary>
        public long PaymentMethodExpirationMonth;
        public long PaymentMethodExpirationYear;
        public string PaymentMethodAccountNumberLast4;
        public string CollectionAgency;
        public bool? SendToCollections;
        public string AutoRenewType;
        public long RenewPayCount;
        public string RenewalDate;
        public decimal RenewalAmt;
        public decimal RenewalCouponAmt;
        public long RenewalDueDay;
        public string RenewalFrequency;
        public string Number;
        /// <summary>
        /// Serializes the agreement with its primary member, secondary members, contracts and their
        /// fees nested inside. Any list that was never assigned is written as null.
        /// </summary>
        public string toJsonString()
        {
            //get in JOSN string format.
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try
            {
                return jsSerializer.Serialize(this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                jsSerializer = null;
            }
        }
    }
    public class VendorContract
    {
        public string Status;
        public string BeginDate;
        public string ContractGuid;
        public string ContractClass;
        public string ContractType;
        /// <summary>
        /// DueDay, PayCount and Term are longs that default to 0. This class does not check them
        /// against the contract's begin and end dates.
        /// </summary>
        public long DueDay;
        public string EndDate;
        public System.Collections.Generic.List<VendorFee> Fees;
        public string FirstPaymentDate;
        public string Frequency;
        public decimal PayAmount;
        public decimal PayAmountCoupon;
        public long PayCount;
        public bool? RenewToOpen;
        public string SignDate;
        public long Term;
    }

    public class VendorFee
    {
        public string FeeGuid;
        public decimal Amount;
        public string FeeType;
        public string Frequency;
        public string BeginDate;
    }
    /// <summary>
    /// IsPrimary is nullable, so a member may be flagged neither primary nor secondary.
    /// MbrContracts is a list of plain strings.
    /// </summary>
    public class VendorMember
    {
        public string MemberGuid;
        public string Status;
        public string MembershipType;
        public string FirstName;
        public string MiddleInitial;
        public string LastName;
        public string KeyFob;
        public string Number;
        public string Address1;
        public string Address2;
        public string City;
        public string State;
        public string Country;
        public string ZipCode;
        public string DateOfBirth;
        public string Gender;
        public string Employer;
        public string Occupation;
        public string Email;
        public string EmergencyContact;
        public string EmergencyPhone;
        public string EmergencyPhoneExt;
        public string EmergencyComment;
        public string HomePhone;
        public string HomePhoneExt;
        public string MobilePhone;
        public string WorkPhone;
        public string WorkPhoneExt;
        public System.Collections.Generic.List<string> MbrContracts;
        public bool? IsPrimary;
    }
    #endregion

    #region Member
    /// <summary>
    /// Holds both the full Member and a separate MemberId. Neither is kept in step with the other
    /// here.
    /// </summary>
    public class UsageResource
    {
        public string Date;
        public ClubResource Club;
        public PersonResource Member;
        public long MemberId;
        public DoorResource Door;
        public string Id;
    }

    #region PersonResource
    public class PersonResource
    {
        public ClubSummaryResource Club;      //Optional
        public long UserId;             //Optional
        public string Username;         //Optional
        public string FirstName;        //Optional
        public string MiddleInitial;    //Optional
        public string Email;            //Optional
        public string Password;         //Optional
        public bool? IsDeleted;         //Optional
        public string Created;          //Optional
        public string Updated;          //Optional
        public string UserType;         //Optional
        public bool? HasPhoto;          //Optional
        public string PersonPhoto;      //Optional
        public string FullName;         //Optional
        public UserStatsSummaryResource StatsSummary;     //Optional
        public decimal Height;          //Optional
        public UserMeasurementSummaryResource Measurements;   //Optional
        public GoalResource Goals;      //Optional
        public AutoGoalCollectionResource AutoGoals;  //Optional
        public UserUnitsResource Units;   //Optional
        public LeadInfoResource DigitalLeadInfo;    //Optional
        public string DateOfBirth;      //Optional
        public bool? IsMale;            //Optional
        public string Timezone;         //Optional
        public bool? IsStub;            //Optional
        public bool? HasMmfMvp;         //Optional
        public long StubUserId;         //Optional
        public long Id;                 //Optional
        public string Guid;             //Optional
        public string LastName;         //Optional
    }

    #endregion

    #region ResourceMemberGet
    /// <summary>
    /// Uses camelCase names and nullable value types, so unlike PersonResource an unset userId, id,
    /// stubUserId or height serializes as null instead of 0. clubId, useClubIdAsKey and
    /// includeInactive have no counterpart in PersonResource.
    /// </summary>
    public class MemberPersonResource
    {
        public string clubId;
        public bool? useClubIdAsKey;
        public bool? includeInactive;
        public long? userId;             //Optional
        public string username;         //Optional
        public string firstName;        //Optional
        public string middleInitial;    //Optional
        public string email;            //Optional
        public string password;         //Optional
        public bool? isDeleted;         //Optional
        public string created;          //Optional
        public string updated;          //Optional
        public string userType;         //Optional
        public bool? hasPhoto;          //Optional
        public string personPhoto;      //Optional
        public string fullName;         //Optional
        public decimal? height;          //Optional
        public string dateOfBirth;      //Optional
        public bool? isMale;            //Optional
        public string timezone;         //Optional
        public bool? isStub;            //Optional
        public bool? hasMmfMvp;         //Optional
        public long? stubUserId;         //Optional
        public long? id;                 //Optional
        public string guid;             //Optional
        public string lastName;         //Optional
        public ClubSummaryResource club;      //Optional
        public MemberResource membershipInfo;   //Optional
        public UserMeasurementSummaryResource measurements;   //Optional
        public UserStatsSummaryResource statsSummary;     //Optional
        public GoalResource goals;      //Optional
        public AutoGoalCollectionResource autoGoals;  //Optional
        public UserUnitsResource units;   //Optional
        public LeadInfoResource digitalLeadInfo;    //Optional
    }

    #endregion

    #endregion
}
