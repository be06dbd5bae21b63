using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.CallLogs;
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    /// <summary>
    /// A new call-back from a form window: the filled fields by field key, and the special values.
    /// </summary>
    public class SubmitNewCallRequest
    {
        [JsonProperty("fields")]
        public Dictionary<string, string> Fields { get; set; }

        [JsonProperty("dept")]
        public string Dept { get; set; }

        [JsonProperty("view_id")]
        public string ViewId { get; set; }

        [JsonProperty("tag_ids")]
        public IEnumerable<string> TagIds { get; set; }

        [JsonProperty("call_status")]
        public CallLogStatus? CallStatus { get; set; }

        [JsonProperty("assigned_operator_id")]
        public string AssignedOperatorId { get; set; }

        [JsonProperty("duration_in_secs")]
        public string DurationInSecs { get; set; }
    }
}
