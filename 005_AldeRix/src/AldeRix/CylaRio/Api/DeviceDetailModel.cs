/*
 * One device record tied to a member and tenant, with mobile number, OS version, model, device
 * name and tockenkey strings.
 */
namespace AldeRix.CylaRio.Api
{
    public class DeviceDetailModel
    {
        public long autoid { get; set; }
        public string mobileno { get; set; }
        public string osversion { get; set; }
        public string devicemodelno { get; set; }
        public string device { get; set; }
        public string tockenkey { get; set; }
        public int tenantid { get; set; }
        public long memberid { get; set; }
    }
}
