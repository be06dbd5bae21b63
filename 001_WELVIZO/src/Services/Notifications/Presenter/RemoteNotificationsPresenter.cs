using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.OneSignal.Abstractions;
using WELVIZO.Services.Notifications.Presenter.Handlers;

namespace WELVIZO.Services.Notifications.Presenter
{
    /// <summary>
    /// Hands a push to the handler registered for its type (the [RemoteNotificationHandler] classes
    /// of the given assemblies): a push arriving while the app is in focus is shown, a tapped one
    /// opens its screen. A push of a type no handler takes is left unhandled.
    /// </summary>
    public class RemoteNotificationsPresenter : IRemoteNotificationsPresenter
    {
        private readonly IRemoteNotificationIdProvider _idProvider;
        private readonly Dictionary<string, IRemoteNotificationHandler> _handlers;

        public RemoteNotificationsPresenter(IRemoteNotificationIdProvider idProvider, Assembly[] handlerAssemblies)
        {
            _idProvider = idProvider;
            _handlers = handlerAssemblies.SelectMany(x => x.GetTypes())
                .Where(x => !x.IsAbstract && typeof(IRemoteNotificationHandler).IsAssignableFrom(x))
                .Select(x => (Type: x, Attribute: x.GetCustomAttribute<RemoteNotificationHandlerAttribute>()))
                .Where(x => x.Attribute != null)
                .ToDictionary(x => x.Attribute.NotificationId, x => (IRemoteNotificationHandler)Activator.CreateInstance(x.Type));
        }

        public bool Handle(OSNotification payload)
        {
            var notificationId = _idProvider.GetNotificationId(payload.payload);
            if (!_handlers.TryGetValue(notificationId, out var handler))
            {
                return false;
            }

            return payload.isAppInFocus
                ? handler.HandleForegroundNotificationReceived(payload, notificationId)
                : handler.HandleNotificationTap(payload.payload.additionalData.ToDictionary(x => x.Key, x => x.Value?.ToString() ?? string.Empty), notificationId);
        }
    }
}
