/*
 * Describes data for upgrading a member to another product or package, and for reporting what the
 * upgrade costs. UpgradeToProductsAndCampaign is one product offered for upgrade with its campaign
 * and package link, and UpgradeToPackage groups several of them and totals their base cost.
 * UpgradeCost_Resonse holds net cost, tax and discount with a per-product PackageProd_details
 * list, and derives original cost, total and discount percent from stored values on every read.
 * UpgradeRequestEntity carries the request, reusing UC_Payment and UC_Followup, and
 * MemberoverlapJson holds one product's dates as strings.
 */
using AldeRix.CylaRio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaRio
{
    #region upgrade package
    /// <summary>
    /// Unlike UpgradeCart, most numeric fields here are non-nullable ints, so a missing value reads
    /// as zero. prod_transferable and prod_standalone are ints rather than bools.
    /// </summary>
    public class UpgradeToProductsAndCampaign
    {
        #region constructor
        public UpgradeToProductsAndCampaign()
        {
            // Starting with an empty list lets callers add tax entries without a null check.
            taxdata = new List<TaxDetails> { };
        }
        #endregion

        #region products proerties
        public int prod_tenantid { get; set; }
        public int prod_productid { get; set; }
        public string prod_name { get; set; }
        public double prod_basecost { get; set; }
        public int prod_validdays { get; set; }
        public int prod_usabledays { get; set; }
        public int prod_sessions { get; set; }
        public string prod_status { get; set; }
        public string prod_description { get; set; }
        public string prod_type { get; set; }
        public int prod_createdby { get; set; }
        public int? prod_updatedby { get; set; }
        public string prod_createddate { get; set; }
        public string prod_updateddate { get; set; }
        public int prod_max_freezing_day { get; set; }
        public int prod_min_freezing_day { get; set; }
        public int prod_transferable { get; set; }
        public Object prod_oldproductid { get; set; }
        public int prod_reciprocitydays { get; set; }
        public Object prod_category { get; set; }
        public int prod_sessionduration { get; set; }
        public string prod_unchargablenoshows { get; set; }
        public int prod_standalone { get; set; }
        public string prod_showonwebsite { get; set; }
        public string prod_paymenttype { get; set; }
        public string prod_noofinstallment { get; set; }
        public string prod_checkin_appt { get; set; }
        public string prod_session_days { get; set; }
        public Object prod_recurringproduct { get; set; }
        public Object prod_tally_ledger { get; set; }
        public int prod_canbepurchaseasnonmember { get; set; }
        public Object prod_copyid { get; set; }
        public int contracttype { get; set; }
        public int eventid { get; set; }
        public string prod_bgcolor { get; set; }
        public string prod_icon { get; set; }
        public Object prod_productmonth { get; set; }
        public Object prod_commissionvalue { get; set; }
        public Object prod_commissioncalculationtype { get; set; }
        public Object prod_freezingvalue { get; set; }
        public Object prod_freezingoption { get; set; }
        public Object prod_fromamount { get; set; }
        public Object prod_freezingcycle { get; set; }
        public int prod_standalone_info { get; set; }
        public string prty_name { get; set; }
        public string icon { get; set; }
        public int prod_upgradelockingdays { get; set; }
        public List<TaxDetails> taxdata { get; set; }
        #endregion

        #region campaign
        public string camp_name { get; set; }
        public int camp_campaignid { get; set; }
        #endregion

        #region package
        public int pack_packageid { get; set; }
        public string pack_name { get; set; }
        public int PackagelinkId { get; set; }
        #endregion

    }

    public class UpgradeToPackage
    {
        public string PackageName { get; set; }
        public int PackageId { get; set; }
        public int CampaignId { get; set; }
        /// <summary>
        /// This public field is created empty, so PackageCost of a new package is zero.
        /// </summary>
        public List<UpgradeToProductsAndCampaign> Packageproducts = new List<UpgradeToProductsAndCampaign>();

        public decimal PackageCost
        {
            get
            {
                // Sums prod_basecost of every product as decimal, leaving out taxdata and any
                // campaign discount. For example, base costs 1000 and 500 give 1500.
                return Packageproducts.Aggregate(decimal.Zero, (sum, prod) => sum + Convert.ToDecimal(prod.prod_basecost));
            }
        }
    }

    public class UpgradeCost_Resonse
    {
        public decimal NetCost { get; set; }
        public DateTime New_ActivationDate { get; set; }
        public DateTime New_ExpiryDate { get; set; }
        public decimal TaxValue { get; set; }
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// OriginalCost and TotalValue are recomputed on every read, so they follow later changes
        /// to NetCost, DiscountAmount and TaxValue. For example, NetCost 900, DiscountAmount 100
        /// and TaxValue 162 give OriginalCost 1000 and TotalValue 1062.
        /// </summary>
        public decimal OriginalCost { get { return NetCost + DiscountAmount; } }
        public decimal TotalValue { get => NetCost + TaxValue; }
        /// <summary>
        /// Gives the discount as a share of OriginalCost; with the figures above, 100 / 1000 * 100
        /// = 10. A zero discount short-circuits to zero without dividing.
        /// </summary>
        public decimal Calculate_DiscountPerCent { get => DiscountAmount == decimal.Zero ? decimal.Zero : DiscountAmount / OriginalCost * 100; }
        /// <summary>
        /// The per-product breakdown starts empty, and nothing here keeps its sums equal to
        /// NetCost, TaxValue or DiscountAmount.
        /// </summary>
        public List<PackageProd_details> Package_ProductDetails = new List<PackageProd_details>();
        public int Sessions { get; set; }
    }

    public class PackageProd_details
    {
        public int ProductId { get; set; }
        public int prod_type { get; set; }
        public int validdays { get; set; }
        public int PackageLinkid { get; set; }
        public DateTime ActivationDate { get; set; }
        /// <summary>
        /// Derived on each read, adding validdays while keeping the activation time of day. An
        /// activation at noon with 30 valid days expires at noon 30 days later, and a negative
        /// validdays moves the date earlier.
        /// </summary>
        public DateTime ExpiryDate { get { return ActivationDate.AddDays(validdays); } }
        public int Sessions { get; set; }
        public decimal Netcost { get; set; }
        public decimal TaxValue { get; set; }
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// Adds the discount back, leaving TaxValue out: Netcost 450 and DiscountAmount 50 give
        /// 500.
        /// </summary>
        public decimal originalAmount { get { return DiscountAmount + Netcost; } }
    }

    /// <summary>
    /// The nullable package, product and campaign ids can be left null. discount is a decimal here,
    /// whereas UpgradeCart.discount is a string. UpgradeDate stays a string, and nothing in this
    /// class parses it.
    /// </summary>
    public class UpgradeRequestEntity
    {
        public int Memberid { get; set; }
        public int BillAtId { get; set; }
        public int BillForId { get; set; }
        /// <summary>
        /// This array stays null unless it is supplied.
        /// </summary>
        public int[] MemberProductinfoIds { get; set; }
        public int? Mepi_Package_id { get; set; }
        public int? packageId { get; set; }
        public int? productid { get; set; }
        public int? campaignid { get; set; }
        public bool IsStandard { get; set; }
        public decimal discount { get; set; }
        public UC_Payment payment { get; set; }
        public UC_Followup followup { get; set; }
        public string UpgradeDate { get; set; }
    }

    /// <summary>
    /// Dates are kept as strings, and nothing here checks validdays against them.
    /// </summary>
    public class MemberoverlapJson
    {
        public int mepi_productid { get; set; }
        public int mepi_prodtype { get; set; }
        public int validdays { get; set; }
        public string mepi_activationdate { get; set; }
        public string mepi_expirydate { get; set; }
        public int id { get; set; }
        public string guid { get; set; }
    }
    #endregion


}
