using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CallLogs
{
    /// <summary>
    /// One filled field of a call-back; CrmId "36" holds the phone number.
    /// </summary>
    public class CallLogDetailProperty
    {
        [JsonProperty("crm_id")]
        public string CrmId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
