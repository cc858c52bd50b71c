/*
 * Four integer session counts; nothing here keeps them consistent with each other.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class Session
	{
		public int available { get; set; }
		public int booked { get; set; }
		public int unbooked { get; set; }
		public int used { get; set; }
	}
}
