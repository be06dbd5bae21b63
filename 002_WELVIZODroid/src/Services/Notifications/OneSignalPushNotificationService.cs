/*
 * Intercepts OneSignal notifications before display so they are drawn with the app's own builder.
 * OnNotificationProcessing takes an id from DroidNotificationCompatBuilder's shared counter and
 * attaches an extender that carries that id and the received result. It then asks OneSignal to
 * display the notification with these settings, and the extender fills OneSignal's builder through
 * ConfigureNotificationBuilder.
 */
using System;
using Android.Support.V4.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using WELVIZO.Services;
using WELVIZO.Droid.Services.Notifications.Handlers;
using WELVIZO.Services.Authentication;
using WELVIZO.Services.Notifications.Presenter;
using Newtonsoft.Json;
using Com.OneSignal.Abstractions;
using Firebase.Messaging;
using Android.App;
using Android.Support.V4.Content;
using Android.Util;
using Com.OneSignal;
using Com.OneSignal.Android;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;

namespace WELVIZO.Droid.Services.Notifications
{
    [Service(Permission = "android.permission.BIND_JOB_SERVICE", Exported = false)]
    [IntentFilter(new[] { "com.onesignal.NotificationExtender" })]
    [Preserve(AllMembers = true)]
    public class OneSignalPushNotificationService : NotificationExtenderService
    {
        public OneSignalPushNotificationService(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        { }

        public OneSignalPushNotificationService()
        { /* base - do nothing */ }

        protected override bool OnNotificationProcessing(OSNotificationReceivedResult p0)
        {
            var overrideSettings = new OverrideSettings();
            // Drawing this id from the same counter as locally built notifications keeps the two
            // kinds from overwriting each other in the notification manager.
            overrideSettings.AndroidNotificationId = DroidNotificationCompatBuilder.NextNotificationId();
            // The extender gets the same id, so the content intent's request code matches the id
            // the notification is posted under.
            overrideSettings.Extender = new NotificationExtender(p0, overrideSettings.AndroidNotificationId.Value);

            DisplayNotification(overrideSettings);
            // Returning true tells OneSignal not to show its default notification, leaving only
            // the one displayed just above.
            return true;
        }

        protected override void OnHandleIntent(Intent intent)
        {
        }

        // Builder hook handed to OneSignal: the received result is shown through
        // DroidNotificationCompatBuilder, so a tap opens MainActivity with its data.
        private class NotificationExtender : Java.Lang.Object, NotificationCompat.IExtender
        {
            private readonly OSNotificationReceivedResult _notificationReceivedResult;
            private readonly int _notificationId;

            public NotificationExtender(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            public NotificationExtender(OSNotificationReceivedResult notificationReceivedResult, int notificationId)
            {
                _notificationReceivedResult = notificationReceivedResult;
                _notificationId = notificationId;
            }

            /// <summary>
            /// The OneSignal payload is copied into the abstraction type, with a null
            /// AdditionalData replaced by an empty dictionary; the returned builder carries the
            /// app's icon, sound, channel and tap intent.
            /// </summary>
            public NotificationCompat.Builder Extend(NotificationCompat.Builder builder)
            {
                var payload = _notificationReceivedResult.Payload;
                return new DroidNotificationCompatBuilder().ConfigureNotificationBuilder(Application.Context,
                    new Com.OneSignal.Abstractions.OSNotificationPayload { title = payload.Title, body = payload.Body, additionalData = new System.Collections.Generic.Dictionary<string, object>(payload.AdditionalData ?? new System.Collections.Generic.Dictionary<string, object>()) },
                    builder, (NotificationManager)Application.Context.GetSystemService(Context.NotificationService), _notificationId);
            }
        }
    }
}
