// Stand-in for Mono.Android (Android.App notifications): posted notifications are kept in a list the host can read and tap.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
        All = -1
    }

    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5
    }

    public enum NotificationPriority
    {
        Min = -2,
        Low = -1,
        Default = 0,
        High = 1,
        Max = 2
    }

    public enum NotificationVisibility
    {
        Secret = -1,
        Private = 0,
        Public = 1
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824,
        NoCreate = 536870912,
        CancelCurrent = 268435456,
        UpdateCurrent = 134217728,
        Immutable = 67108864
    }

    public partial class Notification : Java.Lang.Object
    {
        public PendingIntent ContentIntent { get; set; }

        public string ContentTitle { get; set; }

        public string ContentText { get; set; }

        public string BigText { get; set; }

        public string ChannelId { get; set; }

        public int SmallIcon { get; set; }

        public int Priority { get; set; }

        public int Defaults { get; set; }

        public int Visibility { get; set; }

        public bool AutoCancel { get; set; }

        public Android.Net.Uri Sound { get; set; }
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public bool ShowBadge { get; private set; } = true;

        public void SetShowBadge(bool showBadge) => ShowBadge = showBadge;
    }

    // The device's notification shade: one list for the whole process.
    public partial class NotificationManager : Java.Lang.Object
    {
        private static readonly List<KeyValuePair<int, Notification>> active = new List<KeyValuePair<int, Notification>>();
        private static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        // Stand-in only: the notifications showing now, oldest first, with their ids.
        public static IReadOnlyList<KeyValuePair<int, Notification>> Active
        {
            get
            {
                lock (active)
                {
                    return active.ToList();
                }
            }
        }

        public static IReadOnlyCollection<NotificationChannel> Channels
        {
            get
            {
                lock (channels)
                {
                    return channels.Values.ToList();
                }
            }
        }

        public void Notify(int id, Notification notification) => Notify(null, id, notification);

        public void Notify(string tag, int id, Notification notification)
        {
            lock (active)
            {
                // The tag is ignored here, unlike Android, which keys a notification by tag and id
                // together. Two tags with one id would both show on Android but replace each other
                // here. Cancel(int) likewise removes any tag's notification, where Android cancels
                // only the untagged one.
                active.RemoveAll(p => p.Key == id);
                active.Add(new KeyValuePair<int, Notification>(id, notification));
            }
        }

        public void Cancel(int id)
        {
            lock (active)
            {
                active.RemoveAll(p => p.Key == id);
            }
        }

        public void CancelAll()
        {
            lock (active)
            {
                active.Clear();
            }
        }

        // Creating a channel that exists keeps its importance, as Android does.
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                // An existing channel's name is kept too, unlike Android, which updates the name
                // and description when a channel is created again. This stub keeps the first
                // channel object whole.
                if (!channels.ContainsKey(channel.Id))
                {
                    channels[channel.Id] = channel;
                }
            }
        }

        // Stand-in only: the user taps the notification: its content intent is sent, and an auto-cancel one goes away.
        public static void Tap(int id)
        {
            Notification notification;
            lock (active)
            {
                notification = active.FirstOrDefault(p => p.Key == id).Value;
                if (notification == null)
                {
                    throw new InvalidOperationException("No notification with id " + id);
                }
                if (notification.AutoCancel)
                {
                    active.RemoveAll(p => p.Key == id);
                }
            }
            notification.ContentIntent?.Send();
        }
    }

    public sealed partial class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> live = new List<PendingIntent>();
        private readonly Context context;
        private readonly int requestCode;

        private PendingIntent(Context context, int requestCode, Intent intent)
        {
            this.context = context;
            this.requestCode = requestCode;
            Intent = intent;
        }

        // Stand-in only: the intent the pending intent will start.
        public Intent Intent { get; private set; }

        public bool IsCanceled { get; private set; }

        // As Android: intents that differ only in their extras share one PendingIntent per request code;
        // UpdateCurrent replaces its extras, CancelCurrent cancels the old one and makes a new one.
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (live)
            {
                var existing = live.FirstOrDefault(p => p.requestCode == requestCode && SameFilter(p.Intent, intent));
                if (existing != null)
                {
                    if (flags.HasFlag(PendingIntentFlags.CancelCurrent))
                    {
                        existing.Cancel();
                    }
                    else
                    {
                        if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                        {
                            // On Android, UpdateCurrent replaces only the extras. This stub copies
                            // the whole new intent, so its flags and categories replace the old
                            // ones as well.
                            existing.Intent = new Intent(intent);
                        }
                        return existing;
                    }
                }
                if (flags.HasFlag(PendingIntentFlags.NoCreate))
                {
                    return null;
                }
                var created = new PendingIntent(context, requestCode, new Intent(intent));
                live.Add(created);
                return created;
            }
        }

        public void Cancel()
        {
            lock (live)
            {
                IsCanceled = true;
                live.Remove(this);
            }
        }

        // Starts the activity as a new task, as a tap in the notification shade would.
        public void Send()
        {
            if (IsCanceled)
            {
                throw new CanceledException("PendingIntent was canceled");
            }
            var intent = new Intent(Intent).AddFlags(ActivityFlags.NewTask);
            AndroidSystem.Require().StartActivity(context, intent);
        }

        private static bool SameFilter(Intent a, Intent b)
        {
            // Android's filter comparison also weighs categories, MIME type, package and
            // identifier. Here only action, component and data decide, so intents that differ only
            // in categories share one PendingIntent.
            return a.Action == b.Action && Equals(a.Component, b.Component) && Equals(a.Data?.ToString(), b.Data?.ToString());
        }

        public partial class CanceledException : Android.Util.AndroidRuntimeException
        {
            public CanceledException(string message) : base(message)
            {
            }
        }
    }
}
