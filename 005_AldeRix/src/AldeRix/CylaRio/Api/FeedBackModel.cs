/*
 * A feedback entry: who sent it, for which tenant and company, the text itself, and app and device
 * details. DeviceRAWDetails keeps the device data as one unparsed string next to the separate
 * device fields.
 */
namespace AldeRix.CylaRio.Api
{
    public class FeedBackModel
    {
        public long id { get; set; }
        public int FeedbackByID { get; set; }
        public int Tenantid { get; set; }
        public int Companyid { get; set; }
        public bool isbranded { get; set; }
        public string FeedbackContent { get; set; }
        public string FeedbackBy { get; set; }
        public string AppVersion { get; set; }
        public string MobileNo { get; set; }
        public string OSVersion { get; set; }
        public string Device { get; set; }
        public string Devicemodelno { get; set; }
        public string DeviceRAWDetails { get; set; }
    }
}
