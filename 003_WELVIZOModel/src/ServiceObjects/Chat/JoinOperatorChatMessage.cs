/*
 * Maps one operator-to-operator message returned on joining that chat: sender operator id, text,
 * creation time and whether it has been read.
 */
using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    public class JoinOperatorChatMessage
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("from_operator_id")]
        public string FromOperatorId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("created_time")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("has_been_read")]
        public bool HasBeenRead { get; set; }
    }
}
