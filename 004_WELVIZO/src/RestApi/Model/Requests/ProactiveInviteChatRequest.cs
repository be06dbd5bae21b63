using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    /// <summary>
    /// An SMS inviting a visitor to chat: from one of the account's numbers to the visitor's.
    /// </summary>
    public class ProactiveInviteChatRequest
    {
        [JsonProperty("from")]
        public string From { get; set; }

        [JsonProperty("to")]
        public string To { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
