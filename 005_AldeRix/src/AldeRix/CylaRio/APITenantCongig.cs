/*
 * A property-only record with no logic that ties a company and tenant to an integration type, with
 * an on/off Status, an authentication key and created/updated audit stamps.
 */
using System;

namespace AldeRix.CylaRio
{
    public class APITenantCongig
    {
        public int ID { get; set; }
        public int CompanyID { get; set; }
        public int Tenantid { get; set; }
        public bool Status { get; set; }
        public int IntegerationTypeID { get; set; }
        public string AuthenticationKey { get; set; }
        public DateTime CreatedDate { get; set; }
        public int Createdby { get; set; }
        public DateTime UpdateDate { get; set; }
        public int Updateby { get; set; }
    }
}
