/*
 * Receives Firebase push messages and hands them to the app's remote notification presenter as
 * OneSignal notification objects. Each message must pass three gates in order: MvvmCross must be
 * initialized, a user must be logged in, and the data must carry a readable custom block. Title
 * and alert become the payload's title and body, and the custom pairs become its additional data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using WELVIZO.Droid.Services.Notifications.Handlers;
using WELVIZO.Services.Authentication;
using WELVIZO.Services.Notifications.Presenter;
using Newtonsoft.Json;
using Com.OneSignal.Abstractions;
using Firebase.Messaging;
using Android.App;
using Android.Content.PM;
using Android.Support.V4.Content;
using Android.Util;
using Com.OneSignal;
using Com.OneSignal.Android;
using WELVIZO.Droid.Services.Notifications;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using OSNotificationPayload = Com.OneSignal.Abstractions.OSNotificationPayload;

namespace WELVIZO.Droid.Services.Notifications
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class OneSignalMessagingService : FirebaseMessagingService
    {
        private const string TAG = "OneSignalMessagingService";

        public OneSignalMessagingService()
        {
        }

        public OneSignalMessagingService(IntPtr ptr, JniHandleOwnership transfer)
            : base(ptr, transfer)
        {
        }

        public override async void OnMessageReceived(RemoteMessage message)
        {
            // The service can start without any activity having set up MvvmCross, so setup is
            // ensured before anything is resolved from it.
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(Application.Context).EnsureInitialized();
            var isLoggedIn = await Mvx.Resolve<IAuthenticationService>().IsLoggedIn();

            // Pushes that arrive while no one is logged in are discarded without being shown.
            if (!isLoggedIn)
                return;

            // Messages without a custom entry are ignored entirely.
            if (message.Data.ContainsKey("custom"))
            {
                var customDataString = message.Data["custom"];
                // A missing title or alert becomes an empty string, not null.
                var title = message.Data.ContainsKey("title") ? message.Data["title"] : String.Empty;
                var alert = message.Data.ContainsKey("alert") ? message.Data["alert"] : String.Empty;

                Log.Debug(TAG, customDataString);

                // "custom" is JSON whose "a" object holds string pairs, which become
                // additionalData. For example, {"a":{"k":"v"}} gives {k: "v"}. Without "a",
                // or when the JSON cannot be read, the push is dropped.
                PushJsonCustomData pushJsonCustomData;
                try
                {
                    pushJsonCustomData = JsonConvert.DeserializeObject<PushJsonCustomData>(customDataString);
                }
                catch (JsonException e)
                {
                    Log.Warn(TAG, e.Message);
                    return;
                }

                if (pushJsonCustomData?.CustomData == null)
                    return;

                // isAppInFocus is set to true for every push, whatever the app's real state; each
                // string value is boxed to object for additionalData.
                Mvx.Resolve<IRemoteNotificationsPresenter>().Handle(new OSNotification
                {
                    isAppInFocus = true,
                    payload = new OSNotificationPayload
                    {
                        title = title,
                        body = alert,
                        additionalData = pushJsonCustomData.CustomData.ToDictionary(x => x.Key, x => (object) x.Value)
                    }
                });
            }
        }

        // Shape of the custom JSON; only the a member is read, and the deserializer ignores any
        // other members.
        public class PushJsonCustomData
        {
            [JsonProperty("a")]
            public Dictionary<string, string> CustomData { get; set; }
        }
    }
}
