/*
 * A center record with contact details, address, age limit, member count, brand, prices, opening
 * timings and facilities. Center, like Member and Schedule_v2, inherits Filter, so every instance
 * also carries srno, page, pagesize, sort and sortcolumn. Address, Timing and Facility are its
 * nested parts; Timing keeps day, start and end as strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Center  : Filter
	{
		public int id { get; set; }
		public string name { get; set; }
		public string email { get; set; }
		public string[] contactno { get; set; }
		public string image { get; set; }
		public Address address { get; set; }
		/// <summary>
		/// min_age, active_members, brand_id and membership_id are nullable, so an absent value
		/// stays null instead of reading as 0.
		/// </summary>
		public int? min_age { get; set; }
		public string status { get; set; }
		public int? active_members { get; set; }
		public int? brand_id { get; set; }
		public string brand_name { get; set; }
		public long? membership_id { get; set; }
		/// <summary>
		/// memberprice and nonmemberprice are decimal here but double on Product, so copying
		/// between them needs an explicit conversion.
		/// </summary>
		public decimal memberprice { get; set; }
		public decimal nonmemberprice { get; set; }
		public List<Timing> timings { get; set; }
		public List<Facility> facilities { get; set; }
	}
	

	public class Filter
	{
		public ulong srno { get; set; }
		public int page { get; set; }
		public int pagesize { get; set; }
		public string sort { get; set; }
		public string sortcolumn { get; set; }
	}

	public class Address
	{
		public string address1 { get; set; }
		public string location { get; set; }
		public string latitude { get; set; }
		public string longitude { get; set; }
		public int city_code { get; set; }
		public string city { get; set; }
		public int state_code { get; set; }
		public string state { get; set; }
		public int country_code { get; set; }
		public string country { get; set; }
		/// <summary>
		/// pincode is a ulong, so a code written with leading zeros loses them; city, state and
		/// country codes are plain ints.
		/// </summary>
		public ulong pincode { get; set; }
	}
	public class Timing
	{
		public string day { get; set; }
		public string start { get; set; }
		public string end { get; set; }
	}
	public class Facility
	{
		public int id { get; set; }
		public string description { get; set; }
	}
}
