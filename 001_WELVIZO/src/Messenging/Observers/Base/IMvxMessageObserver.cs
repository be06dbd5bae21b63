/*
 * An observer that starts listening on a given MvvmCross messenger, stops, and reports whether it
 * is observing.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Observers.Base
{
    public interface IMvxMessageObserver
    {
        bool IsObserving { get; }

        void Start(IMvxMessenger messenger);

        void Stop();
    }
}
