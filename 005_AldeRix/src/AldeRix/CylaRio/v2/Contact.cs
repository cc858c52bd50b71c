/*
 * Three plain shapes: a session type with name, type, value and duration; a freeze cycle with
 * type, amount type, amount and maximum cycles; and a follow-up holding call details and dates.
 * All follow-up dates are strings, expectedamt is decimal, and Freezecycle.amount is double.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Sessiontype
	{
		public string name { get; set; }
		public string type { get; set; }
		public int value { get; set; }
		public int duration { get; set; }
	}

	public class Freezecycle
	{
		public string type { get; set; }
		public string amounttype { get; set; }
		public double amount { get; set; }
		public int maxcycle { get; set; }
	}

	public class Followup
	{
		public string type { get; set; }
		public string status { get; set; }
		public string date { get; set; }
		public string nextdate { get; set; }
		public string callresponse { get; set; }
		public string callcomments { get; set; }
		public string callconvertibility { get; set; }
		public string nextfollowupdateandtime { get; set; }
		public string expecteddate { get; set; }
		public decimal expectedamt { get; set; }
		public string contacttype { get; set; }
		/// <summary>
		/// assignto is UInt32, so negative ids cannot be stored.
		/// </summary>
		public UInt32 assignto { get; set; }
		public string contact { get; set; }
	}
}
