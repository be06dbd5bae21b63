/*
 * A messenger message carrying only its sender, announcing that the callback details finished
 * loading.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Calls
{
    public class CallbackDetailsLoadedMvxMessage : MvxMessage
    {
        public CallbackDetailsLoadedMvxMessage(object sender) : base(sender)
        {
        }
    }
}
