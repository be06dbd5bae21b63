using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Calls
{
    public class CallbackDeletedMessage : MvxMessage
    {
        public CallbackDeletedMessage(object sender, string callbackId) : base(sender)
        {
            CallbackId = callbackId;
        }

        public string CallbackId { get; }
    }
}
