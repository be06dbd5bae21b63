/*
 * Maps one history message field by field from JSON. MessageId is read as a long and OperatorId as
 * a string. MessageType and MessageSubType stay raw integers, with no mapping done in this class.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    /// <summary>
    /// One message of a visitor chat as the history endpoints return it.
    /// </summary>
    public class ChatHistoryMessage
    {
        [JsonProperty("message_id")]
        public long MessageId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("from_name")]
        public string FromName { get; set; }

        [JsonProperty("operator_id")]
        public string OperatorId { get; set; }

        [JsonProperty("message_type")]
        public int MessageType { get; set; }

        [JsonProperty("message_sub_type")]
        public int MessageSubType { get; set; }
    }
}
