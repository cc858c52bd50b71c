/*
 * One payment instrument with amount, bank, card and auth details, all as strings, so parsing the
 * amount or dates is left to callers.
 */
namespace AldeRix.CylaRio
{
    public class ClsPayment
    {
        public string Amount { get; set; }
        public string instrumentno { get; set; }
        public string instrumentdate { get; set; }
        public string branchname { get; set; }
        public string bankname { get; set; }
        public string cardtype { get; set; }
        public string instrumentexpiry { get; set; }
        public string authcode { get; set; }
        public string paymenttype { get; set; }
    }
}
