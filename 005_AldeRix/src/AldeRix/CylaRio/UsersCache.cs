/*
 * Holds three string values and a list of UserTenantAccessLinkCache; the list is null until it is
 * assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace AldeRix.CylaRio
{
    public class UsersCache
    {

        public string ufm { get; set; }
        public string ulm { get; set; }
        public string ul { get; set; }
        public List<UserTenantAccessLinkCache> utal { get; set; }

    }
}
