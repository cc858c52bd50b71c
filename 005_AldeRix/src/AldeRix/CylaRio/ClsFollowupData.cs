/*
 * Follow-up call details held once by BillingModel. Every field is a string, dates and expectedamt
 * included, so formats are whatever the caller puts in.
 */
namespace AldeRix.CylaRio
{
    public class ClsFollowupData
    {
        public string followuptype { get; set; }
        public string followupstatus { get; set; }
        public string callresponse { get; set; }
        public string callcomments { get; set; }
        public string callconvertibility { get; set; }
        public string followupdate { get; set; }
        public string nextfollowupdate { get; set; }
        public string nextdate { get; set; }
        public string expecteddate { get; set; }
        public string expectedamt { get; set; }
        public string contacttype { get; set; }
        public string message { get; set; }

        public string assignto { get; set; }

    }
}
