/*
 * Plain data holders for an upgrade checkout. UpgradeCart describes one offered product with its
 * cost, tax and discount fields. SelectedProduct and MemberProduct carry almost the same
 * member-product fields: the first keeps dates and types mostly as strings, and the second uses
 * DateTime and adds package, campaign and purchase fields. UC_Payment and UC_Followup hold payment
 * and follow-up details, and MemberPackage groups MemberProduct rows under one package. Only two
 * members compute anything: UpgradeCart.DiscountPercent compares netcost with Original_netcost,
 * and MemberPackage.PackageCost totals its products' actual amounts. No state is shared between
 * the types and no call order is needed.
 */
using AldeRix.CylaRio;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaRio
{
    /// <summary>
    /// Most numeric product settings here are nullable, so a missing value stays null instead of
    /// becoming zero; the Object-typed ones keep whatever value was assigned, with no conversion or
    /// checking.
    /// </summary>
    public class UpgradeCart
    {
        #region constructor
        public UpgradeCart()
        {
            // Starting discount at the string "0" means a new cart never reports a null discount,
            // even if nothing else sets it.
            discount = "0";
        }
        #endregion

        #region products proerties

        public int Prod_tenantID { get; set; }
        public int Prod_ProductId { get; set; }
        public string Prod_Name { get; set; }
        public double Prod_BaseCost { get; set; }
        public int? Prod_ValidDays { get; set; }
        public int? Prod_UsableDays { get; set; }
        public int? Prod_Sessions { get; set; }
        public string Prod_Status { get; set; }
        public string Prod_Description { get; set; }
        public string Prod_Type { get; set; }
        public int Prod_CreatedBy { get; set; }
        public Object Prod_UpdatedBy { get; set; }
        public string Prod_CreatedDate { get; set; }
        public Object Prod_UpdatedDate { get; set; }
        public int? prod_Max_Freezing_Day { get; set; }
        public int? prod_Min_Freezing_Day { get; set; }
        public bool? prod_Transferable { get; set; }
        public Object Prod_OldProductId { get; set; }
        public int? Prod_ReciprocityDays { get; set; }
        public Object Prod_Category { get; set; }
        public int? prod_sessionduration { get; set; }
        public string prod_unchargablenoshows { get; set; }
        public bool? prod_standalone { get; set; }
        public string prod_showonwebsite { get; set; }
        public string prod_paymenttype { get; set; }
        public string Prod_noofinstallment { get; set; }
        public string Prod_checkin_appt { get; set; }
        public string prod_session_days { get; set; }
        public Object Prod_RecurringProduct { get; set; }
        public Object Prod_Tally_Ledger { get; set; }
        public int? prod_canbepurchaseasnonmember { get; set; }
        public Object PROD_COPYID { get; set; }
        public int? ContractType { get; set; }
        public Object EventId { get; set; }
        public string Prod_BgColor { get; set; }
        public string Prod_Icon { get; set; }
        public Object Prod_ProductMonth { get; set; }
        public Object Prod_CommissionValue { get; set; }
        public Object Prod_CommissionCalculationType { get; set; }
        public Object prod_freezingvalue { get; set; }
        public Object prod_freezingoption { get; set; }
        public Object prod_fromamount { get; set; }
        public Object prod_freezingcycle { get; set; }
        public string prod_StandAlone_info { get; set; }
        public string Prty_Name { get; set; }
        public string icon { get; set; }
        public string Prod_UpgradeLockingDays { get; set; }
        public bool? isSelected { get; set; }
        /// <summary>
        /// Price after discount, held as a double; DiscountPercent converts it to decimal before
        /// comparing it with Original_netcost.
        /// </summary>
        public double netcost { get; set; }
        public string taxdata { get; set; }
        public string Total { get; set; }
        public TaxDetails[] taxdetails { get; set; }
        public string camp_campaignid { get; set; }
        public string discount { get; set; }

        /// <summary>
        /// Price before discount, held as a decimal; when it is left at zero, DiscountPercent
        /// reports zero instead of dividing.
        /// </summary>
        public decimal Original_netcost {
            get; set;
        }

        /// <summary>
        /// Gives the percent taken off Original_netcost, computed on every read with no rounding.
        /// With Original_netcost 200 and netcost 150, 150 / 200 * 100 = 75, and 100 - 75 gives 25.
        /// With 300 and 200 the result is 33.33… recurring, and a netcost above the original gives
        /// a negative percent.
        /// </summary>
        public decimal DiscountPercent
        {
            get
            {
                // This check guards the division below; a zero decimal divisor would otherwise
                // throw DivideByZeroException.
                if (Original_netcost == decimal.Zero)
                    return decimal.Zero;
                // Division and multiplication run left to right before the subtraction. A NaN or
                // infinite netcost makes Convert.ToDecimal throw OverflowException.
                return 100 - Convert.ToDecimal(netcost) / Convert.ToDecimal(Original_netcost) * 100;
            }
        }

        #endregion
    }

    /// <summary>
    /// Dates and group type are kept as the strings given. Prod_BaseCost and Mepi_BaseCost are
    /// decimal, while mepi_actualAmount is a double.
    /// </summary>
    public class SelectedProduct
    {
        public int mepi_productId { get; set; }
        public int Mepi_memberProductInfoId { get; set; }
        public int mepi_memberId { get; set; }
        public string prod_name { get; set; }
        public string mepi_ActivationDate { get; set; }
        public string mepi_expiryDate { get; set; }
        public string mepi_grouptypeId { get; set; }
        public string Prod_Type { get; set; }
        public decimal Prod_BaseCost { get; set; }
        public double mepi_actualAmount { get; set; }
        public string mepi_grouptypeid1 { get; set; }
        public int bill_billingid { get; set; }
        public decimal Mepi_BaseCost { get; set; }
        public int? Mepi_NoOfSession { get; set; }
        public string icon { get; set; }
        public string prty_name { get; set; }
        public string productstatus { get; set; }
        public int FreezedDays { get; set; }
        public string GroupType { get; set; }
        public int prod_canbepurchaseasnonmember { get; set; }
        public int Mepi_tenantId { get; set; }
        public int Prod_UpgradeLockingDays { get; set; }
        public int mepi_prodvaliddays { get; set; }
        public string issessionbased { get; set; }
        public int? mepi_noofsession1 { get; set; }
        public int sessionused { get; set; }
        public bool? isSelected { get; set; }
    }

    /// <summary>
    /// Only amount is numeric. Instrument dates, expiry and card details are strings, so their
    /// format is whatever the caller supplies.
    /// </summary>
    public class UC_Payment
    {
        public decimal amount { get; set; }
        public string instrumentno { get; set; }
        public string instrumentdate { get; set; }
        public string branchname { get; set; }
        public string bankname { get; set; }
        public string cardtype { get; set; }
        public string instrumentexpiry { get; set; }
        public string authcode { get; set; }
        public string paymenttype { get; set; }
        public string machinetype { get; set; }

    }

    /// <summary>
    /// Every field here is a string, including the dates and expectedamount, so nothing in this
    /// class parses or checks them.
    /// </summary>
    public class UC_Followup
    {
        public string followuptype { get; set; }
        public string assignedto { get; set; }
        public string callresponse { get; set; }
        public string convertability { get; set; }
        public string contacttype { get; set; }
        public string nextfollowupdate { get; set; }
        public string comments { get; set; }
        public string followupstatus { get; set; }
        public string expectedamount { get; set; }
        public string expecteddate { get; set; }
        public string followupdate { get; set; }
    }

    /// <summary>
    /// This is a typed counterpart of SelectedProduct: dates are DateTime, Prod_Type is an int
    /// rather than a string, and Guid, package name and PurchaseDate are added.
    /// </summary>
    public class MemberProduct
    {
        public int Mepi_productId { get; set; }
        public int Mepi_packageid { get; set; }
        public int Mepi_campaignid { get; set; }
        public int Mepi_memberProductInfoId { get; set; }
        public int Mepi_memberId{ get; set; }
        public string Prod_name { get; set; }
        public DateTime Mepi_ActivationDate { get; set; }
        public DateTime Mepi_expiryDate { get; set; }
        public string Mepi_grouptypeId { get; set; }
        public int Prod_Type { get; set; }
        public decimal Prod_BaseCost { get; set; }
        public double Mepi_actualAmount { get; set; }
        public string Mepi_grouptypeid1 { get; set; }
        public int Bill_billingid { get; set; }
        public decimal Mepi_BaseCost { get; set; }
        public int? Mepi_NoOfSession { get; set; }
        public string Icon { get; set; }
        public string Prty_name { get; set; }
        public string Productstatus { get; set; }
        public int FreezedDays { get; set; }
        public string GroupType { get; set; }
        public int Prod_canbepurchaseasnonmember { get; set; }
        public int Mepi_tenantId { get; set; }
        public int Prod_UpgradeLockingDays { get; set; }
        public int Mepi_prodvaliddays { get; set; }
        public string IsSessionbased { get; set; }
        public int? Mepi_noofsession1 { get; set; }
        public int Sessionused { get; set; }
        public string Mepi_Guid { get; set; }
        public string Pack_name { get; set; }
        public DateTime PurchaseDate { get; set; }
    }

    public class MemberPackage
    {
        public string PackageName { get; set; }
        public int PackageId { get; set; }
        public string Guid { get; set; }
        /// <summary>
        /// This public field is created empty, so PackageCost on a new package returns zero rather
        /// than failing.
        /// </summary>
        public List<MemberProduct> Packageproducts = new List<MemberProduct>();

        /// <summary>
        /// Adds up Mepi_actualAmount of every product, converting each double to decimal before
        /// adding. For example, amounts 100.5 and 49.5 give 150. Prod_BaseCost and Mepi_BaseCost
        /// play no part in the total.
        /// </summary>
        public decimal PackageCost
        {
            get
            {
                return Packageproducts.Aggregate(decimal.Zero, (sum, prod) => sum + Convert.ToDecimal(prod.Mepi_actualAmount));
            }
        }
    }
}
