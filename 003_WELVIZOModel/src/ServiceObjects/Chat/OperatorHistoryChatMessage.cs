/*
 * Maps an operator-to-operator history message. Unlike JoinOperatorChatMessage, the sender arrives
 * in from_operator rather than from_operator_id. The other fields share the same JSON names and
 * types.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    /// <summary>
    /// One message of the operator-to-operator chat history.
    /// </summary>
    public class OperatorHistoryChatMessage
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("from_operator")]
        public string FromOperator { get; set; }

        [JsonProperty("has_been_read")]
        public bool HasBeenRead { get; set; }
    }
}
