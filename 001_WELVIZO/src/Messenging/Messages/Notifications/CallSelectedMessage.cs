/*
 * A messenger message announcing that a call was selected, carrying the call's id as a string.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Notifications
{
    public class CallSelectedMessage : MvxMessage
    {
        public CallSelectedMessage(object sender, string callId) : base(sender)
        {
            CallId = callId;
        }

        public string CallId { get; }
    }
}
