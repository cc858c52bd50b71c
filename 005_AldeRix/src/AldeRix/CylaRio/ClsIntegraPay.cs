/*
 * One flat bag of properties covering gateway connection settings, payer identity and address,
 * bank and card details, transaction values and search filters. It has no methods, so every value
 * is set and read by callers. Most values are strings, including amounts, dates and counts, which
 * leaves parsing and formatting to the code that uses them.
 */
namespace AldeRix.CylaRio
{
    public class ClsIntegrapay
    {
        /// <summary>
        /// TransactionAmount is text, while TransactionDebitAmountInCents below is a long in cents,
        /// so 12.50 would be 1250 there. Nothing here keeps the two in step.
        /// </summary>
        public string TransactionAmount { get; set; }

        public string GatewayUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string ReturnUrl { get; set; }

        public string PayerUniqueID { get; set; }

        public string PayerDisplayID { get; set; }

        public string PayerLastName { get; set; }

        public string PayerFirstName { get; set; }

        public string PayerAddressLine1 { get; set; }

       public string PayerAddressLine2  { get; set; }
       public string PayerAddressSuburb  { get; set; }
        public string PayerAddressState  { get; set; }
        public string PayerAddressPostCode  { get; set; }
        public string PayerAddressCountry  { get; set; }
        public string PayerEmail  { get; set; }
        public string PayerPhone  { get; set; }
        public string PayerMobileNumber  { get; set; }
        public string PaymentMethod { get; set; }
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool UseExistingPaymentDetails  { get; set; }
        public string BankAccountBsb  { get; set; }
        public string BankAccountNumber  { get; set; }
        public string BankAccountName  { get; set; }
        public string CreditCardNumber { get; set; }

        public string CreditCardExpiryDate { get; set; }

        public string CreditCardName  { get; set; }

        public string TransactionID { get; set; }
        public string TransactionDebitDate  { get; set; }
        public long TransactionDebitAmountInCents { get; set; }

        /// <summary>
        /// Both notification flags default to false unless a caller sets them.
        /// </summary>
        public bool SendRejectionNotificationSms { get; set; }
        public bool SendRejectionNotificationEmail { get; set; }
        public string AuditUsername { get; set; }
        public string SearchType { get; set; }
        //PagerSearch props
        public string PayerStatusID { get; set; }
        /// <summary>
        /// The search filters from here on come mostly in From and To string pairs, so numeric and
        /// date bounds arrive unparsed. An empty or null bound is left to the consuming code to
        /// interpret.
        /// </summary>
        public string CreditCardNumberFirst4Digits { get; set; }
        
        public string CreditCardNumberLast3Digits { get; set; }
        
        public string CreditCardExpiryDateFrom { get; set; }
        
        public string CreditCardExpiryDateTo { get; set; }
        
        public string CreditCardType { get; set; }
        
        public string CreatedDateFrom { get; set; }
        public string CreatedDateTo { get; set; }
        public string FirstTransactionDateFrom { get; set; }
        public string FirstTransactionDateTo { get; set; }
        public string LastTransactionDateFrom { get; set; }
        public string LastTransactionDateTo { get; set; }

        public string LastTransactionStatus { get; set; }

        public string NextTransactionDateFrom { get; set; }

        public string NextTransactionDateTo { get; set; }

        public string TotalTransactionAttemptsFrom { get; set; }

        public string TotalTransactionAttemptsTo { get; set; }

        public string TotalTransactionAttemptsAmountFrom { get; set; }

        public string TotalTransactionAttemptsAmountTo { get; set; }

        public string TotalSuccessfulTransactionsFrom { get; set; }

        public string TotalSuccessfulTransactionsTo { get; set; }

        public string TotalSuccessfulTransactionsAmountFrom { get; set; }

        public string TotalSuccessfulTransactionsAmountTo { get; set; }

        public string TotalRejectedTransactionsFrom { get; set; }

        public string TotalRejectedTransactionsTo { get; set; }

        public string TotalRejectedTransactionsAmountFrom { get; set; }

        public string TotalRejectedTransactionsAmountTo { get; set; }

        /// <summary>
        /// This is a single value rather than a From and To range like its neighbours.
        /// </summary>
        public string TotalConsecutiveRejectedTransactions { get; set; }

        public string TransactionDescription { get; set; }

        public string CreditCardCcv { get; set; }

        public string ScheduledDateFrom { get; set; }

        public string ScheduledDateTo { get; set; }

        public string ScheduleID { get; set; }

        public string PaymentCount { get; set; }

        public string TransactionAmountFrom { get; set; }

        public string TransactionAmountTo { get; set; }

        public string TransactionReceiptID { get; set; }

        public string TransactionDateFrom { get; set; }

        public string TransactionDateTo { get; set; }

        public string TransactionTimeFrom { get; set; }

        public string TransactionTimeTo { get; set; }

        public string TransactionType { get; set; }

        public string TransactionStatus { get; set; }

        public string RejectionTypeID { get; set; }
    }
}
