/*
 * Announces the start or end of a long asynchronous operation through the messenger. The setters
 * are private, so each static builder yields a message with exactly one flag set.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages
{
    public class LongRunningAsyncOperationMvxMessage : MvxMessage
    {
        public LongRunningAsyncOperationMvxMessage(object sender) : base(sender)
        {
        }

        /// <summary>
        /// A message built directly through the constructor has both flags false.
        /// </summary>
        public bool HasStarted {get; private set;}

        public bool HasFinished {get; private set;}

        public static LongRunningAsyncOperationMvxMessage BuildOperationStartedMessage(object sender)
            => new LongRunningAsyncOperationMvxMessage(sender) {HasStarted = true};

        public static LongRunningAsyncOperationMvxMessage BuildOperationFinishedMessage(object sender)
            => new LongRunningAsyncOperationMvxMessage(sender) {HasFinished = true};
    }
}
