/*
 * Navigation data: the chat history item to open.
 */
using WELVIZO.Model.ServiceObjects.Chat;

namespace WELVIZO.Model.Navigation
{
    public class ChatHistoryNavigationData
    {
        public ChatHistoryItem ChatHistoryItem { get; set; }
    }
}
