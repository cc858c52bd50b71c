/*
 * A schedule ties a Center, Purpose, Room, Sessionowner and member list to start and end strings,
 * capacity and waitlist limits, and its creator. It inherits Filter paging fields. Sessionowner is
 * also reused as Member.clientrep.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Room
	{
		public int id { get; set; }
		public string name { get; set; }
	}

	public class Schedule_v2  : Filter
	{
		public long id { get; set; }
		public string recordtype { get; set; }
		public long createdby { get; set; }
		public string createdbyname { get; set; }
		public int maxcapacity { get; set; }
		public int maxwaitlist { get; set; }
		public string startdatetime { get; set; }
		public string enddatetime { get; set; }
		public Center center { get; set; }
		public Purpose purpose { get; set; }
		public Room room { get; set; }
		/// <summary>
		/// A member listed here can hold this same schedule in its schedules, forming a reference
		/// loop that Newtonsoft.Json rejects by default.
		/// </summary>
		public List<Member> members { get; set; }
		public Sessionowner sessionowner { get; set; }
	}

	public class Sessionowner
	{
		public long id { get; set; }
		public string firstname { get; set; }
		public string lastname { get; set; }
		public string email { get; set; }
		public string deparment { get; set; }
		public string photo { get; set; }
		public int countrycode { get; set; }
		public string mobileno { get; set; }
		public string username { get; set; }
	}
}
