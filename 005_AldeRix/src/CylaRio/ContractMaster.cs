/*
 * Describes a contract and its pricing rules as plain data. A ContractMaster carries header fields
 * plus two child lists, ContractProducts and ContractAdditionalPayment, which hold the contract's
 * linked products and additional payments. The two Campaign classes repeat the product and payment
 * shape, adding their own id, discount and net figures. Most members are nullable, so an absent
 * value reads as null rather than zero. No class here has logic of its own.
 */
using System;
using System.Collections.Generic;

namespace CylaRio
{
    /// <summary>
    /// Top-level contract record; its child lists start as null and must be assigned before
    /// anything enumerates them.
    /// </summary>
    public class ContractMaster
    {
        #region Properties

        public int? ContractID { get; set; }
        public int? CompanyId { get; set; }//companyid
        public int? Tenantid { get; set; }
        public string TenantProductTypeID { get; set; }
        public string CompanyProductTypeID { get; set; }
        public string CompanyProductID { get; set; }
        public string TenantProductId { get; set; }
        public string ContractName { get; set; }
        public bool? Status { get; set; }
        public int? Occurance { get; set; }
        public string AfterContractOption { get; set; }
        public int? RenewalContractId { get; set; }
        public string AdjusementType { get; set; }
        public string AdjustPriceOption { get; set; }
        /// <summary>
        /// This is a decimal, while the same-named member on ContractProducts is a string, so
        /// moving a value between them needs a parse or a format.
        /// </summary>
        public decimal? AdjustPriceValue { get; set; }
        public bool? TerminateOnline { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public int? Min_Installment_No { get; set; }
        public string Min_Contract_Period { get; set; }
        public string PercentageOf_Days_ForInstallment { get; set; }
        public int? Billing_Cycle { get; set; }
        public decimal? ContractPrice { get; set; }
        public int? intallmentcancel { get; set; }
        public int? freezeallowed { get; set; }
        public bool? considerformembertype { get; set; }
        public string suspensionperiod { get; set; }
        public string Freezepriceoption { get; set; }
        /// <summary>
        /// Unlike most of its neighbours this is not nullable, so an unset value reads as 0 and
        /// can't be told apart from a real zero.
        /// </summary>
        public int Freezepricevalue { get; set; }
        /// <summary>
        /// There is no initialiser, so the list is null on a new instance, not empty.
        /// </summary>
        public List<ContractProducts> ContractProducts { get; set; }
        public List<ContractAdditionalPayment> ContractAdditionalPayment { get; set; }
        /// <summary>
        /// Int16, so values must fit in -32768 to 32767.
        /// </summary>
        public Int16 Prorata_Discount { get; set; }
        #endregion
        /// <summary>
        /// Declared outside the Properties region and not nullable, so both default to 0.
        /// </summary>
        public int NoOfGroupMembers { get; set; }
        public int GroupId { get; set; }
    }

    public class ContractProducts
    {
        #region Properties

        public int? TenantId { get; set; }
        public int? ContractID { get; set; }
        public int? ProductID { get; set; }
        public int? PackageID { get; set; }
        public int? CampaignID { get; set; }
        public decimal? Price { get; set; }
        public bool? IsRecurring { get; set; }

        public string AdjusementType { get; set; }
        public string AdjustPriceOption { get; set; }
        /// <summary>
        /// Stored as a string, unlike the decimal AdjustPriceValue on ContractMaster.
        /// </summary>
        public string AdjustPriceValue { get; set; }


        #endregion
    }

    /// <summary>
    /// Links a payment to a contract only by its master id and a recurring flag; names and amounts
    /// are not carried here.
    /// </summary>
    public class ContractAdditionalPayment
    {
        #region Properties

        public int? AdditionalPaymentMstId { get; set; }
        public bool? IsRecurring { get; set; }

        #endregion

    }

    /// <summary>
    /// Same fields as ContractProducts plus a row id, product type, discount and net price; nothing
    /// here computes NetPrice from Price and Discount.
    /// </summary>
    public class CampaignContractProducts
    {
        #region Properties

        public int? id { get; set; }
        public int? TenantId { get; set; }
        public int? ContractID { get; set; }
        public int? ProductID { get; set; }
        public int? PackageID { get; set; }
        public int? CampaignID { get; set; }
        public decimal? Price { get; set; }
        public bool? IsRecurring { get; set; }

        public string AdjusementType { get; set; }
        public string AdjustPriceOption { get; set; }
        public string AdjustPriceValue { get; set; }
        public int? ProductTypeId { get; set; }
        public decimal? Discount { get; set; }
        public decimal? NetPrice { get; set; }

        #endregion
    }
    public class CampaignContractAdditionalPayment
    {
        #region Properties

        public int? id { get; set; }
        public int? TenantId { get; set; }
        public int? AdditionalPaymentMstId { get; set; }
        public string Name { get; set; }
        public bool? Type { get; set; }
        public string computationType { get; set; }
        public decimal? computationAmount { get; set; }
        /// <summary>
        /// Nullable bool here, whereas AdditonalPaymentMaster_Entity keeps multiplicity as an int.
        /// </summary>
        public bool? multiplicity { get; set; }
        public string comment { get; set; }
        public int? createdby { get; set; }
        public int? updatedby { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset date is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime createddate { get; set; }
        public DateTime updateddate { get; set; }
        public int? NoofTimes { get; set; }
        public string status { get; set; }
        public int? GroupId { get; set; }
        public string ServiceOwner { get; set; }
        public string level { get; set; }
        public string compulsory { get; set; }
        public bool? Calculateloyality { get; set; }
        public long? EventId { get; set; }
        public string BgColor { get; set; }
        public string Icon { get; set; }
        public int? ContractId { get; set; }
        public int? CampaignID { get; set; }
        public decimal? Discount { get; set; }
        public bool? IsRecurring { get; set; }
        public decimal? NetCost { get; set; }
        #endregion
    }
}
