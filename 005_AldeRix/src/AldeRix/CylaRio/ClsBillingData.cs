/*
 * Bill header for one billing operation; BillingModel holds exactly one, not an array. It mixes
 * typed values (DateTime, int, decimal, short) with amounts kept as strings. A reader therefore
 * has to parse the string totals, while the typed ones are ready for arithmetic. No member has
 * logic or defaults of its own.
 */
using System;

namespace AldeRix.CylaRio
{
    public class ClsBillingData
    {

        /// <summary>
        /// DateTime is a value type, so this and the other dates read as DateTime.MinValue when
        /// never set, not as null.
        /// </summary>
        public DateTime CurrentDateTime { get; set; }
        public int Tenantid { get; set; }
        public int Memberid { get; set; }
        public int Userid { get; set; }
        public string hidcompulsoryfield { get; set; }
        public string BillOwner { get; set; }
        public string productselected { get; set; }
        /// <summary>
        /// Balance and Userdiscount are decimal, while ReceiptAmtPaid, BillingAmt,
        /// Additionalpaymentamt and membershiptotal are strings; the type keeps no sum or check
        /// between them.
        /// </summary>
        public decimal Balance { get; set; }
        public string ReceiptAmtPaid { get; set; }
        public string BillingAmt { get; set; }

        public string Additionalpaymentamt { get; set; }

        public string membershiptotal { get; set; }
        public string Emailid { get; set; }
        public DateTime Enquirydate { get; set; }
        public string Memberpurchase_sessionownerrequired { get; set; }
        public decimal Userdiscount { get; set; }
        public string ReceiptComments { get; set; }
        public string Billingname { get; set; }
        public DateTime Purchasedate { get; set; }

        public string ExternalBillno { get; set; }
        public string ExternalReceiptno { get; set; }

        public string TenantPrefix { get; set; }
        public DateTime BillingCycleDate { get; set; }
        public int posdecimal { get; set; }
        public string OfflineId { get; set; }
        /// <summary>
        /// Ints default to 0, so an unset Billid, BillAtId or BillForId can't be told apart from an
        /// explicit zero.
        /// </summary>
        public int Billid { get; set; }
        public int BillAtId { get; set; }
        public int BillForId { get; set; }
        public string ac_CardNo { get; set; }
        public string ac_authgroupid { get; set; }
        public string PinNo { get; set; }
        public string createdByName { get; set; }
        public string BillType { get; set; }
        public string Currency { get; set; }
        public string CurrencyName { get; set; }
        public string Timezone { get; set; }

        public string offerid { get; set; }
        public string offername { get; set; }
        public int groupMembershipID { get; set; }

        /// <summary>
        /// 22-MAR-2018 : PF-1158
        /// 0 = campaign type offer bill.
        /// 1 = members bill discount.
        /// </summary>
        public short offertype { get; set; }
        /// <summary>
        /// Kept as a string like the other amount fields, with no parsing done in this type.
        /// </summary>
        public string fixedprice { get; set; }
        public int addpayid { get; set; }
    }
}
