/*
 * Handles visitor push notifications keyed by "visitor_id". In the foreground, the subclass's
 * ShowNotification displays them unless that visitor's details view is already current. A tap
 * opens the details view for that visitor unless it is already showing. Both entry points return
 * true on every path that completes.
 */
using System.Collections.Generic;
using System.Linq;
using Com.OneSignal.Abstractions;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.ViewModels.Visitors;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain
{
    public abstract class VisitorNotificationHandler : IRemoteNotificationHandler
    {
        protected abstract void ShowNotification(OSNotificationPayload args);

        private bool IsSameVisitorDetailsViewActive(string visitorId)
        {
            return Mvx.Resolve<IMvxCurrentViewModel>()?.GetCurrentViewModel() is VisitorDetailsViewModel
                       currentViewModel && currentViewModel.VisitorId.Equals(visitorId);
        }

        public bool HandleForegroundNotificationReceived(OSNotification notification, string notificationId)
        {
            // Additional-data values are converted to strings, and null values become empty
            // strings. Without additional data the result is an empty dictionary, and the
            // "visitor_id" lookup below then throws KeyNotFoundException.
            var customData = notification?.payload?.additionalData?.ToDictionary(x => x.Key,
                                 x => x.Value?.ToString() ??
                                      string.Empty) ?? new Dictionary<string, string>();
            var visitorId = customData["visitor_id"];

            if (!IsSameVisitorDetailsViewActive(visitorId))
                ShowNotification(notification.payload);

            return true;
        }

        public bool HandleNotificationTap(IDictionary<string, string> customData, string notificationId)
        {
            var visitorId = customData["visitor_id"];

            if (IsSameVisitorDetailsViewActive(visitorId))
                return true;

            OnHandleNotificationTap(visitorId);

            return true;
        }

        protected virtual void OnHandleNotificationTap(string visitorId)
        {
            // Opens the details view with empty property, navigation-history and note collections
            // and a new call history. Only the visitor id and the push-launch flag are set.
            Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<VisitorDetailsViewModel, VisitorDetailsNavigationData>(
                    new VisitorDetailsNavigationData(Enumerable.Empty<DetailsProperty>(),
                        new VisitorDetailsCallHistory(), Enumerable.Empty<NavigationHistoryItem>(),
                        Enumerable.Empty<VisitorNote>()) {HasLaunchedFromPush = true, Id = visitorId});
        }
    }
}
