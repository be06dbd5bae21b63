/*
 * Wraps another authentication service so that a login also registers the device for push
 * notifications through OneSignal and the server, and a sign-out unregisters it. Authenticate logs
 * in through the inner service, waits for the OneSignal player id, enables the subscription and
 * sends the id and platform to the notifications API. A missing id, a failed or rejected request,
 * or an exception from that request signs out the inner session. SignOut reads the current token
 * and player id before the inner sign-out. It then sends the unsubscribe call in the background,
 * disables the subscription and clears shown notifications.
 */
using System;
using System.Threading.Tasks;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.RestApi.Model.Requests.Notifications;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Notifications;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using MvvmCross;
using OperatingSystem = WELVIZO.PlatformSpecific.OperatingSystem;

namespace WELVIZO.Services.Authentication.Decorators
{
    public class SubscriptionToNotificationsAuthServiceDecorator : IAuthenticationService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IRestService _restService;
        private readonly INotificationClear _clearNotifications;

        public SubscriptionToNotificationsAuthServiceDecorator(IAuthenticationService authenticationService,
            IRestService restService, INotificationClear clearNotifications)
        {
            _authenticationService = authenticationService;
            _restService = restService;
            _clearNotifications = clearNotifications;
        }
        public async Task<Response<UserToken>> Authenticate(string username, string password)
        {
            var authenticateResponse = await _authenticationService.Authenticate(username, password);
            var appInfo = Mvx.Resolve<IAppInfo>();
            if (authenticateResponse.IsSuccess)
            {
                var playerIdTaskCompletionSource = new TaskCompletionSource<string>();
                // IdsAvailable reports through a callback; the completion source turns it into an
                // awaitable result. Without a report within 10 seconds the player id is missing.
                OneSignal.Current.IdsAvailable((playerId, pushToken) => playerIdTaskCompletionSource.SetResult(playerId));
                var completedTask = await Task.WhenAny(playerIdTaskCompletionSource.Task, Task.Delay(TimeSpan.FromSeconds(10)));
                var deviceId = completedTask == playerIdTaskCompletionSource.Task ? playerIdTaskCompletionSource.Task.Result : null;
                // The empty callback takes the place of the one above, so later id reports no
                // longer reach this login's completion source.
                OneSignal.Current.IdsAvailable((playerId, pushToken) => { });
                // The subscription is switched on before the id is checked; the null branch below
                // switches it off again.
                OneSignal.Current.SetSubscription(true);

                // A missing player id fails the login and signs out the inner session.
                if (deviceId == null)
                {
                    OneSignal.Current.SetSubscription(false);
                    await _authenticationService.SignOut();
                    return new Response<UserToken>().AddErrorMessage("Invalid device id for PUSH registration.");
                }

                var systemBuilder = new NotificationSystemBuilder();

                // The device type is "android" for Android and "ios" for every other operating
                // system value.
                var request = new SubscribePushNotificationsRequest
                {
                    DeviceId = deviceId.ToString(),
                    DeviceType = appInfo.OperatingSystem == OperatingSystem.Android ? "android" : "ios",
                    System = systemBuilder.AddCallback().Build()
                };
                try
                {
                    var oneSignalDeviceId = request.DeviceId;
                    var deviceType = request.DeviceType;
                    // The API call uses the builder's formatted query value rather than the
                    // request's System field, and takes only the id and type from the request.
                    var formattedSystem = systemBuilder.BuildFormattedQueryParameter();
                    var response = await _restService.Execute<INotificationsApi, ApiResponseWithStatus>(api =>
                        api.SubscribeToPushNotifications(formattedSystem, oneSignalDeviceId,
                            deviceType));

                    // Two levels of failure are checked. First the transport response itself, then
                    // the IsSuccess flag in its ApiResponseWithStatus body, whose Message becomes
                    // the login error.
                    if (!response.IsSuccess)
                    {
                        await _authenticationService.SignOut();
                        return response.CloneFailedResponse<UserToken>();
                    }
                    if (!response.Results.IsSuccess)
                    {
                        await _authenticationService.SignOut();
                        return new Response<UserToken>().AddErrorMessage(response.Results.Message);
                    }
                }
                catch (Exception)
                {
                    // Only exceptions from the subscribe call are caught here; they sign out the
                    // inner session and are rethrown.
                    await _authenticationService.SignOut();
                    throw;
                }
            }
            // A failed inner login is returned as it is, without touching OneSignal or the server.
            return authenticateResponse;
        }

        public Task<Response<UserToken>> RefreshAccessToken() => _authenticationService.RefreshAccessToken();

        public Task<Response<UserToken>> GetUserToken() => _authenticationService.GetUserToken();

        public Task<bool> IsLoggedIn() => _authenticationService.IsLoggedIn();

        public async Task SignOut()
        {
            // The token is read before the inner sign-out so that the unsubscribe request below
            // can carry its access token.
            var token = await GetUserToken();

            var playerIdTaskCompletionSource = new TaskCompletionSource<string>();
            OneSignal.Current.IdsAvailable((playerId, pushToken) => playerIdTaskCompletionSource.SetResult(playerId));

            // This wait has no time limit: sign-out goes on only after OneSignal reports an id.
            var oneSignalId = await playerIdTaskCompletionSource.Task;

            OneSignal.Current.IdsAvailable((playerId, pushToken) => { });

            await _authenticationService.SignOut();

            // The unsubscribe call runs on the thread pool and is not awaited, so SignOut returns
            // without waiting for the server. It is only sent if the earlier token lookup
            // succeeded, and its failures are only logged.
            _ = Task.Run(async () =>
              {
                  if (token.IsSuccess)
                  {
                      var request = new UnsubscribePushNotificationsRequest
                      {
                          DeviceId = oneSignalId,
                          AccessToken = token.Results.AccessToken
                      };
                      try
                      {
                          await _restService.Execute<IAuthenticationApi>(api =>
                              api.SignOut(oneSignalId, request));
                      }
                      catch (Exception ex)
                      {
                          ServicesLocation.ExceptionGuard.LogException(ex);
                      }
                  }
              });

            // The subscription is switched off and notifications are cleared right after the
            // background call starts, without waiting for it.
            OneSignal.Current.SetSubscription(false);
            _clearNotifications.ClearNotifications();
        }
    }
}
