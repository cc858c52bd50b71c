/*
 * Carries one membership or POS item's refund inputs, mostly as strings; only the POS recognized
 * date, the refund date and the deferred percentage are typed.
 */
using System;
namespace CylaRio
{
    public class Refund_Membership_Pos
    {
        public string MemberProductinfoid { get; set; }
        public string additionalpaymentid { get; set; }
        public string ActivationDate { get; set; }
        public string ExpiryDate { get; set; }
        public string Deffered { get; set; }
        public string Refund { get; set; }
        public string Mepi_Status { get; set; }
        public string isPosprod { get; set; }
        public string IsForceExpired { get; set; }
        public string IsTerminated { get; set; }
        public string CurrentMonthRecognized { get; set; }
        public string CurrentRecognizedDays { get; set; }
        public string NonRecognizedDays { get; set; }
        public string BillId { get; set; }
        /// <summary>
        /// Non-nullable DateTime fields default to DateTime.MinValue when not set.
        /// </summary>
        public DateTime PosRecognizedDate { get; set; }
        public DateTime RefundDate { get; set; }
        /// <summary>
        /// Decimal, so a percentage like 12.5 is kept exactly.
        /// </summary>
        public decimal deferredpercentage { get; set; }
    }
}
