/*
 * Shows visitor push notifications through DroidNotificationCompatBuilder. On tablets a tap opens
 * the live chat list and selects the visitor; phones use the shared handler.
 */
using Android.App;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Droid.Fragments;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.Model.People;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain;
using MvvmCross;
using MvvmCross.Platforms.Android;
using System.Linq;
using Com.OneSignal.Abstractions;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Droid.Services.Notifications.Handlers
{
    [WELVIZO.Services.Notifications.Presenter.Handlers.RemoteNotificationHandler("visitor")]
    public class DroidVisitorNotificationHandler : VisitorNotificationHandler
    {
        protected override void ShowNotification(OSNotificationPayload args)
        {
            var compatBuilder = new DroidNotificationCompatBuilder();
            compatBuilder.ShowNotification(Application.Context, args);
        }

        protected override void OnHandleNotificationTap(string visitorId)
        {
            if (!Mvx.IoCProvider.Resolve<IAppInfo>().IsTabletDevice)
            {
                base.OnHandleNotificationTap(visitorId);
                return;
            }

            if (Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity is MainActivity mainActivity)
            {
                // Without a visitor list fragment in the main activity, clicking the live chat
                // navigation item opens it before the selection goes out.
                var fragmentResponse = mainActivity.SupportFragmentManager.GetAllFragments().FirstOrDefault(x => x is VisitorListFragment);
                if (fragmentResponse == null)
                {
                    mainActivity.FindViewById<Android.Widget.FrameLayout>(Resource.Id.NavigationLiveChat).PerformClick();
                }
            }

            // The push carries only the visitor id, so a person adapter is built holding just that
            // Id; it is published whatever the top activity is.
            Messenger.Publish(new VisitorSelectedMessage(this, new PersonAdapter { Id = visitorId }));
        }
    }
}
