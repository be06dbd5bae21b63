/*
 * Keeps a list of observers plus a flag saying whether they should be active, and starts or stops
 * all of them on one messenger. When no messenger is given, it uses the service locator's
 * messenger.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Services;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Observers.Base
{
    /// <summary>
    /// Starts and stops a screen's message observers together.
    /// </summary>
    public class MvxMessageObserversController
    {
        private readonly IMvxMessenger _messenger;
        private readonly List<IMvxMessageObserver> _observers = new List<IMvxMessageObserver>();
        private bool _isObserving;

        public MvxMessageObserversController(IMvxMessenger messenger = null)
        {
            _messenger = messenger ?? ServicesLocation.Messenger;
        }

        public MvxMessageObserversController AddObservers(params IMvxMessageObserver[] observers)
        {
            _observers.AddRange(observers);
            // Observers added while observing start at once, so late additions behave like early
            // ones. Those added while stopped wait for StartObserving.
            if (_isObserving)
            {
                foreach (var observer in observers)
                {
                    observer.Start(_messenger);
                }
            }

            return this;
        }

        public MvxMessageObserversController AddObservers(IEnumerable<IMvxMessageObserver> observers)
        {
            return AddObservers(observers.ToArray());
        }

        public void StartObserving()
        {
            _isObserving = true;
            // For MvxMessageObserver instances, calling StartObserving again adds no duplicate
            // subscriptions, because their Start returns early when already subscribed.
            _observers.ForEach(x => x.Start(_messenger));
        }

        public void StopObserving()
        {
            _isObserving = false;
            _observers.ForEach(x => x.Stop());
        }
    }
}
