/*
 * Data shapes for tax lines, a receipt payload and campaign definitions with their products. Every
 * member is an auto-property with no logic or validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// id and groupid are nullable, so a tax line can exist without either. percent and value are
    /// stored separately, and nothing here derives one from the other.
    /// </summary>
    public class TaxDetails
    {
        public int? id { get; set; }
        public int? groupid { get; set; }
        public string name { get; set; }
        public string groupname { get; set; }
        public decimal percent { get; set; }
        public decimal value { get; set; }
        public int companyid { get; set; }
        public string taxtype { get; set; }
    }
    /// <summary>
    /// Wraps a single string in the property named d.
    /// </summary>
    public class ReceiptContent
    {
        public string d { get; set; }
    }
    /// <summary>
    /// AdditionalPaymentId and ContractId are nullable, so their absence is null rather than 0.
    /// freedays is a short, which caps it at 32767.
    /// </summary>
    public class CampaignProduct
    {
        public int ProductID { get; set; }
        public string ProductName { get; set; }
        public int PackageID { get; set; }
        public int Type { get; set; }
        public decimal BaseCost { get; set; }
        public decimal NetCost { get; set; }
        public int MinFreezDay { get; set; }
        public int MaxFreezDay { get; set; }
        public decimal Discount { get; set; }
        public bool Transferable { get; set; }
        public int? AdditionalPaymentId { get; set; }
        public string AdditionalPaymentName { get; set; }
        public int? ContractId { get; set; }
        public short freedays { get; set; }
    }

    /// <summary>
    /// StartDate and EndDate are strings, so callers must parse them as dates. The min and max
    /// pairs for age, member count, session, member-since and revenue are independent ints, and
    /// nothing checks that min does not exceed max. ShowOnWeb is a string, while the other show
    /// flags are bools.
    /// </summary>
    public class CampaignInfo
    {
        public int CampaignID { get; set; }
        public bool GroupType { get; set; }
        public string CampaignName { get; set; }
        public string Status { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Description { get; set; }
        public string ShowOnWeb { get; set; }
        public int MinMemberCount { get; set; }
        public int MaxMemberCount { get; set; }
        public string CostCalculation { get; set; }
        public decimal FixedCost { get; set; }
        public string Gender { get; set; }
        public int MinAge { get; set; }
        public int MaxAge { get; set; }
        public string CustomerType { get; set; }
        public string RequiredDoc { get; set; }
        public int MinMemberSince { get; set; }
        public int MaxMemberSince { get; set; }
        public string RefferedBy { get; set; }
        public int RefferedByCount { get; set; }
        public string RefferedBySource { get; set; }
        public string CanBeSoldBy { get; set; }
        public string Source { get; set; }
        public string Occupation { get; set; }
        public string EnquiryType { get; set; }
        public string Organization { get; set; }
        public bool FreezAllProduct { get; set; }
        public int MinSession { get; set; }
        public int MaxSession { get; set; }
        public int ProductType { get; set; }
        public int NoOfBills { get; set; }
        public int RevenuMin { get; set; }
        public int RevenuMax { get; set; }
        public int ActiveProductType { get; set; }
        public string CampaignShortName { get; set; }
        public bool ShowOnSummaryPage { get; set; }
        public bool Show_on_Upgrade { get; set; }
        public bool Prorata_Discount { get; set; }
        public int Min_Amount_To_Be_Paid_ForCampaign { get; set; }
        public string Clienttype { get; set; }
        public string clienttypecorporate { get; set; }
        public bool IsDecremental { get; set; }
    }
}
