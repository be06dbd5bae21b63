/*
 * Observes start and finish messages of long operations, such as those AsyncGuard publishes,
 * optionally filtered by the sender's exact runtime type. It turns them into two overridable hooks
 * that do nothing by default. Delivery is not forced onto the main thread, so overrides run on
 * whatever thread the message is published from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers.Base;

namespace WELVIZO.Messenging.Observers
{
    /// <summary>
    /// Follows the start and end of long operations, from every sender or, when
    /// SenderTypesThatShouldBeProccesed is set, only from senders of those types.
    /// </summary>
    public class LongRunningAsyncOperationMessageObserver : MvxMessageObserver<LongRunningAsyncOperationMvxMessage>
    {
        public LongRunningAsyncOperationMessageObserver() : base(false)
        {
        }

        public IEnumerable<Type> SenderTypesThatShouldBeProccesed { get; set; }

        protected override void OnMessageArrived(LongRunningAsyncOperationMvxMessage messageToHandle)
        {
            // Matching uses exact types, so a sender whose type derives from a listed type is
            // ignored.
            if (SenderTypesThatShouldBeProccesed != null && !SenderTypesThatShouldBeProccesed.Contains(messageToHandle.Sender?.GetType()))
            {
                return;
            }

            // Started is checked first, so a message flagged both ways only triggers the start
            // hook.
            if (messageToHandle.HasStarted)
            {
                OnAsyncOperationStarted();
            }
            else if (messageToHandle.HasFinished)
            {
                OnAsyncOperationFinished();
            }
        }

        protected virtual void OnAsyncOperationStarted()
        {
        }

        protected virtual void OnAsyncOperationFinished()
        {
        }
    }
}
