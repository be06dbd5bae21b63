/*
 * One note on a visitor as read from JSON: its id, text, author string and date.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Visitor
{
    public class VisitorNote
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }
    }
}
