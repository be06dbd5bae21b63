/*
 * Shows and opens call push notifications on Android under the call key. Display goes through
 * DroidNotificationCompatBuilder, and taps on tablets are handled here instead of in the shared
 * handler.
 */
using Android.App;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Droid.Fragments.CallLogs;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain;
using System.Linq;
using Newtonsoft.Json;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Com.OneSignal.Abstractions;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Droid.Services.Notifications.Handlers
{
    [WELVIZO.Services.Notifications.Presenter.Handlers.RemoteNotificationHandler("call")]
    public class DroidCallNotificationHandler : CallbackNotificationHandler
    {
        protected override void ShowNotification(OSNotificationPayload args)
        {
            var compatBuilder = new DroidNotificationCompatBuilder();
            compatBuilder.ShowNotification(Application.Context, args);
        }

        protected override void OnHandleNotificationTapped(string callLogId)
        {
            // Phones keep the shared tap behaviour and skip the tablet path below.
            if (!Mvx.IoCProvider.Resolve<IAppInfo>().IsTabletDevice)
            {
                base.OnHandleNotificationTapped(callLogId);
                return;
            }

            if (Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity is MainActivity mainActivity)
            {
                // If the call-log list is not among the main activity's fragments, clicking its
                // navigation item opens it before the selection is published.
                var fragmentResponse = mainActivity.SupportFragmentManager.GetAllFragments().FirstOrDefault(x => x is CallLogListFragment);
                if (fragmentResponse == null)
                {
                    mainActivity.FindViewById<Android.Widget.FrameLayout>(Resource.Id.NavigationCallLogs).PerformClick();
                }
            }

            // This is published even when the top activity is not MainActivity, so any listener
            // for the call id can select it.
            Messenger.Publish(new CallSelectedMessage(this, callLogId));
        }
    }
}
