/*
 * A member with names, center, home club, contacts, address, status, wallet credit, balance,
 * follow-up, membership and schedules. It inherits Filter, so each instance also carries paging
 * and sort fields. Schedule_v2 in turn lists Member objects, so members and schedules can nest
 * inside each other.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Member : Filter
    {
        public long id { get; set; }
        [Required]
		public string firstname { get; set; }
		public string middlename { get; set; }
		public string lastname { get; set; }

        [Required]
		public int centerid { get; set; }
		public int homeclubid { get; set; }
		public string homeclub { get; set; }
		public string dateofbirth { get; set; }
		public string gender { get; set; }
        [Required]
		public string[] contactno { get; set; }
		public Address address { get; set; }
        [Required]
		public string email { get; set; }
		public string status { get; set; }
		public Sessionowner clientrep { get; set; }
		public string membersince { get; set; }
		public WalletCredit walletcredit { get; set; }
		public double balancedue { get; set; }
		public string photo { get; set; }
        /// <summary>
        /// [JsonIgnore] keeps paidstatus out of JSON both ways, so it is only set in code.
        /// </summary>
        [JsonIgnore]
        public string paidstatus { get; set; }
        public long schedulestatus_id { get; set; }
        public string schedulestatus_name { get; set; }
        public string createdby { get; set; }
        public int companyid { get; set; }


        public string nationalid { get; set; }
        public string nationalidtype { get; set; }
        public Followup followup { get; set; }
        public string lastattendedat { get; set; }
        public string lastattendedon { get; set; }
        public Membership membership { get; set; }
        public List<Schedule_v2> schedules { get; set; }
    }

	public class WalletCredit
	{
		public string currency { get; set; }
		public decimal amount { get; set; }
	}
}
