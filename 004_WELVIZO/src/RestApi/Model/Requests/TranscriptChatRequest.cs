/*
 * Body giving the email address a chat transcript goes to.
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    public class TranscriptChatRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
