/*
 * Carries username and password fields, old and new passwords, and token fields together;
 * expires_in is an int while issued and expires are strings.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Authorize
	{
		public string username { get; set; }
		public string password { get; set; }
		public string old_password { get; set; }
		public string new_password { get; set; }
		public string access_token { get; set; }
		public string token_type { get; set; }
		public int expires_in { get; set; }
		public string refresh_token { get; set; }
		public string issued { get; set; }
		public string expires { get; set; }
	}
}
