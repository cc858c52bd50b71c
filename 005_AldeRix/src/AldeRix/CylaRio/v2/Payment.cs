/*
 * One payment line: mode, instrument and card details, amount, comments and status. amountpaid is
 * double, and type and value mirror Sessiontype's pair.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Payment
	{
		public string paymentmode { get; set; }
		public string instrumentno { get; set; }
		public string instrumentdate { get; set; }
		public string instrumentexpiry { get; set; }
		public string bankname { get; set; }
		public string branchname { get; set; }
		public string cardtype { get; set; }
		public string machinetype { get; set; }
		public string authcode { get; set; }
		public double amountpaid { get; set; }
		public string comments { get; set; }
		public string status { get; set; }
		public string type { get; set; }
		public int value { get; set; }
	}
}
