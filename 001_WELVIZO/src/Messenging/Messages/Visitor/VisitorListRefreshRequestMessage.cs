/*
 * A messenger message with only a sender, asking the visitor list to refresh its contents.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Visitor
{
    public class VisitorListRefreshRequestMessage : MvxMessage
    {
        public VisitorListRefreshRequestMessage(object sender) : base(sender)
        {
        }
    }
}
