/*
 * Bundles an admin's id, logon and name with the tenant, its timezone string, and the company;
 * Class.tenantadmin holds one.
 */
namespace AldeRix.CylaRio.Api
{
    public class TenantAdmin
    {
        public int adminid { get; set; }
        public string adminlogon { get; set; }
        public string adminname { get; set; }
        public int tenantid { get; set; }
        public string tenantname { get; set; }
        public string tenanttimezone { get; set; }
        public int companyid { get; set; }
        public string companyname { get; set; }
    }
}
