using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    /// <summary>
    /// A past chat of a visitor.
    /// </summary>
    public class ChatHistoryItem
    {
        [JsonProperty("chat_id")]
        public string ChatId { get; set; }

        [JsonProperty("last_message_date")]
        public DateTime LastMessageDate { get; set; }
    }
}
