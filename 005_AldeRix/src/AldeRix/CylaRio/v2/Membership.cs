/*
 * Membership and Contract each list products, packages and campaigns; Package lists products, so
 * product lists occur at several levels. Every list stays null until set.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Membership
	{
		public List<Product> products { get; set; }
		public List<Package> packages { get; set; }
		public List<Campaign> campaigns { get; set; }
		public List<Contract> contracts { get; set; }
	}

	public class Contract
	{
		public int id { get; set; }
		public string name { get; set; }
		public List<Product> products { get; set; }
		public List<Package> packages { get; set; }
		public List<Campaign> campaigns { get; set; }
	}

	public class Package
	{
		public int id { get; set; }
		public string name { get; set; }
		public string purchase_date { get; set; }
		public string status { get; set; }
		public string activation_date { get; set; }
		public string expiry_date { get; set; }
		public List<Product> products { get; set; }
	}
}
