/*
 * Handles OneSignal notifications in two cases, one received in the foreground and one tapped with
 * custom string data, each with a notification id and a bool result.
 */
using Com.OneSignal.Abstractions;
using System.Collections.Generic;

namespace WELVIZO.Services.Notifications.Presenter.Handlers
{
    public interface IRemoteNotificationHandler
    {
        bool HandleForegroundNotificationReceived(OSNotification notification, string notificationId);

        bool HandleNotificationTap(IDictionary<string, string> customData, string notificationId);
    }
}
