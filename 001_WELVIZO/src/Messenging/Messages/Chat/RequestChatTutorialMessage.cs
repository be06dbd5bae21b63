/*
 * A messenger message with only a sender, asking subscribers to present the chat tutorial.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class RequestChatTutorialMessage : MvxMessage
    {
        public RequestChatTutorialMessage(object sender) : base(sender)
        {
        }
    }
}
