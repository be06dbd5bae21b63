/*
 * A messenger message reporting an operator status change as a single flag: true when online,
 * false otherwise.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Operators
{
    public class OperatorStatusChangedMvxMessage : MvxMessage
    {
        public OperatorStatusChangedMvxMessage(object sender, bool isOnline) : base(sender)
        {
            IsOnline = isOnline;
        }

        public bool IsOnline { get; }
    }
}
