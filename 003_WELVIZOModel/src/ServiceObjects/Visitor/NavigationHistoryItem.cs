/*
 * Carries one visited URL with its id and date, mapped from lowercase JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Visitor
{
	public class NavigationHistoryItem
	{
		[JsonProperty("id")]
		public String Id { get; set; }

		[JsonProperty("date")]
		public DateTime Date { get; set; }

		[JsonProperty("url")]
		public String Url { get; set; }
	}
}
