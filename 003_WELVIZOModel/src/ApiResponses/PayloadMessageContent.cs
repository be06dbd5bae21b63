/*
 * A payload whose only content is the text under "message".
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ApiResponses
{
    public class PayloadMessageContent
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
