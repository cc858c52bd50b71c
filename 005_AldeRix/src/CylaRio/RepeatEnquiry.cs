/*
 * Holds one repeat enquiry and its follow-up details as public string fields. Dates, amounts and
 * ids therefore stay unparsed, and code that binds only to properties will not see them.
 */
namespace CylaRio
{
    public class RepeatEnquiry
    {
        public string TenantId;
        public string memberid;
        public string txtenquirydate;
        public string meco_source;
        public string enquiry_type;
        public string Customerowner;
        public string Customerownername;
        public string chklstServicesInterestedIn;
        /// <summary>
        /// from is a C# contextual keyword but is still a valid field name.
        /// </summary>
        public string from;
        public string CO;
        public string mode;
        public string comments;
        public string follupdate;
        public string nextfollupdate;
        public string folluptype;
        public string callresp;
        public string convertibility;
        public string expdate;
        public string expamt;
        public string follupstatus;
        public string nextfolluptime;
        public string contactype;
        public string assignto;

    }
}
