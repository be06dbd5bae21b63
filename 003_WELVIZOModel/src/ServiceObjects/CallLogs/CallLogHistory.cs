using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CallLogs
{
    /// <summary>
    /// One entry of a call-back's history: what happened, by whom, when.
    /// </summary>
    public class CallLogHistory
    {
        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("visitor_name")]
        public string VisitorName { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }
    }
}
