/*
 * A messenger message carrying only its sender, signalling that a refresh-finished action has run.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Visitor
{
    public class RefreshFinishedActionExecutedMvxMessage : MvxMessage
    {
        public RefreshFinishedActionExecutedMvxMessage(object sender) : base(sender)
        {
        }
    }
}
