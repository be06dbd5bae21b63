/*
 * Deserializes a visitor's history payload into chat history items and calls, each an empty list
 * when its key is absent.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.Chat;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Visitor
{
    public class VisitorDetailsCallHistory
    {
        [JsonProperty("chat_history")]
        public IEnumerable<ChatHistoryItem> ChatHistory { get; set; } = new List<ChatHistoryItem>();

        [JsonProperty("calls")]
        public IEnumerable<CallItem> Calls { get; set; } = new List<CallItem>();
    }
}
