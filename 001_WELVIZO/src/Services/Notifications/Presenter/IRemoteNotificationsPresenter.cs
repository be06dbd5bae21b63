/*
 * Handles a received OneSignal notification and reports the outcome as a bool.
 */
using Com.OneSignal.Abstractions;

namespace WELVIZO.Services.Notifications.Presenter
{
    public interface IRemoteNotificationsPresenter
    {
        bool Handle(OSNotification payload);
    }
}
