/*
 * Maps a list of history messages. Messages starts empty if absent, and HasMoreMessages says
 * whether more remain.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    public class ChatMessageListResponse
    {
        [JsonProperty("messages")]
        public IEnumerable<ChatHistoryMessage> Messages { get; set; } = new List<ChatHistoryMessage>();

        [JsonProperty("has_more_messages")]
        public bool HasMoreMessages { get; set; }
    }
}
