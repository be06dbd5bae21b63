/*
 * Handles operator-chat push notifications. A notification arriving in the foreground is shown
 * through the subclass's ShowNotification, unless the chat with the operator named in its payload
 * is already open. A tap navigates to that chat unless it is already on screen. Both entry points
 * return true on every path that completes.
 */
using System.Linq;
using Com.OneSignal.Abstractions;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Chat;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain
{
    public abstract class OperatorChatNotificationHandler : IRemoteNotificationHandler
    {
        protected abstract void ShowNotification(OSNotificationPayload args);

        private bool IsSameChatViewActive(string targetOperatorId)
        {
            // Returns false when there is no current view model or when it is not an operator
            // chat. Otherwise it compares the open chat's target operator id with the payload id.
            return Mvx.Resolve<IMvxCurrentViewModel>()?.GetCurrentViewModel() is OperatorChatViewModel currentViewModel &&
                   currentViewModel.TargetOperator.Id.Equals(targetOperatorId);
        }

        public bool HandleForegroundNotificationReceived(OSNotification notification, string notificationId)
        {
            var customData = notification?.payload?.additionalData?.ToDictionary(x => x.Key,
                                 x => x.Value?.ToString() ??
                                      string.Empty) ?? new System.Collections.Generic.Dictionary<string, string>();
            // The payload must carry an "id" entry, or the indexer throws KeyNotFoundException.
            // This includes the case where the additional data is null and the empty dictionary is
            // used.
            var targetOperatorId = customData["id"];

            if (!IsSameChatViewActive(targetOperatorId))
                ShowNotification(notification.payload);

            return true;
        }

        public bool HandleNotificationTap(System.Collections.Generic.IDictionary<string, string> customData,
            string notificationId)
        {
            var targetOperatorId = customData["id"];

            if (IsSameChatViewActive(targetOperatorId))
                return true;

            OnHandleNotificationTapped(targetOperatorId);

            return true;
        }

        protected virtual void OnHandleNotificationTapped(string targetOperatorId)
        {
            Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<OperatorChatViewModel, OperatorChatNavigationData>(
                    new OperatorChatNavigationData
                    {
                        HasLaunchedFromPush = true,
                        TargetOperatorId = targetOperatorId
                    });
        }
    }
}
