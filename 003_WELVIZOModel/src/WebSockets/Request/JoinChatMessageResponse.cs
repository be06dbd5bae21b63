/*
 * Deserializes the reply to joining a chat: a batch of messages, whether more remain, the client's
 * name and both languages. Messages has no default, so it is null when the key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets.Request
{
    public class JoinChatMessageResponse
    {
        [JsonProperty("messages")]
        public IEnumerable<JoinChatMessage> Messages { get; set; }

        [JsonProperty("has_more_message")]
        public bool HasMoreMessage { get; set; }

        [JsonProperty("client_full_name")]
        public string ClientFullName { get; set; }

        [JsonProperty("customer_language")]
        public string CustomerLanguage { get; set; }

        [JsonProperty("operator_language")]
        public string OperatorLanguage { get; set; }
    }
}
