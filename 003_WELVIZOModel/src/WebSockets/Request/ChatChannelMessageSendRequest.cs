using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets.Request
{
    /// <summary>
    /// Payload of message:sent; sub type 67 marks an attachment.
    /// </summary>
    public class ChatChannelMessageSendRequest
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("message_type", NullValueHandling = NullValueHandling.Ignore)]
        public int? MessageType { get; set; }

        [JsonProperty("message_sub_type")]
        public int MessageSubType { get; set; }
    }
}
