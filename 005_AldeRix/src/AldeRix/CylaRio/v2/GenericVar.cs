/*
 * Static basepath and timezone are shared by all code in the process.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class GenericVar
	{
		public static string basepath { get; set; }
		public static string timezone { get; set; }
	}
}
