/*
 * Wraps another authentication service so that signing out also removes the stored
 * refresh-interval setting. Login, token refresh, token lookup and the logged-in check are passed
 * to the inner service unchanged; only SignOut adds work.
 */
using WELVIZO.Configuration.Constants;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Storage;
using System;
using System.Threading.Tasks;

namespace WELVIZO.Services.Authentication.Decorators
{
    [Preserve(AllMembers = true)]
    class UserSettingsAuthServiceDecorator : IAuthenticationService
    {
        private readonly IAuthenticationService _decoratedService;
        private readonly IStorageService _storageService;

        public UserSettingsAuthServiceDecorator(IAuthenticationService decoratedService, IStorageService storageService)
        {
            _decoratedService = decoratedService;
            _storageService = storageService;
        }

        public async Task<Response<UserToken>> Authenticate(string username, string password)
        {
            return await _decoratedService.Authenticate(username, password);
        }

        public Task<Response<UserToken>> RefreshAccessToken()
        {
            return _decoratedService.RefreshAccessToken();
        }

        public Task<Response<UserToken>> GetUserToken()
        {
            return _decoratedService.GetUserToken();
        }

        public Task<bool> IsLoggedIn()
        {
            return _decoratedService.IsLoggedIn();
        }

        public async Task SignOut()
        {
            await _decoratedService.SignOut();
            // The setting is deleted only after the inner sign-out completes; if that sign-out
            // throws, the setting stays stored.
            await _storageService.Delete(SettingsConstants.IntervalRefreshKey);
        }
    }
}
