/*
 * A messenger message with only a sender, announcing that a chat message was sent successfully.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class ChatMessageSentSuccessMvxMessage : MvxMessage
    {
        public ChatMessageSentSuccessMvxMessage(object sender) : base(sender)
        {
        }
    }
}
