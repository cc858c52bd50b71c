/*
 * A product with rates, discount, prices, validity, session counts, session type, freeze rules,
 * payment type, centers and timings. Rate and discount are decimal while memberprice and
 * nonmemberprice are double, so mixing them in arithmetic needs explicit conversion. Dates are
 * strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Product
	{
		public long companyproduct_id { get; set; }
		public long id { get; set; }
		public string name { get; set; }
		public string status { get; set; }
		public string purchase_date { get; set; }
		public string activation_date { get; set; }
		public string expiry_date { get; set; }
		public string comment { get; set; }
		public decimal rate { get; set; }
		public decimal discount { get; set; }
		public Session sessions { get; set; }
		public double memberprice { get; set; }
		public double nonmemberprice { get; set; }
		public string description { get; set; }
		public int validdays { get; set; }
		public Sessiontype sessiontype { get; set; }
		public Freezecycle freezecycle { get; set; }
		public int membershiptype { get; set; }
		/// <summary>
		/// accessiblecenters holds bare ints, separate from centers, which holds full Center
		/// objects.
		/// </summary>
		public List<int> accessiblecenters { get; set; }
		public int reciprocitydays { get; set; }
		/// <summary>
		/// transferable, freezeallowed and similar flags are strings, not bools.
		/// </summary>
		public string transferable { get; set; }
		public string unchargablenoshows { get; set; }
		public string canbepurchasedassinglemembership { get; set; }
		public string isbasemembership { get; set; }
		public string showonwebsite { get; set; }
		public Payment paymenttype { get; set; }
		public int daysuntillupgradeallowed { get; set; }
		public int group { get; set; }
		public string freezeallowed { get; set; }
		public string freezetype { get; set; }
		public List<Center> centers { get; set; }
		public List<Timing> timings { get; set; }
	}
}
