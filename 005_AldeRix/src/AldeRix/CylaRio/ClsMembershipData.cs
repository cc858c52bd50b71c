/*
 * Membership line shapes used by BillingModel, which holds arrays of all five classes here.
 * ClsMembershipData and ClsMembershipDataOrg carry a product's purchase, pricing, discount and
 * validity data, mostly as strings. The three smaller classes carry only id, date and type data
 * for activation/expiry updates, overlap checks and existing memberships. Types differ between
 * classes for the same concept, so copying values across needs explicit conversion. None of the
 * classes holds any logic.
 */
using System.Collections.Generic;



namespace AldeRix.CylaRio
{
    #region ClsMembershipData

    /// <summary>
    /// One product line of the bill. Dates, costs, discounts and counts are strings, so the reader
    /// parses them; only the id fields near the end, Prod_ProductMonth and the flags are typed.
    /// </summary>
    public class ClsMembershipData
    {
        public string Productid { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Actdate, Validdays and Expdate are independent strings; setting one updates neither of
        /// the others.
        /// </summary>
        public string Actdate { get; set; }
        public string Validdays { get; set; }
        public string Expdate { get; set; }
        public string Producttype { get; set; }
        public string Rowid { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// A separate flag from the Message string; nothing in the type keeps the two in step.
        /// </summary>
        public bool OverlappingMsg { get; set; }
        public string campaignid { get; set; }
        public string campaignName { get; set; }
        public string packageName { get; set; }
        public string basecost { get; set; }
        public string netcost { get; set; }
        public string Mepi_tenantId { get; set; }
        /// <summary>
        /// A string, while memberid below is an int; they are two independent fields that can hold
        /// different values.
        /// </summary>
        public string mepi_MemberId { get; set; }
        public string Mepi_ProductID { get; set; }
        public string Mepi_packageId { get; set; }
        public string Mepi_CampaignID { get; set; }
        public string Mepi_ProductTypeInfo { get; set; }
        public string Mepi_GroupTypeId { get; set; }
        public string Mepi_GroupGuid { get; set; }
        public string Mepi_BaseCost { get; set; }
        /// <summary>
        /// Discount amount, percent and the per-source discounts below are all strings with no
        /// total kept between them.
        /// </summary>
        public string Mepi_DiscountAmount { get; set; }
        public string Mepi_DiscountPercent { get; set; }
        public string Mepi_ActualAmount { get; set; }
        public string Mepi_Status { get; set; }
        public string Mepi_ActivationDate { get; set; }
        public string Mepi_ExpiryDate { get; set; }
        public string Mepi_CreatedBy { get; set; }
        public string Mepi_CreatedDate { get; set; }
        public string Mepi_MemberProductType { get; set; }
        public string Mepi_BalanceAmount { get; set; }
        public string Mepi_GroupPaymentId { get; set; }
        public string Mepi_packageDiscount { get; set; }
        public string Mepi_campaignDiscount { get; set; }
        public string Mepi_userdiscount { get; set; }
        public string Mepi_groupdiscount { get; set; }
        public string Mepi_Max_Freezing_day { get; set; }
        public string Mepi_Min_Freezing_day { get; set; }
        public string Mepi_Transferable { get; set; }
        public string Mepi_ProdValidDays { get; set; }

        //new added on 08-jul-2016
        public string Mepi_ProdUsableDays { get; set; }
        public string Mepi_NoOfSession { get; set; }
        public string Mepi_ProdType { get; set; }
        public string Mepi_GUID { get; set; }
        public string previous { get; set; }
        public string strGUID { get; set; }
        public string Activationearlierthenpurchasedate { get; set; }
        public string Mepi_Comments { get; set; }
        public string mepi_column25 { get; set; }
        /// <summary>
        /// An int that reads 0 when not set.
        /// </summary>
        public int Prod_ProductMonth { get; set; }

        //added on 06thAug2016
        public bool Mepi_IsRecurring { get; set; }
        /// <summary>
        /// A string price beside the bool Mepi_IsRecurring flag; a price can be set while the flag
        /// is false.
        /// </summary>
        public string Mepi_RecurringPrice { get; set; }
        public string proDiscount { get; set; }
        public string Min_Installment_No { get; set; }

        //16Aug2016
        public int? newagreement { get; set; }
        /// <summary>
        /// Null until assigned; if the same list is assigned to the matching Org object, both share
        /// one instance.
        /// </summary>
        public List<TaxDetails> taxdetails { get; set; }

        public int memberid { get; set; }
        public int groupid { get; set; }
        public int brandid { get; set; }
        public int centerid { get; set; }
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool dontcheckoverlapping { get; set; }

        /// <summary>
        /// An int that reads 0 when not set, so 0 can't mark a line apart from an unset one.
        /// </summary>
        public int UniqueId { get; set; }
    }
    #endregion

    /// <summary>
    /// 30-DEC-2019 : Sales Change
    /// </summary>
    public class ClsMembershipActivationExpiryUpdate
    {
        /// <summary>
        /// Activation and expiry change for one existing product record; the id and both dates are
        /// strings.
        /// </summary>
        public string MemberProductinfoid { get; set; }
        public string Mepi_ActivationDate { get; set; }
        public string Mepi_ExpiryDate { get; set; }
        public string Mepi_CreatedBy { get; set; }
        public string Mepi_CreatedDate { get; set; }
    }

    /// <summary>
    /// 7-FEB-2020 : PF-3022
    /// </summary>
    public class ClsCheckOverlappingProducts
    {
        /// <summary>
        /// Input for an overlap check. The record id and dates are strings, but tenant, member and
        /// product type are ints, whereas mepi_MemberId in ClsMembershipData is a string.
        /// </summary>
        public string MemberProductinfoid { get; set; }
        public string Mepi_ActivationDate { get; set; }
        public string Mepi_ExpiryDate { get; set; }
        public int mepi_prodtype { get; set; }
        public int Mepi_tenantid { get; set; }
        public int Mepi_MemberId { get; set; }
        /// <summary>
        /// Bool that defaults to false when not set.
        /// </summary>
        public bool Centrailized { get; set; }
    }

    /// <summary>
    /// 7-JAN-2020 : PF-3022 : HLT PT Challenge
    /// </summary>
    public class ClsCustomerMembership
    {
        /// <summary>
        /// An existing membership of the customer, with product, package, type and tenant as ints
        /// and dates as strings.
        /// </summary>
        public string MemberProductinfoid { get; set; }
        public string Mepi_ActivationDate { get; set; }
        public string Mepi_ExpiryDate { get; set; }
        public int mepi_productid { get; set; }
        public int mepi_packageid { get; set; }
        public int mepi_prodtype { get; set; }
        public string mepi_guid { get; set; }
        public int mepi_tenantid { get; set; }
        /// <summary>
        /// An int that reads 0 when not set.
        /// </summary>
        public int occurance { get; set; }
    }

    #region ClsMembershipDataOrg

    /// <summary>
    /// Same fields as ClsMembershipData minus campaignName and packageName. newagreement is a plain
    /// int here but int? there, so a null value must be handled before it is copied in.
    /// </summary>
    public class ClsMembershipDataOrg
    {
        public string Productid { get; set; }
        public string ProductName { get; set; }
        public string Actdate { get; set; }
        public string Validdays { get; set; }
        public string Expdate { get; set; }
        public string Producttype { get; set; }
        public string Rowid { get; set; }
        public string Message { get; set; }
        public bool OverlappingMsg { get; set; }
        public string campaignid { get; set; }
        public string basecost { get; set; }
        public string netcost { get; set; }
        public string Mepi_tenantId { get; set; }
        public string mepi_MemberId { get; set; }
        public string Mepi_ProductID { get; set; }
        public string Mepi_packageId { get; set; }
        public string Mepi_CampaignID { get; set; }
        public string Mepi_ProductTypeInfo { get; set; }
        public string Mepi_GroupTypeId { get; set; }
        public string Mepi_GroupGuid { get; set; }
        public string Mepi_BaseCost { get; set; }
        public string Mepi_DiscountAmount { get; set; }
        public string Mepi_DiscountPercent { get; set; }
        public string Mepi_ActualAmount { get; set; }
        public string Mepi_Status { get; set; }
        public string Mepi_ActivationDate { get; set; }
        public string Mepi_ExpiryDate { get; set; }
        public string Mepi_CreatedBy { get; set; }
        public string Mepi_CreatedDate { get; set; }
        public string Mepi_MemberProductType { get; set; }
        public string Mepi_BalanceAmount { get; set; }
        public string Mepi_GroupPaymentId { get; set; }
        public string Mepi_packageDiscount { get; set; }
        public string Mepi_campaignDiscount { get; set; }
        public string Mepi_userdiscount { get; set; }
        public string Mepi_groupdiscount { get; set; }
        public string Mepi_Max_Freezing_day { get; set; }
        public string Mepi_Min_Freezing_day { get; set; }
        public string Mepi_Transferable { get; set; }
        public string Mepi_ProdValidDays { get; set; }

        //new added on 08-jul-2016
        public string Mepi_ProdUsableDays { get; set; }
        public string Mepi_NoOfSession { get; set; }
        public string Mepi_ProdType { get; set; }
        public string Mepi_GUID { get; set; }
        public string previous { get; set; }
        public string strGUID { get; set; }
        public string Activationearlierthenpurchasedate { get; set; }
        public string Mepi_Comments { get; set; }
        public string mepi_column25 { get; set; }
        public int Prod_ProductMonth { get; set; }

        //added on 06thAug2016
        public bool Mepi_IsRecurring { get; set; }
        public string Mepi_RecurringPrice { get; set; }
        public string proDiscount { get; set; }
        public string Min_Installment_No { get; set; }

        //16Aug2016
        public int newagreement { get; set; }
        /// <summary>
        /// Null until assigned, like the list in ClsMembershipData.
        /// </summary>
        public List<TaxDetails> taxdetails { get; set; }

        public int memberid { get; set; }
        public int groupid { get; set; }
        public int brandid { get; set; }
        public int centerid { get; set; }
        public bool dontcheckoverlapping { get; set; }

        public int UniqueId { get; set; }
    }
    #endregion
}
