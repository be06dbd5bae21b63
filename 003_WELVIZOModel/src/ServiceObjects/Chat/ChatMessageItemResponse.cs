/*
 * Reads the message_id the server returns for a message, as a string.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    public class ChatMessageItemResponse
    {
        [JsonProperty("message_id")]
        public string MessageId { get; set; }
    }
}
