using Newtonsoft.Json;

namespace WELVIZO.Model
{
    /// <summary>
    /// The status the server set for an operator: "online" or "offline".
    /// </summary>
    public class AgentSetStatusResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
