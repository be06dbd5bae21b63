/*
 * Maps one note on a call-back: its text, author name, date and a duration given in whole seconds.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CallLogs
{
    public class CallLogNote
    {
        [JsonProperty("comment_body")]
        public string CommentBody { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("duration_in_seconds")]
        public int DurationInSeconds { get; set; }
    }
}
