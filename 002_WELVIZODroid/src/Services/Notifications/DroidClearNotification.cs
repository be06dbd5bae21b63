/*
 * Removes every notification the app has posted by asking the system notification manager to
 * cancel all of them; the constructor does no setup.
 */
using Android.App;
using Android.Content;
using WELVIZO.Services.Notifications;
using Plugin.CurrentActivity;

namespace WELVIZO.Droid.Services.Notifications
{
    public class DroidClearNotification : INotificationClear
    {
        public DroidClearNotification()
        {
        }

        public void ClearNotifications()
        {
            var manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            manager.CancelAll();
        }
    }
}
