// Stand-in for MvvmCross (MvvmCross.Plugin.Messenger): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    // Delivers synchronously to the current subscribers of exactly the published type
    // (typeof(TMessage), or the runtime type when published as MvxMessage).
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, tag, action => action());

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, tag, action =>
            {
                if (Mvx.TryResolve<IMvxMainThreadDispatcher>(out var dispatcher))
                {
                    dispatcher.RequestMainThreadAction(action);
                }
                else
                {
                    action();
                }
            });

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, tag, action => Task.Run(action));

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
            => Remove(typeof(TMessage), subscriptionToken.Id);

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_subscriptions)
            {
                return _subscriptions.TryGetValue(typeof(TMessage), out var forType) && forType.Values.Any(s => s.IsAlive);
            }
        }

        public int CountSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_subscriptions)
            {
                return _subscriptions.TryGetValue(typeof(TMessage), out var forType) ? forType.Values.Count(s => s.IsAlive) : 0;
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            var messageType = typeof(TMessage) == typeof(MvxMessage) ? message.GetType() : typeof(TMessage);
            List<Subscription> toNotify;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(messageType, out var forType))
                {
                    return;
                }

                foreach (var dead in forType.Where(pair => !pair.Value.IsAlive).Select(pair => pair.Key).ToList())
                {
                    forType.Remove(dead);
                }

                toNotify = forType.Values.ToList();
            }

            foreach (var subscription in toNotify)
            {
                subscription.Deliver(message);
            }
        }

        /// <summary>
        /// Adding a subscription publishes no MvxSubscriberChangeMessage, and nothing here reads
        /// the tag; MvvmCross's hub announces subscriber changes with that message and can count
        /// and list subscriptions by tag.
        /// </summary>
        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, string tag, Action<Action> deliverer)
            where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            var subscription = new Subscription(deliveryAction, (action, message) => ((Action<TMessage>)action)((TMessage)message), reference, tag, deliverer);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var forType))
                {
                    _subscriptions[typeof(TMessage)] = forType = new Dictionary<Guid, Subscription>();
                }

                forType[id] = subscription;
            }

            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), deliveryAction);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(messageType, out var forType))
                {
                    forType.Remove(id);
                }
            }
        }

        private sealed class Subscription
        {
            private readonly Delegate _strongAction;
            private readonly WeakReference<Delegate> _weakAction;
            private readonly Action<Delegate, MvxMessage> _invoker;
            private readonly Action<Action> _deliverer;

            public Subscription(Delegate action, Action<Delegate, MvxMessage> invoker, MvxReference reference, string tag, Action<Action> deliverer)
            {
                _invoker = invoker;
                if (reference == MvxReference.Strong)
                {
                    _strongAction = action;
                }
                else
                {
                    _weakAction = new WeakReference<Delegate>(action);
                }

                Tag = tag;
                _deliverer = deliverer;
            }

            public string Tag { get; }

            public bool IsAlive => _strongAction != null || _weakAction.TryGetTarget(out _);

            public void Deliver(MvxMessage message)
            {
                var action = _strongAction;
                if (action == null && !_weakAction.TryGetTarget(out action))
                {
                    return;
                }

                _deliverer(() => _invoker(action, message));
            }
        }
    }
}
