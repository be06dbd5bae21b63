/*
 * Maps the server's is_online flag for an operator to IsOnline.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model
{
    public class OperatorStatus
    {
        [JsonProperty("is_online")]
        public bool IsOnline { get; set; }
    }
}
