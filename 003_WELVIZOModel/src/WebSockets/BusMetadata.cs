/*
 * Reads the "new_operator_id" value of a message's metadata as a string.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets
{
    public class BusMetadata
    {
        [JsonProperty("new_operator_id")]
        public string NewOperatorId { get; set; }
    }
}
