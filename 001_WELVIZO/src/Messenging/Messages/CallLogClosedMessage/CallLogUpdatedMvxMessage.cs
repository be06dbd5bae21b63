/*
 * A messenger message that carries an updated CallLog object together with its sender, so
 * subscribers can refresh what they show.
 */
using MvvmCross.Plugin.Messenger;
using WELVIZO.Model.ServiceObjects.CallLogs;

namespace WELVIZO.Messenging.Messages.CallLogClosedMessage
{
    public class CallLogUpdatedMvxMessage : MvxMessage
    {
        public CallLogUpdatedMvxMessage(CallLog callLog, object sender) : base(sender)
        {
            CallLog = callLog;
        }

        public CallLog CallLog { get; }
    }
}
