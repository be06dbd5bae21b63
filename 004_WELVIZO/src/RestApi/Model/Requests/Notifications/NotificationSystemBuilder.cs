/*
 * Collects push system names in insertion order without duplicates, then hands them out as a list
 * copy or as one comma-separated string. The static helpers test an existing list for either name.
 */
using System.Collections.Generic;
using System.Linq;

namespace WELVIZO.RestApi.Model.Requests.Notifications
{
    /// <summary>
    /// Builds the list of push systems an operator subscribes to: call-backs and repeated chat
    /// notifications.
    /// </summary>
    public class NotificationSystemBuilder
    {
        public const string CallbackSystem = "callback";
        public const string RepeatChatSystem = "repeat_chat";

        private readonly List<string> _systems = new List<string>();

        public NotificationSystemBuilder AddCallback()
        {
            return Add(CallbackSystem);
        }

        public NotificationSystemBuilder AddRepeatChatNotifications()
        {
            return Add(RepeatChatSystem);
        }

        /// <summary>
        /// Returns a copy, so later Add calls leave already built lists unchanged.
        /// </summary>
        public IEnumerable<string> Build()
        {
            return _systems.ToList();
        }

        /// <summary>
        /// AddCallback then AddRepeatChatNotifications gives "callback,repeat_chat"; with nothing
        /// added it gives an empty string.
        /// </summary>
        public string BuildFormattedQueryParameter()
        {
            return string.Join(",", _systems);
        }

        /// <summary>
        /// A null list throws here, since LINQ's Contains rejects a null source.
        /// </summary>
        public static bool HasCallbackNotification(IEnumerable<string> systems)
        {
            return systems.Contains(CallbackSystem);
        }

        public static bool HasRepeatChatNotification(IEnumerable<string> systems)
        {
            return systems.Contains(RepeatChatSystem);
        }

        /// <summary>
        /// Skips a name already present, so calling AddCallback twice still leaves one "callback"
        /// entry.
        /// </summary>
        private NotificationSystemBuilder Add(string system)
        {
            if (!_systems.Contains(system))
            {
                _systems.Add(system);
            }

            return this;
        }
    }
}
