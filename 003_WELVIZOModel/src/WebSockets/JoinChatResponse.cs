using System.Collections.Generic;

namespace WELVIZO.Model.WebSockets
{
    /// <summary>
    /// What joining a chat channel gave: the messages so far, the paging cursor and the chat's
    /// languages.
    /// </summary>
    public class JoinChatResponse
    {
        public IEnumerable<ChatMessageChannelResponse> Messages { get; set; }

        public bool HasMoreMessages { get; set; }

        public string LastMessageChannelId { get; set; }

        public string ClientFullName { get; set; }

        public string CustomerLanguage { get; set; }

        public string OperatorLanguage { get; set; }
    }
}
