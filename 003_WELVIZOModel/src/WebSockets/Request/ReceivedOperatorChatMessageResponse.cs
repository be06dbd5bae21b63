/*
 * Deserializes a message between operators: a string id, the sending operator's int id, text, time
 * and a read flag. Its id is a string, unlike the long id of ReceivedChatMessage.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets.Request
{
    /// <summary>
    /// Payload of an operator chat's message:received event.
    /// </summary>
    public class ReceivedOperatorChatMessageResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("op_from")]
        public int OpFrom { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("message_read")]
        public bool MessageRead { get; set; }
    }
}
