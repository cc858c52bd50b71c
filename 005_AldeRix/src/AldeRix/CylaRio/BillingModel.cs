namespace AldeRix.CylaRio
{
    /// <summary>
    /// Summary description for BillingModel
    /// </summary>
    public class BillingModel
    {
        /// <summary>
        /// Request graph for a billing save. Every array may be null when that part of the sale is
        /// absent, so readers must check before looping.
        /// </summary>
        public ClsPaymentData[] ClsPaymentData { get; set; }
        /// <summary>
        /// The Org arrays mirror the working arrays next to them, so a field added to one class
        /// usually needs adding to its pair.
        /// </summary>
        public ClsPaymentDataOrg[] ClsPaymentDataOrg { get; set; }
        public ClsAdditionalPaymentData[] ClsAdditionalPaymentData {get;set;}
        public ClsAdditionalPaymentDataOrg[] ClsAdditionalPaymentDataOrg {get;set;}
        public ClsBillingData ClsBillingData { get; set; }
        public ClsMembershipData[] ClsMembershipData { get; set; }
        public ClsMembershipDataOrg[] ClsMembershipDataOrg { get; set; }
        public ClsFollowupData ClsFollowupData { get; set; }
        public ClsContractManagementENT ClsContractData { get; set; }

        /// <summary>
        /// 05-DEC-2018 : PF-1748
        /// </summary>
        public bool iscreditcarddeailscompulsory { get; set; }
        /// <summary>
        /// Field with a default of false, not a property. Serializers that only handle properties
        /// will skip it.
        /// </summary>
        public bool isFamilyOrCorpMembership = false;
        public bool isdebitcarddeailscompulsory { get; set; }
        public int Companyid { get; set; }
        /// <summary>
        /// Defaults to "Billed" for every new model unless a caller overwrites it.
        /// </summary>
        public string BILL_STATUS="Billed";

        /// <summary>
        /// 16-APRIL-2019 : PF-1820
        /// </summary>
        public ClsGroupMembersForContract ClsGroupMembersForContract { get; set; }
        public bool iscontractgroupbill { get; set; }

        /// <summary>
        /// 17-MAY-2019 : PF-2143
        /// </summary>
        public bool isagreementenabled { get; set; }
        public bool iselasticsearchenable { get; set; }
        public string es_index { get; set; }
        /// <summary>
        /// 02-JUL-2019 : PF-1746
        /// </summary>
        public int offerbillcount { get; set; }
        /// <summary>
        /// Kept as plain ints, so an unset count reads as zero, not as missing.
        /// </summary>
        public int offercurrentbillcount { get; set; }
        public int firstbillno { get; set; }
        /// <summary>
        /// 31-OCT-2019 : PG-957
        /// </summary>
        public int offerbilltype { get; set; }

        /// <summary>
        /// 30-12-2019 : Sales Employee access
        /// </summary>
        public ClsMembershipActivationExpiryUpdate[] ClsMembershipActivationExpiryUpdate { get; set; }

        /// <summary>
        /// PF-3022 : Staff and Client HLT PT Challenge
        /// </summary>
        public ClsCustomerMembership[] ClsCustomerMembership { get; set; }

        /// <summary>
        /// 7-FEB-2020 : PF-3094             : Overlapping Validations 
        /// 10-FEB-2020 : PF-3094 Remark     : Not all overlapping should be checked, specific types only to be checked
        /// </summary>
        public ClsCheckOverlappingProducts[] ClsCheckOverlappingProducts { get; set; }


    }
}
