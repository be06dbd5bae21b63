/*
 * Binds each history message from its snake_case JSON keys; MessageType, MessageSubType and
 * OperatorId fit the arguments BuildChannelMessageType takes.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets.Request
{
    /// <summary>
    /// One message of the history a visitor chat channel replies with on join.
    /// </summary>
    public class JoinChatMessage
    {
        [JsonProperty("message_id")]
        public long MessageId { get; set; }

        [JsonProperty("operator_id")]
        public string OperatorId { get; set; }

        [JsonProperty("chat_message")]
        public string ChatMessage { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("from_name")]
        public string FromName { get; set; }

        /// <summary>
        /// Type 3 is a system message and 2 an event, per ChannelMessageTypeExtensions.
        /// </summary>
        [JsonProperty("message_type")]
        public int MessageType { get; set; }

        /// <summary>
        /// Sub type 67 marks an attachment; it is ignored for types 2 and 3.
        /// </summary>
        [JsonProperty("message_sub_type")]
        public int MessageSubType { get; set; }
    }
}
