/*
 * A messenger message telling subscribers that a chat message arrived, with a
 * ChatMessageArrivedType value they can branch on.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class ChatMessageArrivedMvxMessage : MvxMessage
    {
        public ChatMessageArrivedMvxMessage(object sender, ChatMessageArrivedType chatMessageArrivedType) : base(sender)
        {
            ChatMessageArrivedType = chatMessageArrivedType;
        }

        public ChatMessageArrivedType ChatMessageArrivedType { get; }
    }
}
