/*
 * A serializable API result shape. success and error are strings, not bools, smsotp reads 0 when
 * unset, and memberid is long?, so an absent member stays null.
 */
using System;

namespace AldeRix.CylaRio
{
    [Serializable]
    public class NEnquiryApiResult
    {
        public string success { get; set; }
        public string error { get; set; }
        public string msg { get; set; }
        public string message { get; set; }
        public long? memberid { get; set; }
        public string errormessage { get; set; }
        public int smsotp { get; set; }
        public string billno { get; set; }
        public string receiptid { get; set; }
    }
}
