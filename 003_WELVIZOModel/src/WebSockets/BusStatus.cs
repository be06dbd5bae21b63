using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets
{
    /// <summary>
    /// What happened on a chat's bus, e.g. Name "closed" with Type "chat".
    /// </summary>
    public class BusStatus
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
