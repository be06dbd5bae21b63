/*
 * A messenger message with no payload beyond its sender, signalling that a call log closed.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.CallLogClosedMessage
{
    public class CallLogClosedMvxMessage : MvxMessage
    {
        public CallLogClosedMvxMessage(object sender) : base(sender)
        {
        }
    }
}
