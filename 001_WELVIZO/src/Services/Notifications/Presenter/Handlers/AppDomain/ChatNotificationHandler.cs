/*
 * Handles chat push notifications keyed by visitor. A foreground notification is displayed only
 * when the chat with that visitor is not already open in ChatViewModel, and a tap navigates to
 * that chat unless it is already on screen. The tap builds a PersonAdapter from the payload's
 * "visitor_id" and "id" entries, with "id" becoming the chat session id. Display is left to
 * subclasses, and navigation can be overridden.
 */
using System.Linq;
using Com.OneSignal.Abstractions;
using WELVIZO.Model.People;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Chat;
using MvvmCross;
using MvvmCross.Navigation;

namespace WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain
{
    public abstract class ChatNotificationHandler : IRemoteNotificationHandler
    {
        protected abstract void ShowNotification( OSNotificationPayload args );

        /// <summary>
        /// Matching is by visitor, not by chat session, so any open chat with the same visitor
        /// suppresses the notification.
        /// </summary>
        private bool IsSameChatViewActive( string visitorId ) =>
            Mvx.Resolve<IMvxCurrentViewModel>()?.GetCurrentViewModel() is ChatViewModel viewModel &&
            viewModel.VisitorId.Equals( visitorId );

        public bool HandleForegroundNotificationReceived( OSNotification notification, string notificationId )
        {
			var additionalData = notification?.payload?.additionalData?.ToDictionary(x => x.Key, x => x.Value?.ToString() ?? string.Empty);
            var data = additionalData ?? new System.Collections.Generic.Dictionary<string, string>();

            var visitorId = data["visitor_id"];
            var id = data["id"];

            if (!IsSameChatViewActive(visitorId)) ShowNotification( notification.payload );

            return true;
        }
        
        public bool HandleNotificationTap( System.Collections.Generic.IDictionary<string, string> customData, string notificationId )
        {
            var visitorId = customData["visitor_id"];
            var id = customData["id"];

            if ( IsSameChatViewActive( visitorId ) ) 
                return true;

            OnHandleNotificationTap( new PersonAdapter { ChatSessionId = id, Id = visitorId } );

            return true;
        }

        protected virtual void OnHandleNotificationTap( PersonAdapter personAdapter )
        {
            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

            // HasLaunchedFromPush marks the navigation as coming from a notification tap.
            navigationService.Navigate<ChatViewModel, ChatNavigationData>( new ChatNavigationData
            {
                HasLaunchedFromPush = true,
                Person = personAdapter,
            } );
        }
    }
}
