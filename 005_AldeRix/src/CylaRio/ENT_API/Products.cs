/*
 * Declares plain property records for a product catalog. Catalog holds the lookup values;
 * ProductType and Products describe what is sold; PurchasedProduct records one product a member
 * holds; and PruchasedProdPackCamp wraps bought products and packages. The prty, prod and mepi
 * prefixes mark which record a field belongs to. Members typed object accept any value, including
 * null, with no fixed shape. None of the classes has any behavior or constructor logic.
 */
using System.Collections.Generic;

namespace CylaRio.ENT_API
{
    /// <summary>
    /// showonwebsite is a nullable short, so leaving it null is distinct from setting 0. The int
    /// fields default to 0 when unset.
    /// </summary>
    public class Catalog
    {
        public int tenantid { get; set; }
        public int producttype { get; set; }
        public int memberid { get; set; }
        public string authenticationkey { get; set; }
        public short? showonwebsite { get; set; }
    }
    public class ProductType
    {
        public int prtyTenantid { get; set; }
        public int prtyTypeid { get; set; }
        public string prtyName { get; set; }
        public string prtyAbbreviation { get; set; }
        public string prtyDescription { get; set; }
        public bool prtyStatus { get; set; }
        public int? prtyCreatedby { get; set; }
        public int? prtyUpdatedby { get; set; }
        public string prtyCreateddate { get; set; }
        public string prtyUpdateddate { get; set; }
        /// <summary>
        /// Fields typed object, such as prtyOldtypeid and prtyCopyid, hold whatever value was
        /// assigned. Readers must check the runtime type before casting.
        /// </summary>
        public object prtyOldtypeid { get; set; }
        public int? prtyBaseprty1 { get; set; }
        public int? prtyBaseprty2 { get; set; }
        public int? prtyBaseprty3 { get; set; }
        public bool? prtyShowonwebsitedropdown { get; set; }
        public string prtyTermsconditiontitle { get; set; }
        public string prtyTermscondition { get; set; }
        public string prtyTermsconditionweb { get; set; }
        public object prtyCopyid { get; set; }
        public string bgcolor { get; set; }
        public string icon { get; set; }
        public string eventid { get; set; }
    }

    /// <summary>
    /// Cost, day and session counts are non-nullable ints, so they can't hold fractions and an
    /// unset value reads as 0. An int copied into ProdPackCamp's decimal? basecost converts
    /// implicitly without loss.
    /// </summary>
    public class Products
    {
        public int prodTenantid { get; set; }
        public int prodProductid { get; set; }
        public string prodName { get; set; }
        public int prodBasecost { get; set; }
        public int prodValiddays { get; set; }
        public int prodUsabledays { get; set; }
        public int prodSessions { get; set; }
        /// <summary>
        /// Status, show-on-website, payment type, instalment count and session days are strings,
        /// not bool or int. Comparisons depend on the exact text stored.
        /// </summary>
        public string prodStatus { get; set; }
        public string prodDescription { get; set; }
        public string prodType { get; set; }
        public int prodCreatedby { get; set; }
        public int? prodUpdatedby { get; set; }
        public string prodCreateddate { get; set; }
        public string prodUpdateddate { get; set; }
        /// <summary>
        /// Nothing here keeps prodMinFreezingDay at or below prodMaxFreezingDay.
        /// </summary>
        public int prodMaxFreezingDay { get; set; }
        public int prodMinFreezingDay { get; set; }
        public bool prodTransferable { get; set; }
        public object prodOldproductid { get; set; }
        public int prodReciprocitydays { get; set; }
        public object prodCategory { get; set; }
        public int prodSessionduration { get; set; }
        public string prodUnchargablenoshows { get; set; }
        public bool prodStandalone { get; set; }
        public string prodShowonwebsite { get; set; }
        public string prodPaymenttype { get; set; }
        public string prodNoofinstallment { get; set; }
        public string prodCheckinAppt { get; set; }
        public string prodSessionDays { get; set; }
        public object prodRecurringproduct { get; set; }
        public object prodTallyLedger { get; set; }
        public bool prodCanbepurchaseasnonmember { get; set; }
        public object prodCopyid { get; set; }
        /// <summary>
        /// contracttype and eventid carry no prod prefix, unlike the other Products fields.
        /// </summary>
        public int contracttype { get; set; }
        public string eventid { get; set; }
        public string prodBgcolor { get; set; }
        public string prodIcon { get; set; }
        public object prodProductmonth { get; set; }
        public object prodCommissionvalue { get; set; }
        public object prodCommissioncalculationtype { get; set; }
    }

