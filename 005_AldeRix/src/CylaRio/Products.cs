/*
 * Holds one product's full definition: prices, validity and usage limits, freezing rules, session
 * and installment settings, ledger and tax fields, and flags for website display and purchase
 * rules. Most flags are ints rather than bools, and several freezing and upgrade settings are
 * strings.
 */
namespace CylaRio
{
    public class Products
    {
        public int tenantid { get; set; }
        public int productid { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Prices are double, so amounts like 0.1 are not exact in binary floating point.
        /// </summary>
        public double membershipprice { get; set; }
        public double nonmembershipprice { get; set; }
        public int validdays { get; set; }
        public string checkin_appt { get; set; }
        public string session_days { get; set; }
        public int usabledays { get; set; }
        public int usablesessions { get; set; }
        public int status { get; set; }
        public string description { get; set; }
        public int type { get; set; }
        public int maxfreezingdays { get; set; }
        public int minfreezingdays { get; set; }
        /// <summary>
        /// freezingvalue and freezingcycle are int?, while maxfreezingdays and minfreezingdays are
        /// plain ints, so only the first two can be null.
        /// </summary>
        public int? freezingvalue { get; set; }
        public string freezingoption { get; set; }
        public string fromamount { get; set; }
        public int? freezingcycle { get; set; }
        public int transferable { get; set; }
        public int reciprocitydays { get; set; }
        public int sessionduration { get; set; }
        public int unchargablenoshows { get; set; }
        public int standalone { get; set; }
        public int showonwebsite { get; set; }
        public int paymenttype { get; set; }
        /// <summary>
        /// noofinstallment has no lower bound here, so 0 is allowed.
        /// </summary>
        public int noofinstallment { get; set; }
        public string tally_ledger { get; set; }
        public string upgradelockdays { get; set; }
        public int groupid { get; set; }
        public int canbepurchaseasnonmember { get; set; }
        public int subgroupid { get; set; }
        public string receivableacount { get; set; }
        public string earned { get; set; }
        public string unearned { get; set; }
        public string code { get; set; }
        public string checksessionownerproductwiseforappointmentwith { get; set; }
        /// <summary>
        /// This is the only bool member; the other flags are ints or strings.
        /// </summary>
        public bool isbasemembershippurchased { get; set; }
        public string freezewith { get; set; }
        public string freezeattempt { get; set; }
        public string freezedaysallowed { get; set; }
        public string freezetype { get; set; }
        public int ishomerate { get; set; }
        public int taxrateid{ get; set; }
        public int taxtype { get; set; }

    }
}
