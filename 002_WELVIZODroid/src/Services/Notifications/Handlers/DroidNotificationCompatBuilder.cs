/*
 * Builds and posts the app's local notifications from a OneSignal payload. ShowNotification takes
 * the next id from a process-wide counter, and ConfigureNotificationBuilder sets the look, sound,
 * priority and tap intent. The manager then posts the notification under that id.
 * ConfigureNotificationBuilder is public, so a builder made elsewhere can be filled the same way
 * if it passes the id it will post under.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Com.OneSignal.Abstractions;
using WELVIZO.Droid.Activities;
using Newtonsoft.Json;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace WELVIZO.Droid.Services.Notifications.Handlers
{
    public class DroidNotificationCompatBuilder
    {
        /// <summary>
        /// Shared by all instances and threads; ids start at 1 because the counter is incremented
        /// before use.
        /// </summary>
        private static int _id = 0;

        public const string CustomDataJsonKey = "PushCustomDataJson";

        public void ShowNotification(Context context, OSNotificationPayload args)
        {
            var notificationManager = (NotificationManager) context.GetSystemService(Context.NotificationService);
            // The same id goes to the content intent and to Notify, so each notification's tap
            // intent stays paired with it.
            var incrementedId = NextNotificationId();
            var builder = new NotificationCompat.Builder(context);
            builder = ConfigureNotificationBuilder(context, args, builder, notificationManager, incrementedId);
            var notificationCompat = builder.Build();
            notificationManager.Notify(incrementedId, notificationCompat);
        }

        /// <summary>
        /// Interlocked gives concurrent callers distinct ids; after int.MaxValue the counter wraps
        /// to int.MinValue.
        /// </summary>
        public static int NextNotificationId() => Interlocked.Increment(ref _id);

        protected PendingIntent GetPendingIntent(Context context, OSNotificationPayload notificationData, int notificationId)
        {
            var intent = new Intent(context, GetPendingIntentActivityType());
            // additionalData is stored as one JSON string under CustomDataJsonKey; null data
            // serializes as the JSON literal null.
            var jsonData = JsonConvert.SerializeObject(notificationData.additionalData);
            intent.PutExtra(CustomDataJsonKey, jsonData);
            // Extras do not make intents distinct, so the notification's id is the request code:
            // each notification keeps a PendingIntent of its own, which UpdateCurrent and
            // CancelCurrent leave to the others.
            return PendingIntent.GetActivity(context, notificationId, intent,
                (Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity is MainActivity)
                    ? PendingIntentFlags.UpdateCurrent
                    : PendingIntentFlags.CancelCurrent);
        }

        protected System.Type GetPendingIntentActivityType()
        {
            return typeof(MainActivity);
        }

        public NotificationCompat.Builder ConfigureNotificationBuilder(Context context, OSNotificationPayload notificationData, NotificationCompat.Builder notificationBuilder, NotificationManager manager, int notificationId)
        {
            // Vibration and lights come from the system defaults, while the sound is the app's own
            // raw resource; the body is shown both as short text and as expandable big text.
            var builder = notificationBuilder
                .SetDefaults((int)NotificationDefaults.Vibrate | (int)NotificationDefaults.Lights)
                .SetSmallIcon(Resource.Drawable.chat_icon_notification)
                .SetAutoCancel(true)
                .SetContentTitle(notificationData.title)
                .SetContentText(notificationData.body)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(notificationData.body))
                .SetContentIntent(GetPendingIntent(context, notificationData, notificationId))
                .SetVisibility((int)NotificationVisibility.Public)
                .SetSound(Uri.Parse("android.resource://" + context.PackageName + "/" + Resource.Raw.notification_audio))
                .SetPriority((int)NotificationPriority.Max);
            // From Android 8 a notification needs a channel, so the channel is created on each
            // call and attached; creating it again with the same id is allowed.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channelId = "livehelp_push_channel";
                var channel = new NotificationChannel(channelId, "DraraLia", Android.App.NotificationImportance.Max);
                channel.SetShowBadge(false);
                manager.CreateNotificationChannel(channel);
                builder.SetChannelId(channelId);
            }
            return builder;
        }
    }
}