    /// <summary>
    /// One product a member holds. It keeps its own copies of the product's validity days, usable
    /// days, session count and freezing limits, separate from any Products instance. The package
    /// and campaign ids tie it to what it was sold under, and mepiCampaignid is nullable.
    /// </summary>
    public class PurchasedProduct
    {
        public int mepiTenantid { get; set; }
        public int mepiMemberproductinfoid { get; set; }
        public int mepiProductid { get; set; }
        public int mepiPackageid { get; set; }
        public int? mepiCampaignid { get; set; }
        public int mepiMemberid { get; set; }
        public object mepiProducttypeinfo { get; set; }
        public int mepiGrouptypeid { get; set; }
        public object mepiGroupguid { get; set; }
        /// <summary>
        /// Amounts are ints, and nothing enforces how they relate. For example, mepiBasecost 100
        /// with mepiDiscountamount 20 may sit beside any mepiActualamount. The package, campaign
        /// and user discounts are separate fields too.
        /// </summary>
        public int mepiBasecost { get; set; }
        public int mepiDiscountamount { get; set; }
        public int? mepiDiscountpercent { get; set; }
        public int mepiActualamount { get; set; }
        public string mepiStatus { get; set; }
        public string mepiActivationdate { get; set; }
        public string mepiExpirydate { get; set; }
        public string mepiComments { get; set; }
        public int mepiCreatedby { get; set; }
        public int? mepiUpdatedby { get; set; }
        public string mepiCreateddate { get; set; }
        public string mepiUpdateddate { get; set; }
        public string mepiMemberproducttype { get; set; }
        public int? mepiBalanceamount { get; set; }
        public string mepiGrouppaymentid { get; set; }
        public int? mepiPackagediscount { get; set; }
        public int? mepiCampaigndiscount { get; set; }
        public int mepiUserdiscount { get; set; }
        public object mepiGroupdiscount { get; set; }
        public int mepiMaxFreezingDay { get; set; }
        public int mepiMinFreezingDay { get; set; }
        public int? mepiTransferable { get; set; }
        public int mepiProdvaliddays { get; set; }
        public int mepiProdusabledays { get; set; }
        public int mepiNoofsession { get; set; }
        public string mepiProdtype { get; set; }
        public string mepiGuid { get; set; }
        public object mepiDocumentrequired { get; set; }
        /// <summary>
        /// Most numbered mepiColumn fields are object; only 1, 7, 25 and 27 are typed string.
        /// Values must be cast by their runtime type.
        /// </summary>
        public string mepiColumn1 { get; set; }
        public object mepiColumn2 { get; set; }
        public object mepiColumn3 { get; set; }
        public object mepiColumn4 { get; set; }
        public object mepiColumn5 { get; set; }
        public object mepiColumn6 { get; set; }
        public string mepiColumn7 { get; set; }
        public object mepiColumn8 { get; set; }
        public object mepiColumn9 { get; set; }
        public object mepiColumn10 { get; set; }
        public object mepiColumn11 { get; set; }
        public object mepiColumn12 { get; set; }
        public object mepiColumn13 { get; set; }
        public object mepiColumn14 { get; set; }
        public object mepiColumn15 { get; set; }
        public object mepiColumn16 { get; set; }
        public object mepiColumn17 { get; set; }
        public object mepiColumn18 { get; set; }
        public object mepiColumn19 { get; set; }
        public object mepiColumn20 { get; set; }
        public object mepiColumn21 { get; set; }
        public object mepiColumn22 { get; set; }
        public object mepiColumn23 { get; set; }
        public object mepiColumn24 { get; set; }
        public string mepiColumn25 { get; set; }
        public string mepiColumn27 { get; set; }
        public object mepiColumn28 { get; set; }
        public object mepiColumn29 { get; set; }
        public object mepiColumn30 { get; set; }
        public object mepiColumn26 { get; set; }
        public object mepiColumn31 { get; set; }
        public object mepiColumn32 { get; set; }
        public object mepiColumn33 { get; set; }
        public object mepiColumn34 { get; set; }
        public object mepiColumn35 { get; set; }
        public object mepiTransferedtoactdate { get; set; }
        public object mepiColumn36 { get; set; }
        public bool processdata { get; set; }
        public object mepiCopyid { get; set; }
        public int mepiContractid { get; set; }
        public bool mepiIsrecurring { get; set; }
        public object mepiRecurringprice { get; set; }
        public object mepiProdvaliddaysOrg { get; set; }
        public object mepiProdusabledaysOrg { get; set; }
        public object mepiNoofsessionOrg { get; set; }
        /// <summary>
        /// ProdName through unbooked carry no mepi prefix. The session counts are independent ints:
        /// totalsession 10 with used 3 does not set available to 7 here.
        /// </summary>
        public string ProdName { get; set; }
        public string Prodicon { get; set; }
        public int totalsession { get; set; }
        public int used { get; set; }
        public int available { get; set; }
        public int booked { get; set; }
        public int unbooked { get; set; }
    }

    /// <summary>
    /// Both lists hold PurchasedProduct, including the packages. Neither is created by a
    /// constructor, so both are null until assigned, unlike the lists in ProdPackCamp's classes.
    /// </summary>
    public class PruchasedProdPackCamp
    {
        public List<PurchasedProduct> products { get; set; }
        public List<PurchasedProduct> packages { get; set; }
    }
}
