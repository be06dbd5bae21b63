using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    /// <summary>
    /// The reply to joining an operator-to-operator chat channel.
    /// </summary>
    public class JoinOperatorChatMessageResponse
    {
        [JsonProperty("messages")]
        public IEnumerable<JoinOperatorChatMessage> Messages { get; set; } = new List<JoinOperatorChatMessage>();

        [JsonProperty("has_more_messages")]
        public bool HasMoreMessages { get; set; }
    }
}
