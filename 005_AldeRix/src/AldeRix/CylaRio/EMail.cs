/*
 * Carries a tenant id string, optional company and template ids, a title and an integer priority
 * as public fields.
 */
using System;

namespace AldeRix.CylaRio
{
    public class EMail
    {       
        public string emte_tenantId;
        public Nullable<int> emte_companyId;
        public Nullable<int> emte_templateId;
        public string emte_title;
        public int emte_Priority;       
    }
}
