/*
 * Holds the result of a billing call: a success flag, a message, bill and receipt numbers, and
 * group and per-insured membership IDs.
 */
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using AldeRix.CylaRio;
namespace AldeRix.QuavoLin
{
    public class BillingresPonse
    {
        public bool success { get; set; }
        public string message { get; set; }

        public string billno { get; set; }
        public string reciptid { get; set; }
        public string GroupMembershipID { get; set; }
        public string[] Insmembershipids { get; set; }
    }
}
