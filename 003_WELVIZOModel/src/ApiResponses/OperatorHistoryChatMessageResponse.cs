/*
 * One batch of history chat messages, together with whether the server holds more.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.Chat;
using Newtonsoft.Json;

namespace WELVIZO.Model.ApiResponses
{
    public class OperatorHistoryChatMessageResponse
    {
        [JsonProperty("messages")]
        public IEnumerable<OperatorHistoryChatMessage> Messages { get; set; }

        /// <summary>
        /// True when another request can fetch further messages.
        /// </summary>
        [JsonProperty("has_more_messages")]
        public bool HasMoreMessages { get; set; }
    }
}
