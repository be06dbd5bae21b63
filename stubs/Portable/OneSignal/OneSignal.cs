// Stand-in for the OneSignal SDK (Com.OneSignal, Com.OneSignal.Abstractions): a push service that accepts calls and keeps them; no network.
using System;
using System.Collections.Generic;

namespace Com.OneSignal.Abstractions
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public interface IOneSignal
    {
        IOneSignal StartInit(string appId);

        IOneSignal InFocusDisplaying(OSInFocusDisplayOption display);

        void EndInit();

        void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate);

        void SetSubscription(bool enable);
    }

    public partial class OSNotification
    {
        public bool isAppInFocus;
        public bool shown;
        public int androidNotificationId;
        public OSNotificationPayload payload;
    }

    public partial class OSNotificationPayload
    {
        public string notificationID;
        public string title;
        public string body;
        public Dictionary<string, object> additionalData;
    }
}

namespace Com.OneSignal
{
    using Com.OneSignal.Abstractions;

    public static partial class OneSignal
    {
        public static IOneSignal Current { get; set; } = new OneSignalImplementation();
    }

    // Stand-in only: keeps what the app set; the player id is made once per process.
    public partial class OneSignalImplementation : IOneSignal
    {
        private static readonly string playerId = Guid.NewGuid().ToString();
        private static readonly string pushToken = Guid.NewGuid().ToString("N");

        public string AppId { get; private set; }

        public OSInFocusDisplayOption InFocusDisplayType { get; private set; } = OSInFocusDisplayOption.InAppAlert;

        public bool Initialized { get; private set; }

        public bool Subscribed { get; private set; } = true;

        public string PlayerId => playerId;

        public IOneSignal StartInit(string appId)
        {
            AppId = appId;
            return this;
        }

        public IOneSignal InFocusDisplaying(OSInFocusDisplayOption display)
        {
            InFocusDisplayType = display;
            return this;
        }

        public void EndInit()
        {
            Initialized = true;
        }

        // Answers at once with this process's ids (a null callback just clears the request, as the SDK allows).
        public void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
        {
            inIdsAvailableDelegate?.Invoke(playerId, pushToken);
        }

        public void SetSubscription(bool enable)
        {
            Subscribed = enable;
        }
    }
}
