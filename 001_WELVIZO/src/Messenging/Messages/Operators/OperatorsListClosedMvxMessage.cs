/*
 * A messenger message with no payload beyond its sender, signalling that the operators list
 * closed.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Operators
{
    public class OperatorsListClosedMvxMessage : MvxMessage
    {
        public OperatorsListClosedMvxMessage(object sender) : base(sender)
        {
        }
    }
}
