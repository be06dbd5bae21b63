/*
 * Shows and opens chat push notifications on Android under the chat key.
 * DroidNotificationCompatBuilder builds the notification, and on tablets a tap selects the visitor
 * in place instead of going through the shared handler.
 */
using Android.App;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Droid.Fragments;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.Model.People;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain;
using System.Linq;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Com.OneSignal.Abstractions;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Droid.Services.Notifications.Handlers
{
    [WELVIZO.Services.Notifications.Presenter.Handlers.RemoteNotificationHandler("chat")]
    public class DroidChatNotificationHandler : ChatNotificationHandler
    {
        protected override void ShowNotification(OSNotificationPayload args)
        {
            var compatBuilder = new DroidNotificationCompatBuilder();
            compatBuilder.ShowNotification(Application.Context, args);
        }

        protected override void OnHandleNotificationTap(PersonAdapter personAdapter)
        {
            // On phones the shared handler deals with the tap, and nothing below runs.
            if (!Mvx.IoCProvider.Resolve<IAppInfo>().IsTabletDevice)
            {
                base.OnHandleNotificationTap(personAdapter);
                return;
            }

            if (Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity is MainActivity mainActivity)
            {
                // When the visitor list fragment is absent, a click on the live chat navigation
                // item brings it up first.
                var fragmentResponse = mainActivity.SupportFragmentManager.GetAllFragments().FirstOrDefault(x => x is VisitorListFragment);
                if (fragmentResponse == null)
                {
                    mainActivity.FindViewById<Android.Widget.FrameLayout>(Resource.Id.NavigationLiveChat).PerformClick();
                }
            }

            // The selection message goes out even if the top activity is not MainActivity.
            Messenger.Publish(new VisitorSelectedMessage(this, personAdapter));
        }
    }
}
