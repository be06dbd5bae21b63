/*
 * A messenger message carrying a visitor id and that chat's new operator id, both strings set once
 * at construction.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class ChatOperatorIdChangedMessage : MvxMessage
    {
        public ChatOperatorIdChangedMessage(string newOperatorId, string visitorId, object sender) : base(sender)
        {
            NewOperatorId = newOperatorId;
            VisitorId = visitorId;
        }

        public string NewOperatorId { get; }

        public string VisitorId { get; }
    }
}
