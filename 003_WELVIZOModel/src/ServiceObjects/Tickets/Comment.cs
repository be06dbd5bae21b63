/*
 * One comment on a ticket as read from JSON: its id, its author as a plain string, its time and
 * its text.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Tickets
{
    public class Comment
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
