/*
 * A messenger message with no payload beyond its sender, asking the share-article view to close.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class CloseShareArticleMessage : MvxMessage
    {
        public CloseShareArticleMessage(object sender) : base(sender)
        {
        }
    }
}
