/*
 * ErrorResponse holds a description plus a list of field and message pairs.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldeRix.CylaRio.v2
{
	public class ErrorResponse
	{
		public string description { get; set; }
		public List<Error> errors { get; set; }
	}

	public class Error
	{
		public string field { get; set; }
		public string message { get; set; }
	}
}
