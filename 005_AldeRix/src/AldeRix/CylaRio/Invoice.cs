/*
 * Plain nullable data shapes for an invoice and the records hung off it: additional payments,
 * payment history changes, payments, slips, slip links, invoice links, member product details and
 * PdcInformation entries. Invoice is the root and carries nine lists of child records. Each child
 * type repeats its own tenant id and holds pairs of integer references back to an invoice, slip or
 * payment instead of object references. No type here validates, computes or enforces anything, so
 * balances, statuses and id pairings are only as consistent as the code that fills them.
 */
using System;
using System.Collections.Generic;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// Every scalar property is nullable, so null means unset and the caller has to tell it apart
    /// from zero or false. An instance created with new has every property null, the lists
    /// included.
    /// </summary>
    public class Invoice
    {

        /// <summary>
        /// Id is a 64-bit value, while the other integer references in this file are int?, which
        /// tops out at 2,147,483,647. Moving an Id into one of those fields needs an explicit cast.
        /// </summary>
        public Int64? Id { get; set; }
        public int? Invoice_ServerId { get; set; }
        public int? Invoice_TenantId { get; set; }
        public string Invoice_InvoiceMemberName { get; set; }
        public int? Invoice_ServerMemberCommonID { get; set; }
        public int? Invoice_MemberCommonID { get; set; }
        public string Invoice_Comments { get; set; }
        public string Invoice_OrigenalType { get; set; }
        public int? Invoice_CreatedBy { get; set; }
        public DateTime? Invoice_CreatedDate { get; set; }
        public string Invoice_Notes { get; set; }
        public string Invoice_Status { get; set; }
        public int? Invoice_CancellationBy { get; set; }
        public DateTime? Invoice_CancellationDate { get; set; }
        public string Invoice_CancellationReason { get; set; }
        public string Invoice_GroupId { get; set; }
        public string Invoice_Products { get; set; }
        public string Invoice_Col1 { get; set; }
        public string Invoice_Col2 { get; set; }
        public string Invoice_Col3 { get; set; }
        public string Invoice_Col12 { get; set; }
        public string Invoice_Col13 { get; set; }
        public string Invoice_Col19 { get; set; }
        public string Invoice_Col20 { get; set; }
        public int? Invoice_FromCampaignId { get; set; }
        public int? Invoice_FromPackageId { get; set; }
        public int? Invoice_Free_ToMemberid { get; set; }
        public int? Invoice_Free_ToProduct { get; set; }
        public int? Invoice_PartnerInvoiceId { get; set; }
        /// <summary>
        /// Lifted decimal arithmetic returns null if any operand is null. For example, 500m in
        /// Invoice_TotalPayment minus a null Invoice_ClearedPayment yields null, not 500. Use
        /// GetValueOrDefault() where a missing amount should count as 0.
        /// </summary>
        public decimal? Invoice_Balance { get; set; }
        public decimal? Invoice_TotalPayment { get; set; }
        public decimal? Invoice_ClearedPayment { get; set; }
        public decimal? Invoice_WriteOff { get; set; }
        public string Invoice_ExternalRecieptNo { get; set; }
        public string Invoice_CampaignGroupID { get; set; }
        /// <summary>
        /// Nullable bools have three states. A test such as Invoice_CampaignISChild == true treats
        /// null the same as false, while != false treats null as true.
        /// </summary>
        public bool? Invoice_CampaignISChild { get; set; }
        public int? GroupMembershipID { get; set; }
        public string GroupMemberShipType { get; set; }
        public bool? IsGroupMaster { get; set; }
        public int? Invoice_COPYID { get; set; }
        public int? Invoice_EventId { get; set; }
        /// <summary>
        /// The child lists start as null, not empty, so iterate them only after a null check or
        /// after assigning a new List. The element types hold no object reference to this invoice.
        /// </summary>
        public List<AdditionalPayment> additionalPayment { get; set; }
        public List<ChangePaymentHistory> changePaymentHistory { get; set; }
        public List<InvoicePayment> invoicePayment { get; set; }
        public List<InvoiceSlipLink> invoiceSlipLink { get; set; }
        public List<LinkInvoice> linkInvoice { get; set; }
        public List<PdcInformation> pdcInformation { get; set; }
        public List<InvoiceSlip> invoiceSlip { get; set; }
        public List<SlipAdditionalPayment> slipAdditionalPayment { get; set; }
        public List<MemberProductsDetailsInfo> memberProductsDetailsInfo { get; set; }
    }

    /// <summary>
    /// One extra charge line with its own tenant id and two nullable invoice references,
    /// adpy_InvoiceNo and adpy_ServerInvoiceNo. The type does not require either one to be set.
    /// </summary>
    public class AdditionalPayment
    {
        public Int64? Id { get; set; }
        public int? adpy_ServerId { get; set; }
        public int? adpy_tenantId { get; set; }
        public int? adpy_InvoiceNo { get; set; }
        public int? adpy_ServerInvoiceNo { get; set; }
        public string adpy_name { get; set; }
        public string adpy_Type { get; set; }
        public string adpy_comuteType { get; set; }
        /// <summary>
        /// Nothing in this type limits which strings adpy_comuteType may hold or relates it to
        /// adpy_comuteAmount.
        /// </summary>
        public decimal? adpy_comuteAmount { get; set; }
        public string adpy_multiplicity { get; set; }
        public string adpy_status { get; set; }
        public string adpy_chequeNo { get; set; }
        public string adpy_MemberProductGroupID { get; set; }
        public string adpy_MemberProducts { get; set; }
        public string adpy_Description { get; set; }
        public int? adpy_ServiceOwner { get; set; }
        public int? adpy_RateServices { get; set; }
        public string adpy_Comments { get; set; }
        public decimal? adpy_discount { get; set; }
        public decimal? adpy_baseCost { get; set; }
        public int? ADPY_COPYID { get; set; }
        /// <summary>
        /// EventId is long? here but int? in most sibling types. Copying it into
        /// InvoicePayment.InPy_EventId, for example, needs an explicit cast, and values above
        /// 2,147,483,647 wrap unless the cast is checked.
        /// </summary>
        public long? EventId { get; set; }
    }
    /// <summary>
    /// One change to a payment, keyed by paymentId and payment_ServerId, with the new amount,
    /// cheque fields and card expiry. Every field is nullable, the change date included.
    /// </summary>
    public class ChangePaymentHistory
    {
        public Int64? Id { get; set; }
        public int? history_Serverid { get; set; }
        public int? paymentId { get; set; }
        public int? payment_ServerId { get; set; }
        public decimal? amount { get; set; }
        public DateTime? chequedate { get; set; }
        public string chequeno { get; set; }
        public int? updatedby { get; set; }
        public DateTime? updateddate { get; set; }
        public DateTime? ccexpirydate { get; set; }
        public int? TenantId { get; set; }
        public int? EventId { get; set; }
    }
    /// <summary>
    /// One payment against an invoice, referenced by InPy_InvoiceNo and InPy_ServerInvoiceNo. Card,
    /// bank and cheque fields sit side by side as nullable strings and dates, and nothing ties
    /// which of them are filled to InPy_PaymentType.
    /// </summary>
    public class InvoicePayment
    {
        public Int64? Id { get; set; }
        public int? InPy_ServerId { get; set; }
        public int? InPy_tenantId { get; set; }
        public int? InPy_InvoiceNo { get; set; }
        public int? InPy_ServerInvoiceNo { get; set; }
        public decimal? InPy_AmountPaid { get; set; }
        public string InPy_PaymentType { get; set; }
        public string InPy_bankName { get; set; }
        public string InPy_branchName { get; set; }
        public string InPy_CreditCardType { get; set; }
        public string InPy_CreditCardNo { get; set; }
        public string InPy_AuthenticNo { get; set; }
        public string InPy_IssueBank { get; set; }
        public int? InPy_Createdby { get; set; }
        public DateTime? InPy_CreatedDate { get; set; }
        public DateTime? InPy_ChequeDate { get; set; }
        public string InPy_ChequeNo { get; set; }
        public string InPy_ChequeStatus { get; set; }
        public string InPy_Comments { get; set; }
        public DateTime? InPy_RedeemDate { get; set; }
        public string InPy_BillComments { get; set; }
        public string InPy_Status { get; set; }
        /// <summary>
        /// The InPy_colN fields are untyped strings, and only the listed indices exist. Any number
        /// or date stored in them must be parsed by the reader.
        /// </summary>
        public string InPy_col1 { get; set; }
        public string InPy_col2 { get; set; }
        public string InPy_col3 { get; set; }
        public string InPy_col4 { get; set; }
        public string InPy_col5 { get; set; }
        public string InPy_col6 { get; set; }
        public string InPy_col8 { get; set; }
        public string InPy_col9 { get; set; }
        public string InPy_col10 { get; set; }
        public string InPy_col15 { get; set; }
        public string InPy_col16 { get; set; }
        public string InPy_col17 { get; set; }
        public string InPy_col18 { get; set; }
        public string InPy_col19 { get; set; }
        public string InPy_col20 { get; set; }
        public string InPy_col21 { get; set; }
        public int? InPy_COPYID { get; set; }
        public string InPy_TokenNo { get; set; }
        public int? InPy_EventId { get; set; }
    }
    /// <summary>
    /// One slip pointing at an invoice through Slip_InvoiceNo and Slip_ServerInvoiceNo. Its
    /// Slip_Balance is stored, not derived from the invoice or its payments.
    /// </summary>
    public class InvoiceSlip
    {
        public Int64? Id { get; set; }
        public int? Slip_ServerReceiptId { get; set; }
        public int? Slip_TenantId { get; set; }
        public int? Slip_InvoiceNo { get; set; }
        public int? Slip_ServerInvoiceNo { get; set; }
        public string Slip_Notes { get; set; }
        public string Slip_Comments { get; set; }
        public decimal? Slip_Balance { get; set; }
        public DateTime? Slip_CreatedDate { get; set; }
        public int? Slip_CreatedBy { get; set; }
        public DateTime? Slip_ReceiptDate { get; set; }
        public string Slip_col1 { get; set; }
        public string Slip_col2 { get; set; }
        public string Slip_col3 { get; set; }
        public string Slip_col4 { get; set; }
        public string Slip_col5 { get; set; }
        public string Slip_col6 { get; set; }
        public string Slip_col7 { get; set; }
        public string Slip_Col12 { get; set; }
        public string Slip_Col16 { get; set; }
        public string Slip_Col18 { get; set; }
        public string Slip_Col21 { get; set; }
        public int? GroupMembershipID { get; set; }
        public int? Slip_COPYID { get; set; }
        public int? Slip_EventId { get; set; }
    }
    /// <summary>
    /// A join row that ties a slip (InSl_ReceiptId, InSl_ServerSlipId), an invoice and a payment by
    /// id pairs, each with a plain and a Server-prefixed int?. InSl_Status is a free string.
    /// </summary>
    public class InvoiceSlipLink
    {
        public Int64? Id { get; set; }
        public int? InSl_ServerId { get; set; }
        public int? InSl_TenantId { get; set; }
        public int? InSl_ReceiptId { get; set; }
        public int? InSl_ServerSlipId { get; set; }
        public int? InSl_InvoiceId { get; set; }
        public int? InSl_ServerInvoiceId { get; set; }
        public int? InSl_PaymentId { get; set; }
        public int? InSl_ServerPaymentId { get; set; }
        public string InSl_Status { get; set; }
        public int? InSl_COPYID { get; set; }
        public int? EventId { get; set; }
    }
    /// <summary>
    /// Links an invoice, by LiIn_InvoiceId and LiIn_ServerInvoiceId, to a member product info id
    /// held as a string. Comparing that id with the int? ServerMemberProductInfoId of
    /// MemberProductsDetailsInfo needs a conversion.
    /// </summary>
    public class LinkInvoice
    {
        public Int64? Id { get; set; }
        public int? LiIn_ServerId { get; set; }
        public int? LiIn_TenantId { get; set; }
        public string LiIn_memberProductInfoId { get; set; }
        public int? LiIn_InvoiceId { get; set; }
        public int? LiIn_ServerInvoiceId { get; set; }
        public int? EventId { get; set; }
    }
    /// <summary>
    /// One product line for a member, with pricing, a split of discounts, validity and freezing
    /// limits, and generic ColumnN strings. None of the amounts are computed from each other here.
    /// </summary>
    public class MemberProductsDetailsInfo
    {
        public Int64? Id { get; set; }
        public int? tenantId { get; set; }
        public int? ServerMemberProductInfoId { get; set; }
        public int? ProductID { get; set; }
        public int? packageId { get; set; }
        public int? CampaignID { get; set; }
        public int? MemberId { get; set; }
        public int? ServerMemberId { get; set; }
        public int? GroupTypeId { get; set; }
        public string GroupGuid { get; set; }
        /// <summary>
        /// BaseCost, DiscountAmount, DiscountPercent and ActualAmount are stored independently. For
        /// example, BaseCost 1000 with DiscountPercent 10 does not make ActualAmount 900 unless the
        /// filling code sets it.
        /// </summary>
        public decimal? BaseCost { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountPercent { get; set; }
        public decimal? ActualAmount { get; set; }
        public string Status { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string Comments { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string MemberProductType { get; set; }
        public decimal? BalanceAmount { get; set; }
        public string GroupPaymentId { get; set; }
        /// <summary>
        /// The four discount parts are separate nullable decimals, so summing them with + gives
        /// null if any one of them is null.
        /// </summary>
        public decimal? packageDiscount { get; set; }
        public decimal? campaignDiscount { get; set; }
        public decimal? userdiscount { get; set; }
        public decimal? groupdiscount { get; set; }
        public int? Max_Freezing_day { get; set; }
        public int? Min_Freezing_day { get; set; }
        public int? Transferable { get; set; }
        /// <summary>
        /// ProdValidDays, ProdUsableDays and NoOfSession are int? counts. ExpiryDate is stored on
        /// its own rather than worked out from ActivationDate and ProdValidDays.
        /// </summary>
        public int? ProdValidDays { get; set; }
        public int? ProdUsableDays { get; set; }
        public int? NoOfSession { get; set; }
        public string ProdType { get; set; }
        public string GUID { get; set; }
        public string Column1 { get; set; }
        public string Column2 { get; set; }
        public string Column3 { get; set; }
        public string Column4 { get; set; }
        public string Column5 { get; set; }
        public string Column6 { get; set; }
        public string Column7 { get; set; }
        public string Column8 { get; set; }
        public string Column9 { get; set; }
        public string Column10 { get; set; }
        public string Column25 { get; set; }
        public string Column27 { get; set; }
        public string Column28 { get; set; }
        public string Column32 { get; set; }
        public string Column33 { get; set; }
        public int? Eventid { get; set; }
    }
    /// <summary>
    /// One Pdcd_ entry against an invoice, with its own amount, bank fields and redemption fields.
    /// Pdcd_redeem is a free string, and Pdcd_redeemDate sits beside it as a nullable date.
    /// </summary>
    public class PdcInformation
    {
        public Int64? Id { get; set; }
        public int? Pdcd_ServerId { get; set; }
        public int? Pdcd_tenantid { get; set; }
        public int? Pdcd_InvoiceId { get; set; }
        public int? Pdcd_ServerInvoiceId { get; set; }
        public string Pdcd_pdcNo { get; set; }
        public decimal? Pdcd_amount { get; set; }
        public DateTime? Pdcd_pdcDate { get; set; }
        public string Pdcd_redeem { get; set; }
        public DateTime? Pdcd_redeemDate { get; set; }
        public int? Pdcd_createdby { get; set; }
        public DateTime? Pdcd_CreatedDate { get; set; }
        public string Pdcd_bankName { get; set; }
        public string Pdcd_branchName { get; set; }
        public string Pdcd_PaymentType { get; set; }
        public int? Pdcd_ContractId { get; set; }
        public int? Pdcd_TokenId { get; set; }
        public int? EventId { get; set; }
    }
}
