/*
 * Holds one call's id and creation time, read from JSON.
 */
using Newtonsoft.Json;
using System;

namespace WELVIZO.Model.ServiceObjects.Visitor
{
	public class CallItem
	{
		public string Id { get; set; }

		[JsonProperty("created_time")]
		public DateTime CreatedTime { get; set; }
	}
}
