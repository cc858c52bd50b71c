/*
 * Holds one additional payment line on a slip as auto-properties. Most ids come in pairs, a local
 * id and a _ServerId version, and every id is nullable, so any of them can be unset. The amount is
 * a nullable decimal, and Percentage is a single char.
 */
using System;

namespace AldeRix.CylaRio
{
    public class SlipAdditionalPayment
    {
        public long? Id { get; set; }
        /// <summary>
        /// Each entity has a plain id and a _ServerId id; this class sets no rule linking the two.
        /// </summary>
        public int? Sap_ServerId { get; set; }
        public int? Tenantid { get; set; }       
        public int? InvoiceId { get; set; }
        public int? Invoice_ServerId { get; set; }
        public int? SlipId { get; set; }
        public int? Slip_ServerId { get; set; }
        public int? PaymentId { get; set; }
        public int? Payment_ServerId { get; set; }
        public string PaymentMode { get; set; }
        public int? AdditionalPaymentid { get; set; }
        public int? AdditionalPayment_ServerId { get; set; }
        public string AdditionalPaymentName { get; set; }
        public int? AdditionalPaymentGroupId { get; set; }
        public int? AdditionalPaymentGroup_ServerId { get; set; }
        /// <summary>
        /// A non-nullable char, so an unset instance holds '\0', not null.
        /// </summary>
        public char Percentage { get; set; }
        /// <summary>
        /// A nullable decimal, so a missing amount is null, not 0.
        /// </summary>
        public decimal? Amt { get; set; }
        public int? Createdby { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? Updatedby { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public int? ReceiptAdditionalPayment_COPYID { get; set; }
        public int? EventId { get; set; }
    }
}
