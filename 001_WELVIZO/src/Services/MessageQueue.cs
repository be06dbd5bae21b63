/*
 * Init subscribes the queue itself, strongly, to a message type. From then on Enqueue stores each
 * message of that type that only the queue received. A returning screen checks HasAnyMessages and
 * then calls ResendAndClearMessages to publish the stored messages again, or ClearMessages to drop
 * them. Both dictionaries and the _resending set are read and written only while _messages is
 * locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Services
{
    /// <summary>
    /// Keeps the messages of the registered types that nobody was observing when they were
    /// published, so that a screen coming back can have them sent again.
    /// </summary>
    public class MessageQueue
    {
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// One token per type set up by Init; holding it keeps the subscription, and its presence
        /// marks the type as already set up.
        /// </summary>
        private readonly Dictionary<Type, MvxSubscriptionToken> _subscriptions = new Dictionary<Type, MvxSubscriptionToken>();
        private readonly Dictionary<Type, List<MvxMessage>> _messages = new Dictionary<Type, List<MvxMessage>>();
        /// <summary>
        /// Types whose stored messages are being published again right now. Enqueue skips these, so
        /// a resent message that nobody receives is not stored a second time.
        /// </summary>
        private readonly HashSet<Type> _resending = new HashSet<Type>();

        public MessageQueue(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public void Init<TMessage>() where TMessage : MvxMessage
        {
            lock (_messages)
            {
                // A second Init for the same type does nothing, so a message is never queued twice
                // through two subscriptions.
                if (_subscriptions.ContainsKey(typeof(TMessage)))
                {
                    return;
                }

                _messages[typeof(TMessage)] = new List<MvxMessage>();
                _subscriptions[typeof(TMessage)] = _messenger.Subscribe<TMessage>(Enqueue, MvxReference.Strong);
            }
        }

        public bool HasAnyMessages<TMessage>() where TMessage : MvxMessage
        {
            lock (_messages)
            {
                return _messages.TryGetValue(typeof(TMessage), out var queued) && queued.Any();
            }
        }

        public void ClearMessages<TMessage>() where TMessage : MvxMessage
        {
            lock (_messages)
            {
                if (_messages.TryGetValue(typeof(TMessage), out var queued))
                {
                    queued.Clear();
                }
            }
        }

        public void ResendAndClearMessages<TMessage>() where TMessage : MvxMessage
        {
            List<MvxMessage> toResend;
            lock (_messages)
            {
                // An unknown type, or one with nothing stored, returns without publishing.
                if (!_messages.TryGetValue(typeof(TMessage), out var queued) || !queued.Any())
                {
                    return;
                }

                // The messages are copied and the queue emptied under the lock, and the lock is
                // not held while publishing.
                toResend = queued.ToList();
                queued.Clear();
                _resending.Add(typeof(TMessage));
            }

            try
            {
                foreach (var message in toResend)
                {
                    _messenger.Publish((TMessage)message);
                }
            }
            finally
            {
                // Runs in finally, so queueing resumes for this type even if a subscriber throws
                // during Publish.
                lock (_messages)
                {
                    _resending.Remove(typeof(TMessage));
                }
            }
        }

        private void Enqueue<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            // The queue's own subscription is one of the subscriptions; a message somebody else
            // received is not kept.
            if (_messenger.CountSubscriptionsFor<TMessage>() > 1)
            {
                // With one screen subscribed the count is 2 and the message is dropped; with only
                // the queue's own subscription the count is 1 and the message is kept.
                return;
            }

            lock (_messages)
            {
                if (!_resending.Contains(typeof(TMessage)))
                {
                    _messages[typeof(TMessage)].Add(message);
                }
            }
        }
    }
}
