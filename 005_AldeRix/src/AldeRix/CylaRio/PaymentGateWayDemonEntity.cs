/*
 * Holds per-tenant payment gateway settings as auto-properties: ids, URLs for full and part
 * payment and for the cancel, failure and success outcomes, merchant and API values, currency,
 * language and two flags.
 */
namespace AldeRix.CylaRio
{
    public class PaymentGateWayDemonEntity
    {
        public int ID { get; set; }
        public int PaymentOption { get; set; }
        public int CompanyId { get; set; }
        public int TenantId { get; set; }
        public string FullPaymentURL { get; set; }
        public string PartPaymentUrl { get; set; }
        public string MerchantId { get; set; }
        public string APILoginId { get; set; }
        public string APIPassword { get; set; }
        public string CurrencyCode { get; set; }
        public string Language { get; set; }
        public string CancelUrl { get; set; }
        public string FailureUrl { get; set; }
        public string SuccessUrl { get; set; }
        /// <summary>
        /// Both flags are non-nullable bools, so an unset instance reads as false for each.
        /// </summary>
        public bool Status { get; set; }
        public bool IsLive { get; set; }
    }
}
