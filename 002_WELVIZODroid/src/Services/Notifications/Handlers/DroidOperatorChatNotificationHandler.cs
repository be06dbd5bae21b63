/*
 * Shows operator chat push notifications through DroidNotificationCompatBuilder, and on tablets
 * turns a tap into an agent selection message; phones keep the shared tap handling.
 */
using Android.App;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain;
using MvvmCross;
using WELVIZO.PlatformSpecific;
using Com.OneSignal.Abstractions;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Droid.Services.Notifications.Handlers
{
    [WELVIZO.Services.Notifications.Presenter.Handlers.RemoteNotificationHandler("operator_chat")]
    public class DroidOperatorChatNotificationHandler : OperatorChatNotificationHandler
    {
        protected override void ShowNotification(OSNotificationPayload args)
        {
            var compatBuilder = new DroidNotificationCompatBuilder();
            compatBuilder.ShowNotification(Application.Context, args);
        }

        protected override void OnHandleNotificationTapped(string targetOperatorId)
        {
            if (!Mvx.IoCProvider.Resolve<IAppInfo>().IsTabletDevice)
            {
                base.OnHandleNotificationTapped(targetOperatorId);
                return;
            }

            // Unlike the other tablet paths, no navigation item is clicked here; only the target
            // operator id is published.
            Messenger.Publish(new AgentSelectedMessage(this, targetOperatorId));

        }
    }
}
