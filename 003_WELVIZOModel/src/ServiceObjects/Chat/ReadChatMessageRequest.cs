/*
 * Serializes the id of a message to mark as read.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    public class ReadChatMessageRequest
    {
        [JsonProperty("message_id")]
        public string MessageId { get; set; }
    }
}
