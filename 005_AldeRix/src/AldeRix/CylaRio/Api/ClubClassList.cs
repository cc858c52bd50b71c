/*
 * A class-list query whose tenantid carries [JsonIgnore], so Newtonsoft.Json neither writes nor
 * reads it.
 */
using Newtonsoft.Json;
using System;

namespace AldeRix.CylaRio.Api
{
    public class ClubClassList
    {
        public string authenticationkey { get; set; }
        public int noofrecords { get; set; }
        public DateTime startdate { get; set; }
        [JsonIgnore]
        public int tenantid { get; set; }
    }
}
