/*
 * Contract for clearing notifications, with no arguments and no result.
 */
namespace WELVIZO.Services.Notifications
{
    public interface INotificationClear
    {
        void ClearNotifications();
    }
}
