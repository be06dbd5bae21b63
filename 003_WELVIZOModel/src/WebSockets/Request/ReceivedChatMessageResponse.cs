/*
 * Deserializes a payload whose message sits under "visitor_chat_session"; ReceivedChatMessage
 * below holds that message with its sender name, operator id, text, time and numeric type and
 * subtype codes.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.WebSockets.Request
{
    /// <summary>
    /// Payload of a visitor chat's message:received and whisper:received events.
    /// </summary>
    public class ReceivedChatMessageResponse
    {
        [JsonProperty("visitor_chat_session")]
        public ReceivedChatMessage VisitorChatSession { get; set; }
    }

    /// <summary>
    /// The wrapper's VisitorChatSession is null when its key is missing, so none of these fields
    /// exist in that case.
    /// </summary>
    public class ReceivedChatMessage
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("from_name")]
        public string FromName { get; set; }

        [JsonProperty("operator_id")]
        public int OperatorId { get; set; }

        [JsonProperty("chat_message")]
        public string ChatMessage { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// Type and subtype stay raw ints here; nothing in this type gives them meaning.
        /// </summary>
        [JsonProperty("message_type")]
        public int MessageType { get; set; }

        [JsonProperty("message_sub_type")]
        public int MessageSubType { get; set; }
    }
}
