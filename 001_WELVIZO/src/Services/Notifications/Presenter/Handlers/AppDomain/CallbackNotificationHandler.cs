/*
 * Decides what a call-log push notification does. A notification arriving in the foreground is
 * shown unless the call log it names is already open in CallLogDetailsViewModel. A tap opens that
 * call log's details unless they are already on screen. Subclasses supply how a notification is
 * displayed and can replace the tap navigation.
 */
using System.Linq;
using Com.OneSignal.Abstractions;
using WELVIZO.ViewModels.CallLogs;
using MvvmCross;
using MvvmCross.Navigation;
using WELVIZO.Model.ServiceObjects.ResponseResults;

namespace WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain
{
    public abstract class CallbackNotificationHandler : IRemoteNotificationHandler
    {
        protected abstract void ShowNotification( OSNotificationPayload args );

        /// <summary>
        /// True only when the current view model is a CallLogDetailsViewModel whose CallLogId
        /// equals the given id; a null lookup result or any other screen gives false.
        /// </summary>
        private bool IsSameCallbackViewActive(string callLogId) =>
            Mvx.Resolve<IMvxCurrentViewModel>()
               ?.GetCurrentViewModel() is CallLogDetailsViewModel viewModel &&
            viewModel.CallLogId.Equals( callLogId );

        public bool HandleForegroundNotificationReceived( OSNotification notification, string notificationId )
        {
	        // Values are flattened to strings, with null values becoming empty strings, so the
	        // "id" entry can be compared as text.
	        var additionalData = notification?.payload?.additionalData?.ToDictionary( x => x.Key, x => x.Value?.ToString() ?? string.Empty );
	        var data = additionalData ?? new System.Collections.Generic.Dictionary<string, string>();

            var id = data["id"];

            if ( !IsSameCallbackViewActive( id ) ) ShowNotification( notification.payload );

            return true;
        }

        public bool HandleNotificationTap( System.Collections.Generic.IDictionary<string, string> customData, string notificationId )
        {
            var id = customData["id"];

            if ( IsSameCallbackViewActive( id ) )
            {
	            return true;
            }

            OnHandleNotificationTapped( id );

            return true;
        }

        protected virtual void OnHandleNotificationTapped( string callLogId )
        {
            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

            navigationService.Navigate<CallLogDetailsViewModel, CallLogDetailsResponse>( new CallLogDetailsResponse { HasLaunchedFromPush = true, Id = callLogId } );
        }
    }
}
