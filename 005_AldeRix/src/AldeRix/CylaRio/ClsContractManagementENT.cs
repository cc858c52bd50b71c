/*
 * Plain data holders and constant tables for member contracts, bank response decoding, previous
 * bills and contract cancellation. None of the types has any behaviour beyond auto-properties,
 * public fields or constants. A ClsContractManagementENT record can carry its own list of
 * bankresponsecode entries and an array of PrevBill periods, so one object travels with its
 * related rows. Bank file reason codes have two shapes: SABankFileResponse uses nested
 * string-keyed dictionaries, while BankFile_HQ uses lists of recordtype and reasoncode objects,
 * and reasoncode reuses recordtype for its reasons. The static classes nested in Enums group
 * string and integer constants by table and column, so callers compare against one shared value.
 */
using System;
using System.Collections.Generic;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// One member contract row with its keys, occurrence counts, pricing and price-adjustment
    /// choices, contract dates, billing cycle and next installment. An unset id or count reads as 0
    /// and an unset date reads as DateTime.MinValue. Strings and the two collections stay null
    /// until assigned.
    /// </summary>
    public class ClsContractManagementENT
    {
        public int MemberContractid { get; set; }
        public int Contractid { get; set; }
        public int Tenantid { get; set; }
        public int ProductId { get; set; }
        public int MemberId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// TotalOccurance and CommittedOccurance are independent ints, and nothing here keeps the
        /// committed count at or below the total.
        /// </summary>
        public int TotalOccurance { get; set; }
        public int CommittedOccurance { get; set; }
        /// <summary>
        /// ContractPrice is text rather than a number, so it has to be parsed before any
        /// arithmetic, unlike the decimal AdjustPriceValue below.
        /// </summary>
        public string ContractPrice { get; set; }
        public string AfterContractOption { get; set; }
        public int RenewalContractId { get; set; }
        public string AdjusementType { get; set; }
        public string AdjustPriceOption { get; set; }
        public decimal AdjustPriceValue { get; set; }
        public DateTime ContractStartDate { get; set; }
        public DateTime ContractEndDate { get; set; }
        /// <summary>
        /// TerminateOnline is a 16-bit integer rather than a bool, so it can hold any short value
        /// and not just 0 or 1.
        /// </summary>
        public Int16 TerminateOnline { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int Member_TokenId { get; set; }
        public string ProductType { get; set; }
        public int MasterContractId { get; set; }
        public int RenewalMasterContractId { get; set; }
        public int Min_Installment_No { get; set; }
        public string Min_Contract_Period { get; set; }
        public int PercentageOf_Days_ForInstallment { get; set; }
        public int AddtitionalPaymentId { get; set; }
        public int Min_ContractTermination_Days {get;set;}
        public string BillingcycleDate { get; set; }
        public int BillingCycleMasterID { get; set; }
        public DateTime NextInstallmentDate { get; set; }
        public decimal NextInstallmentAmt { get; set; }
        /// <summary>
        /// The list can grow after it is assigned, while the PrevBill array keeps the length it had
        /// when set.
        /// </summary>
        public List<bankresponsecode> response { get; set; }
        public PrevBill[] prevbill { get; set; }
        public string contractgroupguid { get; set; }
        public string Razorpay_planid { get; set; }
    }

    /// <summary>
    /// One bank response entry held as four strings, collected in
    /// ClsContractManagementENT.response.
    /// </summary>
    public class  bankresponsecode
    {
         public string code { get; set; }
        public string name { get; set; }
        public string status { get; set; }
        public string description { get; set; }

    }
    /// <summary>
    /// Two-level lookup: recordtype maps a key straight to a string, and reasoncode maps an outer
    /// key to a further string-to-string dictionary, read as reasoncode[outer][inner]. Reading a
    /// missing key through the indexer throws KeyNotFoundException, while TryGetValue returns false
    /// instead.
    /// </summary>
    public class SABankFileResponse
    {
        public Dictionary<string, string> recordtype { get; set; }
        public Dictionary<string, Dictionary<string, string>> reasoncode { get; set; }
    }

    /// <summary>
    /// The list form of the bank file codes. Finding an entry means scanning a list, and a
    /// duplicate Code is kept because nothing checks for uniqueness.
    /// </summary>
    public class BankFile_HQ
    {
        public List<recordtype> recordtype { get; set; }
        public List<reasoncode> reasoncode { get; set; }
    }
    /// <summary>
    /// A Code and Reason pair, used directly in BankFile_HQ.recordtype and as the elements of
    /// reasoncode.Reason.
    /// </summary>
    public class recordtype 
    {
        public string Code { get; set; }
        public string Reason { get; set; }
    }
    /// <summary>
    /// Ties one RecordType string to the list of code and reason pairs that belong to it.
    /// </summary>
    public class reasoncode
    {
        public string RecordType { get; set; }
        public List<recordtype> Reason { get; set; }
    }
   /// <summary>
   /// One earlier billing period with its amount and discount. Nothing here checks that StartDate
   /// comes before EndDate or that DiscountPercent stays within 0 to 100.
   /// </summary>
   public class PrevBill
    {
        public decimal Amount{get;set;}
        public DateTime StartDate{get;set;}
        public DateTime EndDate{get;set;}
        public decimal DiscountPercent{get;set;}
        public string DiscountReason{get;set;}
    }
    /// <summary>
    /// Unlike the other types here, these members are public fields rather than properties, so code
    /// that reflects over properties alone will not see them.
    /// </summary>
    public class cancelcontract
    {
        public int Memberid;
        public int MemberContractId;
        public int CompanyId;
        public DateTime CurrentDate;
        public string ContractCurrentStatus;
    }

    /// <summary>
    /// This is a non-static class with an empty public constructor. Its nested static classes are
    /// reached as Enums.Outer.Inner.Name without needing an instance.
    /// </summary>
    public class Enums
    {
        public Enums()
        {

        }
        public static class MemberProductInfo
        {
            /// <summary>
            /// Integer status codes from 0 to 9, each distinct. As const values they are copied
            /// into calling assemblies at compile time, so changing one requires those callers to
            /// be rebuilt.
            /// </summary>
            public static class Mepi_Status
            {
                public const int in_active = 0;
                public const int active = 1;
                public const int transfered = 2;
                public const int freezed = 3;
                public const int upgraded = 4;
                public const int expired = 5;
                public const int suspended = 6;
                public const int cancelled = 7;
                public const int erroneous = 8;
                public const int terminated = 9;

            }

        }

        /// <summary>
        /// Lowercase string values. Comparing strings with == in C# is ordinal and case-sensitive,
        /// so stored values must match this text exactly.
        /// </summary>
        public static class TblWorkFlowRequestLog
        {
            public static class Status
            {
                public const string billed = "billed";
                public const string pending = "pending";
                public const string none = "none";
            }

            public static class RequestType
            {
                public const string posbilling = "posbilling";
                public const string refund = "refund";
                public const string balancepayment = "balancepayment";
                public const string none = "none";
            }
        }

        /// <summary>
        /// Same three values as TblWorkFlowRequestLog.Status but declared separately, so editing
        /// one set leaves the other unchanged.
        /// </summary>
        public static class TblWorkflowRequestLog_Link
        {
            public static class Status
            {
                public const string billed = "billed";
                public const string pending = "pending";
                public const string none = "none";
            }
        }

        public static class TblWorkflowRequests
        {
            public static class ApprovalType
            {
                public const string all = "all";
                public const string any = "any";
                public const string order = "order";
                public const string none = "none";
            }

            public static class RequestStatus
            {
                public const string pending = "pending";
                public const string approved = "approved";
                public const string rejected = "rejected";
            }

            /// <summary>
            /// Contractpaylink has mixed case in its name but stores the all-lowercase text
            /// "contractpaylink".
            /// </summary>
            public static class RequestType
            {
                public const string createquote = "createquote";
                public const string posbilling = "posbilling";
                public const string refund = "refund";
                public const string balancepayment = "balancepayment";
                public const string Contractpaylink = "contractpaylink";
                public const string none = "none";
            }

            /// <summary>
            /// Adds full and partial to the billed, pending and none values used elsewhere.
            /// </summary>
            public static class Status
            {
                public const string billed = "billed";
                public const string pending = "pending";
                public const string full = "full";
                public const string partial = "partial";
                public const string none = "none";
            }
        }

        public static class BillingPayment
        {
            /// <summary>
            /// Several stored values contain a space, such as "Credit Card", and their member names
            /// use an underscore in its place.
            /// </summary>
            public static class Bipy_PaymentType
            {
                public const string Cash = "Cash";
                public const string Credit_Card = "Credit Card";
                public const string Cheque = "Cheque";
                public const string Debit_Card = "Debit Card";
                public const string RTGS = "RTGS";
                public const string Prepaid = "Prepaid";
                public const string Gift_Voucher = "Gift Voucher";
                public const string Cash_Recurring = "Cash Recurring";
                public const string NEFT = "NEFT";
                public const string CC_Recurring = "CC Recurring";
                public const string ECS = "ECS";
                public const string Bank_Transfer = "Bank Transfer";
                public const string Payment_Link = "Payment Link";
            }

            public static class Bipy_ChequeStatus
            {
                public const string Cash = "Cash";  //  The payment was made in cash, the payment status do not apply
                public const string Return_To_Customer = "Return To Customer"; // Never cashed, the cheque was  returned to the customer.
                public const string Pending = "Pending";  //Lodged for clearance, waiting for the bank result
                public const string Cleared = "Cleared";  // Cheque deposited and cleared by the bank
                public const string Bounced = "Bounced";  // Cheque deposited but not honoured by the bank
            }
        }

        public static class SMSTemplateMaster
        {
            /// <summary>
            /// Template names as display text. Every name in emtp_Template_Name below also appears
            /// here with identical text.
            /// </summary>
            public static class smtp_Template_Name
            {

                public const string Bill_Cancellation = "Bill Cancellation";

                public const string Receipt_Cancellation = "Receipt Cancellation";

                public const string Cheque_Bounce = "Cheque Bounce";

                public const string CC_Recurring_Bounce = "CC Recurring Bounce";

                public const string ECS_Bounce = "ECS Bounce";

                public const string Charge_Bill = "Charge Bill";

                public const string Freeze_Creation = "Freeze Creation";

                public const string Freeze_Update = "Freeze Update";

                public const string Bill = "Bill";

                public const string Bill_Payment_URL = "Bill Payment URL";

                public const string Balance_Payment_URL = "Balance Payment URL";

                public const string Membership_Expiry_Date_Change = "Membership Expiry Date Change";

                public const string Appointment_Creation = "Appointment Creation";
                public const string Appointment_Update = "Appointment Update";
                public const string Appointment_Status_Update = "Appointment Status Update";
                public const string Appointment_Creation_For_ApptWith = "Appointment Creation For ApptWith";
                /// <summary>
                /// This value uses a lowercase "removed", while its neighbours capitalise the verb,
                /// so a case-sensitive match needs this exact casing.
                /// </summary>
                public const string Appointment_Removed_For_ApptWith = "Appointment removed For ApptWith";
                public const string Appointment_Cancelled_For_ApptWith = "Appointment Cancelled For ApptWith";
                public const string Class_Creation = "Class Creation";
                public const string Class_Update = "Class Update";
                public const string Class_Client_Added = "Class Client Added";
                public const string Class_Client_Removed = "Class Client Removed";
                public const string Class_Creation_For_ApptWith = "Class Creation For ApptWith";
                public const string Class_Removed_For_ApptWith = "Class Removed For ApptWith";
                public const string Class_Cancelled_For_ApptWith = "Class Cancelled For ApptWith";
                public const string Membership_Activation_Date_Change = "Membership Activation Date Change";
                public const string Receipt = "Receipt";
            }
        }
        public static class EmailTemplateMaster
        {
            /// <summary>
            /// Seven email template names, each identical in text to the SMS template of the same
            /// member name.
            /// </summary>
            public static class emtp_Template_Name
            {

                public const string Bill_Cancellation = "Bill Cancellation";

                public const string Receipt_Cancellation = "Receipt Cancellation";

                public const string Cheque_Bounce = "Cheque Bounce";

                public const string CC_Recurring_Bounce = "CC Recurring Bounce";

                public const string ECS_Bounce = "ECS Bounce";

                public const string Bill_Payment_URL = "Bill Payment URL";

                public const string Balance_Payment_URL = "Balance Payment URL";

            }
        }

        /// <summary>
        /// Three lowercase source values, compared as exact strings.
        /// </summary>
        public static class LandingSource
        {
            public const string webapp = "webapp";
            public const string sms = "sms";
            public const string mobileapp = "mobileapp";
        }
    }
    /// <summary>
    /// These are static readonly fields rather than const, so their values are read at run time
    /// from this assembly. That also means they cannot appear in switch case labels or attribute
    /// arguments, which require constants.
    /// </summary>
    public static class Upgrade_Type
    {
        public static readonly string ADJUSTMENT = "adjustment";
        public static readonly string STANDARD = "standard";
    }
}
