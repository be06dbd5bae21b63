/*
 * A messenger message carrying only its sender, announcing that a chat finished loading.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class ChatLoadedMvxMessage : MvxMessage
    {
        public ChatLoadedMvxMessage(object sender) : base(sender)
        {
        }
    }
}
