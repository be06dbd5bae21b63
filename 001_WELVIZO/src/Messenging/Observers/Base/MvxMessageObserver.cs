/*
 * Base for objects that hold one messenger subscription for a single message type and pass each
 * message to a subclass handler. Start subscribes and Stop disposes the token. Whether a token is
 * held is what marks the observer as active.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Observers.Base
{
    /// <summary>
    /// Handles messages of one type while started. With withDispatch the messenger hands them
    /// over on the main thread.
    /// </summary>
    public abstract class MvxMessageObserver<TMessage> : IMvxMessageObserver where TMessage : MvxMessage
    {
        private readonly bool _deliverOnMainThread;
        private MvxSubscriptionToken _subscriptionToken;

        protected MvxMessageObserver(bool withDispatch)
        {
            _deliverOnMainThread = withDispatch;
        }

        public bool IsObserving => _subscriptionToken != null;

        public void Start(IMvxMessenger messenger)
        {
            // Calling Start twice keeps the first subscription instead of adding another.
            if (IsObserving)
            {
                return;
            }

            // A strong reference keeps the handler alive while subscribed, so Stop is what
            // releases the observer.
            _subscriptionToken = _deliverOnMainThread
                ? messenger.SubscribeOnMainThread<TMessage>(OnMessageArrived, MvxReference.Strong)
                : messenger.Subscribe<TMessage>(OnMessageArrived, MvxReference.Strong);
        }

        public void Stop()
        {
            _subscriptionToken?.Dispose();
            _subscriptionToken = null;
        }

        protected abstract void OnMessageArrived(TMessage messageToHandle);
    }
}
