/*
 * A messenger message with only a sender, asking the call list to refresh.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Visitor
{
    public class CallListRefreshRequestMessage : MvxMessage
    {
        public CallListRefreshRequestMessage(object sender) : base(sender)
        {
        }
    }
}
