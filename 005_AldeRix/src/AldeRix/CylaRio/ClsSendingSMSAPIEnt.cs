/*
 * Request and response shapes for an SMS service covering one-to-one, one-to-many and many-to-many
 * sends, status checks, balance checks and credit top-ups. Request types carry numbers, text and
 * option flags. Response types wrap a Status and ErrorDescription around a Data member whose shape
 * depends on the call. No type here has any logic, and every bool defaults to false.
 */
using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// MobileNumbers is a single string here, while onetomanysms uses a string array. How several
    /// numbers would be packed into this string is not defined by this class.
    /// </summary>
    public class sendonetoonesms
    {
        public string MobileNumbers { get; set; }

        public string Message { get; set; }

        public string SenderName { get; set; }
    }

    /// <summary>
    /// One Message sent to the numbers in the array. Each option flag stays false unless set.
    /// </summary>
    public class onetomanysms
    {
        public string[] MobileNumbers { get; set; }

        public string Message { get; set; }

        public string SenderName { get; set; }

        public bool RemoveDuplicates { get; set; }

        public string ReferenceName { get; set; }

        public bool ReturnIndividualResponse { get; set; }

        public bool AsynchronousSubmission { get; set; }
    }

    /// <summary>
    /// Each MessageDetails entry pairs its own recipient with its own text, unlike onetomanysms,
    /// which shares one message across all numbers.
    /// </summary>
    public class Manytomanysms
    {
        public MobileNumbers[] MessageDetails { get; set; }
        public string SenderName { get; set; }

        public bool RemoveDuplicates { get; set; }

        public string ReferenceName { get; set; }

        public bool ReturnIndividualResponse { get; set; }

        public bool AsynchronousSubmission { get; set; }
    }

    /// <summary>
    /// The class name matches the string MobileNumbers properties above. This type is the To and
    /// Message pair used by Manytomanysms.
    /// </summary>
    public class MobileNumbers
    {
        public string To { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Data holds one sendonetooneresponse per entry. creditsUsed and the other counts arrive as
    /// strings.
    /// </summary>
    public class sendonetoonesmsresponse
    {
        public string Status { get; set; }
        public string ErrorDescription { get; set; }

        public sendonetooneresponse[] Data { get; set; }
    }

    public class sendonetooneresponse
    {
        public string mobileNo { get; set; }
        public string status { get; set; }

        public string details { get; set; }

        public string creditsUsed { get; set; }

        public string msgId { get; set; }
    }


    /// <summary>
    /// Data is a single object here, not an array as in the send response.
    /// </summary>
    public class checkonetooneresponse
    {
        public string Status { get; set; }

        public singlestatus Data { get; set; }

        public string ErrorDescription { get; set; }
    }

    public class singlestatus
    {
        public string status { get; set; }

        public string mobileNo { get; set; }
    }

    /// <summary>
    /// Wraps an array of bulk results, each carrying a bulkId that the status-check shape also has.
    /// </summary>
    public class onetomanyandmanytomanyresponse
    {
        public string Status { get; set; }
        public string ErrorDescription { get; set; }

        public onetomanyandmanytomany[] Data { get; set; }

    }

    public class checkstatusonetomanyandmanytomanyresponse
    {
        public string Status { get; set; }
        public string ErrorDescription { get; set; }

        public checkstatusonetomanyandmanytomany Data { get; set; }
    }

    public class onetomanyandmanytomany
    {
        public string status { get; set; }

        public string details { get; set; }

        public string bulkId { get; set; }

        public IndividualResponse[] IndividualResponse { get; set; }




    }

    /// <summary>
    /// The property of the same name in onetomanyandmanytomany holds an array of this type. All
    /// fields, including numeric-looking ones, are strings.
    /// </summary>
    public class IndividualResponse
    {
        public string countryId { get; set; }
        public string creditsUsed { get; set; }

        public string details { get; set; }

        public string messageLength { get; set; }

        public string mobileNo { get; set; }

        public string msgId { get; set; }

        public string status { get; set; }

    }


    /// <summary>
    /// DateAdded and DateToStart read as DateTime.MinValue if never set. The Total counts are ints,
    /// unlike the string counts in the per-number entries.
    /// </summary>
    public class checkstatusonetomanyandmanytomany
    {
        public string status { get; set; }

        public string details { get; set; }

        public string bulkId { get; set; }

        public string BulkStatus { get; set; }

        public DateTime DateAdded { get; set; }

        public DateTime DateToStart { get; set; }

        public IndividualResponsestatus[] IndividualResponses { get; set; }

        public string Message { get; set; }

        public string ReferenceName { get; set; }

        public string SenderName { get; set; }

        public int TotalNumbers { get; set; }

        public int TotalProcessed { get; set; }

        public int TotalValid { get; set; }
    }

    /// <summary>
    /// Has dlrStatus in place of the status and details fields that IndividualResponse carries.
    /// </summary>
    public class IndividualResponsestatus
    {
        public string countryId { get; set; }
        public string creditsUsed { get; set; }

        public string dlrStatus { get; set; }

        public string messageLength { get; set; }

        public string mobileNo { get; set; }

        public string msgId { get; set; }


    }

    /// <summary>
    /// status is lowercase here, while the other response wrappers use Status.
    /// </summary>
    public class checkbalance
    {
        public string status { get; set; }
        public string ErrorDescription { get; set; }

        public Balanceresponse Data { get; set; }
    }

    /// <summary>
    /// Balance, Overdraft and TotalUsed are strings, while ExpiryDate is a DateTime.
    /// </summary>
    public class Balanceresponse
    {
        public string Balance { get; set; }
        public DateTime ExpiryDate { get; set; }

        public string Overdraft { get; set; }

        public string TotalUsed { get; set; }

        public string UserId { get; set; }
    }

    /// <summary>
    /// UserId is an int here but a string in Balanceresponse. Amount is text.
    /// </summary>
    public class addcredit
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Amount { get; set; }
        public string Validty { get; set; }
        public string ModeOfPayment { get; set; }
        public string Remarks { get; set; }
    }
    /// <summary>
    /// Data carries only the transaction id returned for the credit.
    /// </summary>
    public class addcreditresponse
    {
        public string Status { get; set; }

        public transactionid Data { get; set; }

        public string ErrorDescription { get; set; }
    }
    public class transactionid
    {
        public string TransactionID { get; set; }
    }
}
