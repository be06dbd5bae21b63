/*
 * Attribute carrying one notification id string, set at construction and exposed read-only.
 */
using System;

namespace WELVIZO.Services.Notifications.Presenter.Handlers
{
    public sealed class RemoteNotificationHandlerAttribute : Attribute
    {
        public RemoteNotificationHandlerAttribute(string notificationId) => NotificationId = notificationId;

        public string NotificationId { get; }
    }
}
