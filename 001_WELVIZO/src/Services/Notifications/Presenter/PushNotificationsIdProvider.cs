/*
 * Derives a notification id from a OneSignal payload by reading its "type" entry in lower case, so
 * "Chat" and "chat" both give "chat". Payloads with no additional data or no "type" entry yield
 * "default_no_type".
 */
using System.Collections.Generic;
using System.Linq;
using Com.OneSignal.Abstractions;

namespace WELVIZO.Services.Notifications.Presenter
{
    public class PushNotificationsIdProvider : IRemoteNotificationIdProvider
    {
        /// <summary>
        /// Lower-case id values that the "type" lookup can produce for known notification kinds.
        /// </summary>
        public const string ChatPushId = "chat";
        public const string CallPushId = "call";
        public const string VisitorPushId = "visitor";
        public const string OperatorChatPushId = "operator_chat";

        private string GetNotificationIdFromAdditionalData(IDictionary<string, string> customData)
        {
            if (!customData.ContainsKey("type")) return "default_no_type";
            var result = customData["type"].ToLower();

            return result;
        }

        public string GetNotificationId(OSNotificationPayload payload) =>
            GetNotificationIdFromAdditionalData( payload.additionalData?.ToDictionary( x => x.Key, x => x.Value?.ToString() ?? string.Empty ) ?? new Dictionary<string, string>() );
    }
}
