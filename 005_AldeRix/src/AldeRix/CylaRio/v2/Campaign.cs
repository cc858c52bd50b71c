/*
 * A campaign with name, status and date strings, plus the products and packages it includes, both
 * null until set.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Campaign
	{
		public int id { get; set; }
		public string name { get; set; }
		public string purchase_date { get; set; }
		public string status { get; set; }
		public string activation_date { get; set; }
		public string expiry_date { get; set; }
		public List<Product> products { get; set; }
		public List<Package> packages { get; set; }
	}
}
