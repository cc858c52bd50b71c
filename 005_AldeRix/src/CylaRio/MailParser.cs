/*
 * Carries the fields of one parsed lead, covering contact, location, company and timing values.
 * Every member is a string, so dates, times, pincodes and ids arrive unparsed and unchecked.
 */
namespace CylaRio
{
   public class MailParser
    {
        public string leadid { get; set; }
        public string leadtype { get; set; }
        public string prefix { get; set; }
        public string name { get; set; }
        public string mobile { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string date { get; set; }
        public string category { get; set; }
        public string area { get; set; }
        public string city { get; set; }
        public string brancharea { get; set; }
        /// <summary>
        /// dncmobile and dncphone are kept as separate strings from mobile and phone.
        /// </summary>
        public string dncmobile { get; set; }
        public string dncphone { get; set; }
        public string company { get; set; }
        public string pincode { get; set; }
        public string time { get; set; }
        public string branchpin { get; set; }
        public string parentid { get; set; }
       
    }
}
