/*
 * An invoice with bill number, creator, centers, balance and logo, nesting the Member, that
 * member's Membership and a list of Payment entries; dates are strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Invoice
	{
		public long id { get; set; }
		public string billno { get; set; }
		public string purchasedate { get; set; }
		public long createdbyid { get; set; }
		public string createdby { get; set; }
		public string createddate { get; set; }
		public string billed_at_center { get; set; }
		public string billed_for_center { get; set; }
		public decimal balance { get; set; }
		public string termsandcondition { get; set; }
		public string logo { get; set; }
		public Member member { get; set; }
		public Membership membership { get; set; }
		public List<Payment> payments { get; set; }
	}
}
