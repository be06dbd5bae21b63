using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets.Request
{
    /// <summary>
    /// Payload of message:sent for a message the server translates between the two languages.
    /// </summary>
    public class ChatChannelTranslateMessageSendRequest
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("customer_language")]
        public string CustomerLanguage { get; set; }

        [JsonProperty("operator_language")]
        public string OperatorLanguage { get; set; }
    }
}
