// Stand-in for the OneSignal Android SDK (Com.OneSignal.Android): the notification extender service as WELVIZO uses it.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Support.V4.App;

namespace Com.OneSignal.Android
{
    public partial class OSNotificationPayload : Java.Lang.Object
    {
        public string NotificationID;
        public string Title;
        public string Body;
        public IDictionary<string, object> AdditionalData;
    }

    public partial class OSNotificationReceivedResult : Java.Lang.Object
    {
        public OSNotificationPayload Payload;
        public bool IsAppInFocus;
        public bool Restoring;
    }

    public partial class OSNotificationDisplayedResult : Java.Lang.Object
    {
        public int AndroidNotificationId;
    }

    public abstract partial class NotificationExtenderService : IntentService
    {
        private static int lastNotificationId;
        private OSNotificationReceivedResult current;

        protected NotificationExtenderService()
        {
        }

        protected NotificationExtenderService(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected abstract bool OnNotificationProcessing(OSNotificationReceivedResult notification);

        // Stand-in only: a push reaches the service, as OneSignal hands it over; unhandled ones are shown as they are.
        public void Deliver(OSNotificationReceivedResult notification)
        {
            current = notification;
            try
            {
                if (!OnNotificationProcessing(notification))
                {
                    DisplayNotification(new OverrideSettings());
                }
            }
            finally
            {
                current = null;
            }
        }

        // Posts the notification being processed, through the extender when one is set.
        protected OSNotificationDisplayedResult DisplayNotification(OverrideSettings overrideSettings)
        {
            var payload = current?.Payload;
            // Only the title, the body and auto-cancel are set from the payload; the OneSignal SDK
            // also applies the payload's icon, sound and other display fields.
            var builder = new NotificationCompat.Builder(this)
                .SetContentTitle(payload?.Title)
                .SetContentText(payload?.Body)
                .SetAutoCancel(true);
            if (overrideSettings?.Extender != null)
            {
                builder = overrideSettings.Extender.Extend(builder);
            }
            var id = overrideSettings?.AndroidNotificationId ?? Interlocked.Increment(ref lastNotificationId);
            ((NotificationManager)GetSystemService(NotificationService)).Notify(id, builder.Build());
            return new OSNotificationDisplayedResult { AndroidNotificationId = id };
        }

        public partial class OverrideSettings : Java.Lang.Object
        {
            public NotificationCompat.IExtender Extender;
            public int? AndroidNotificationId;
        }
    }
}

namespace Firebase.Messaging
{
    public partial class FirebaseMessagingService : Service
    {
        public FirebaseMessagingService()
        {
        }

        protected FirebaseMessagingService(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }

    public sealed partial class RemoteMessage : Java.Lang.Object
    {
        private RemoteMessage(string to, string messageId, IDictionary<string, string> data)
        {
            To = to;
            MessageId = messageId;
            Data = data;
        }

        public string To { get; }

        /// <summary>
        /// From echoes the recipient here; in Firebase it is the sender, read from the message's
        /// from field, and is unrelated to To.
        /// </summary>
        public string From => To;

        public string MessageId { get; }

        public IDictionary<string, string> Data { get; }

        public partial class Builder : Java.Lang.Object
        {
            private readonly string to;
            private readonly Dictionary<string, string> data = new Dictionary<string, string>();
            private string messageId;

            public Builder(string to)
            {
                this.to = to;
            }

            public Builder AddData(string key, string value)
            {
                data[key] = value;
                return this;
            }

            public Builder SetMessageId(string value)
            {
                messageId = value;
                return this;
            }

            public RemoteMessage Build() => new RemoteMessage(to, messageId, new Dictionary<string, string>(data));
        }
    }
}
