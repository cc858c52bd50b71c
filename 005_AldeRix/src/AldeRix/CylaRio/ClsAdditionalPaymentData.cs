/*
 * Additional charge lines for a bill, all as public auto-properties with no logic. BillingModel
 * holds an array of each of the two classes here. Most amounts, discounts, dates and ids are kept
 * as strings, so any parsing and validation is left to the code that reads them. The recurring
 * amount and percentage are the only decimal fields. The second class has the same core fields but
 * drops a few of the first's.
 */
using System.Collections.Generic;

namespace AldeRix.CylaRio
{
    #region ClsAdditionalPaymentData

    /// <summary>
    /// Carries no defaults of its own: strings and the list start as null, bools as false, decimals
    /// as zero.
    /// </summary>
    public class ClsAdditionalPaymentData
    {
        public string adpy_Name { get; set; }
        public string adpy_Type { get; set; }
        public string adpy_comuteType { get; set; }
        /// <summary>
        /// This and adpy_discount are strings, so a value like "10.50" has to be parsed before any
        /// arithmetic.
        /// </summary>
        public string adpy_comuteAmount { get; set; }
        public string adpy_multiplicity { get; set; }
        public string adpy_status { get; set; }
        public string adpy_MemberProductGroupID { get; set; }
        public string adpy_description { get; set; }
        public string adpy_ServiceOwner { get; set; }
        public string adpy_RateServices { get; set; }
        public string adpy_Comments { get; set; }
        public string adpy_discount { get; set; }

        /// <summary>
        /// 20-JUN-2018
        /// </summary>
        public bool IsRecurring { get; set; }
        /// <summary>
        /// Exists only on this class, not on ClsAdditionalPaymentDataOrg, so it is lost when a line
        /// is carried over into that shape.
        /// </summary>
        public bool isDepositePayment { get; set; }
        public string ContractId { get; set; }
        public string originalamount { get; set; }
        /// <summary>
        /// Unlike originalamount and adpy_comuteAmount, these two are decimal, so they can't be
        /// null and read as 0 when never set.
        /// </summary>
        public decimal RecurringAmount { get; set; }
        public decimal RecurringPercentage { get; set; }

        /// <summary>
        /// 19-APRIL-2019 : PF-1820
        /// </summary>
        public string groupid { get; set; }

        /// <summary>
        /// Lot and stock fields are plain strings; the type does not tie expdate to mfgdate or
        /// check that either one parses as a date.
        /// </summary>
        public string expdate { get; set; }
        public string mfgdate { get; set; }
        public string mfgby { get; set; }
        public string mainlotno { get; set; }
        public string stockid { get; set; }
        public string CurrentStock_Lot { get; set; }
        /// <summary>
        /// The period bounds are unparsed strings, and nothing here makes FromDate come before
        /// ToDate.
        /// </summary>
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        /// <summary>
        /// 20-MAY-2019 : PG-572 : Service Catalog
        /// </summary>
        public string adpy_id { get; set; }
        /// <summary>
        /// Present only on this class, like isDepositePayment and the two recurring decimals.
        /// </summary>
        public string hasgvCode { get; set; }

        /// <summary>
        /// Null until assigned, so check for null before iterating the list.
        /// </summary>
        public List<TaxDetails> taxdetails { get; set; }
    }
    #endregion

    #region ClsAdditionalPaymentDataOrg

    /// <summary>
    /// Same core fields as ClsAdditionalPaymentData but without isDepositePayment, RecurringAmount,
    /// RecurringPercentage or hasgvCode.
    /// </summary>
    public class ClsAdditionalPaymentDataOrg
    {
        public string adpy_Name { get; set; }
        public string adpy_Type { get; set; }
        public string adpy_comuteType { get; set; }
        public string adpy_comuteAmount { get; set; }
        public string adpy_multiplicity { get; set; }
        public string adpy_status { get; set; }
        public string adpy_MemberProductGroupID { get; set; }
        public string adpy_description { get; set; }
        public string adpy_ServiceOwner { get; set; }
        public string adpy_RateServices { get; set; }
        public string adpy_Comments { get; set; }
        public string adpy_discount { get; set; }

        /// <summary>
        /// 20-JUN-2018
        /// </summary>
        public bool IsRecurring { get; set; }
        public string ContractId { get; set; }
        public string originalamount { get; set; }
        public string groupid { get; set; }

        public string expdate { get; set; }
        public string mfgdate { get; set; }
        public string mfgby { get; set; }
        public string mainlotno { get; set; }
        public string stockid { get; set; }
        public string CurrentStock_Lot { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        /// <summary>
        /// 20-MAY-2019 : PG-572 : Service Catalog
        /// </summary>
        public string adpy_id { get; set; }
        public List<TaxDetails> taxdetails { get; set; }
    }
    #endregion
}
