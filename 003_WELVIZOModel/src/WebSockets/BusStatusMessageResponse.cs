using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets
{
    /// <summary>
    /// Payload of a chat channel's bus:status event.
    /// </summary>
    public class BusStatusMessageResponse
    {
        [JsonProperty("status")]
        public BusStatus Status { get; set; }

        [JsonProperty("metadata")]
        public BusMetadata Metadata { get; set; }
    }
}
