/*
 * A messenger message carrying the updated visitor of a chat session as a PersonAdapter, together
 * with its sender.
 */
using MvvmCross.Plugin.Messenger;
using WELVIZO.Model.People;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class ChatSessionVisitorUpdatedMessage : MvxMessage
    {
        public ChatSessionVisitorUpdatedMessage(PersonAdapter visitor, object sender) : base(sender)
        {
            Visitor = visitor;
        }

        public PersonAdapter Visitor { get; }
    }
}
