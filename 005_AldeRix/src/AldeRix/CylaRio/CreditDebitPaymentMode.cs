/*
 * Ten boolean flags, one for each named credit or debit payment field, and every flag starts
 * false.
 */
namespace AldeRix.CylaRio
{
    public class CreditDebitPaymentMode
    {
        public bool amt { get; set; }
        public bool bankname { get; set; }
        public bool authcode { get; set; }
        public bool cardtype { get; set; }
        public bool tenantid { get; set; }
        public bool branchname { get; set; }
        public bool machinetype { get; set; }
        public bool instrumentno { get; set; }
        public bool instrumentexpiry { get; set; }
        public bool instrumentdate { get; set; }
    }
}
