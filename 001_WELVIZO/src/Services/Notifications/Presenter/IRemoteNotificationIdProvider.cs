/*
 * Derives a notification id string from a OneSignal notification payload.
 */
using Com.OneSignal.Abstractions;

namespace WELVIZO.Services.Notifications.Presenter
{
    public interface IRemoteNotificationIdProvider
    {
        string GetNotificationId(OSNotificationPayload payload);
    }
}
