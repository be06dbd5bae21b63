/*
 * Reads and writes user settings kept in local storage: the refresh interval and the push
 * notification choices. Updating notifications first waits for OneSignal to supply a player id. It
 * then builds the list of notification systems and sends it to the server. Only when the server
 * reports success are the chosen systems stored under "NotificationsForUser", which is the key the
 * two query methods read back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;

using WELVIZO.PlatformSpecific;

using Com.OneSignal;
using Com.OneSignal.Abstractions;
using WELVIZO.RestApi.Model.Requests.Notifications;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Storage;

using HtmlAgilityPack;

namespace WELVIZO.Services.Settings
{
    public class SettingsService
    {
        private readonly IRestService _restService;
        private readonly IAppInfo _appInfo;
        private readonly IStorageService _storageService;

        public SettingsService(
            IRestService restService,
            IAppInfo appInfo,
            IStorageService storageService)
        {
            _restService = restService;
            _appInfo = appInfo;
            _storageService = storageService;
        }

        public async Task<int> GetIntervalRefresh()
        {
            // A result of 0 is treated as unset and replaced by the 30-second default.
            int refreshIntervalSeconds = await _storageService.SafeGet<int>(SettingsConstants.IntervalRefreshKey);
            if (refreshIntervalSeconds == 0)
            {
                refreshIntervalSeconds = SettingsConstants.DefaultRefreshIntervalInSeconds;
            }
            return refreshIntervalSeconds;
        }

        public async Task<int> UpdateIntervalRefresh(int newValue)
        {
            // Values below 10 are raised to 10; for example, 5 is stored and returned as 10, while
            // 45 stays 45.
            int intervalRefreshSeconds = System.Math.Max(10, newValue);

            await _storageService.Store(SettingsConstants.IntervalRefreshKey, intervalRefreshSeconds);

            return intervalRefreshSeconds;
        }

        public async Task<bool> IsCallbackNotificationEnabled()
        {
            IEnumerable<string> existingNotifications = await _storageService.SafeGet<IEnumerable<string>>("NotificationsForUser");

            // A null stored list is treated as empty, so the check reports the notification as
            // disabled.
            return NotificationSystemBuilder.HasCallbackNotification(existingNotifications ?? Enumerable.Empty<string>());
        }

        public async Task<bool> IsRepeatedNotificationsEnabled()
        {
            IEnumerable<string> existingNotifications = await _storageService.SafeGet<IEnumerable<string>>("NotificationsForUser");

            return NotificationSystemBuilder.HasRepeatChatNotification(existingNotifications ?? Enumerable.Empty<string>());
        }

        public async Task<Response> UpdateNotificationState(
            bool isCallbackNotificationEnabled,
            bool isRepeatedNotificationsEnabled)
        {
            // This bridges the IdsAvailable callback into an awaitable task, so the await below
            // waits until OneSignal calls back.
            TaskCompletionSource<string> playerIdTaskCompletionSource = new TaskCompletionSource<string>();
            Com.OneSignal.OneSignal.Current.IdsAvailable((playerId, pushToken) =>
            {
                playerIdTaskCompletionSource.SetResult(playerId);
            });

            var playerId = await playerIdTaskCompletionSource.Task;
            // A null player id returns an error before any server call is made.
            if (playerId == null)
            {
                return new Response().AddErrorMessage("Invalid device id for PUSH registration.");
            }

            // The builder starts empty and each enabled flag adds one system. When both flags are
            // false, an empty set is still sent and stored.
            var builder = new NotificationSystemBuilder();
            if (isCallbackNotificationEnabled)
            {
                builder = builder.AddCallback();
            }

            if (isRepeatedNotificationsEnabled)
            {
                builder = builder.AddRepeatChatNotifications();
            }

            var subscribePushRequest = new SubscribePushNotificationsRequest()
            {
                DeviceId = playerId.ToString(),
                DeviceType = _appInfo.OperatingSystem == OperatingSystem.Android ? "android" : "ios",
                System = builder.Build()
            };

            // The request object is not sent as a whole. Its fields are passed one by one,
            // together with the formatted query parameter.
            var appCenterDeviceId = subscribePushRequest.DeviceId;
            var deviceType = subscribePushRequest.DeviceType;
            var formattedSystem = builder.BuildFormattedQueryParameter();

            var response = await _restService.Execute<INotificationsApi, ApiResponseWithStatus>(
                api => api.SubscribeToPushNotifications(
                    formattedSystem,
                    appCenterDeviceId,
                    deviceType
                ));

            if (response.IsSuccess)
            {
                // The HashSet drops duplicate entries. Storing happens only on success, so a
                // failed call leaves the previous choices in place.
                var notificationsForUserHashSet = new HashSet<string>(subscribePushRequest.System);
                await _storageService.Store("NotificationsForUser", notificationsForUserHashSet);
            }

            return response;
        }
    }
}
