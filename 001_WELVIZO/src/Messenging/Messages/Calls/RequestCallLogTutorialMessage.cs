/*
 * A messenger message with only a sender, asking subscribers to present the call log tutorial.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Calls
{
    public class RequestCallLogTutorialMessage : MvxMessage
    {
        public RequestCallLogTutorialMessage(object sender) : base(sender)
        {
        }
    }
}
