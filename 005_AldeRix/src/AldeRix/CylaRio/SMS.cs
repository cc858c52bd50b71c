/*
 * Carries a tenant id, optional company and template ids and a template name as public fields.
 */
using System;

namespace AldeRix.CylaRio
{
    public class SMS
    {            
        public string smtp_tenantId;
        public Nullable<int> smte_CompanyId;
        public Nullable<int> smte_templateId;
        public string smtp_Template_Name;       
    }
}
