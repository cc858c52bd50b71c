/*
 * A purpose with long id, name, subpurpose, description, icon, color strings and a chargeable
 * bool.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Purpose
	{
    	public long id { get; set; }
		public string name { get; set; }
		public string subpurpose { get; set; }
		public string description { get; set; }
		public string icon { get; set; }
		public string darkcolor { get; set; }
		public string lightcolor { get; set; }
		public bool chargeable { get; set; }
	}
}
