using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.ResponseResults
{
    /// <summary>
    /// Answer to a new call-back; CallLogDetails is filled by the app after it fetched the new item.
    /// </summary>
    public class CreateCallResponse
    {
        [JsonProperty("call_id")]
        public string CallId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonIgnore]
        public CallLogDetailsResponse CallLogDetails { get; set; }
    }
}
