/*
 * Wraps another authentication service to keep the logged-in agent in local storage and to set
 * that agent offline on sign-out. After a successful inner login, the returned operator data is
 * stored under the current-agent cache key; a failed login or an exception signs out instead.
 * While a session is still active, SignOut reads the cached agent and toggles its status if it is
 * online. It then signs out the inner service and deletes the cached agent. The remaining members
 * pass straight through.
 */
using WELVIZO.Configuration.Constants;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels;
using Refit;
using System;
using System.Threading.Tasks;

namespace WELVIZO.Services.Authentication.Decorators
{
    [Preserve(AllMembers = true)]
    class OperatorDetailsAuthServiceDecorator : IAuthenticationService
    {
        private readonly IAuthenticationService _decoratedService;
        private readonly IRestService _restService;
        private readonly OperatorStatusService _operatorStatusService;
        private readonly IStorageService _storageService;

        public OperatorDetailsAuthServiceDecorator(IAuthenticationService decoratedService,
            IRestService restService, OperatorStatusService operatorStatusService,
            IStorageService storageService)
        {
            _decoratedService = decoratedService;
            _restService = restService;
            _operatorStatusService = operatorStatusService;
            _storageService = storageService;
        }

        public async Task<Response<UserToken>> Authenticate(string username, string password)
        {
            try
            {
                var authenticateResponse = await _decoratedService.Authenticate(username, password).ConfigureAwait(false);
                if (!authenticateResponse.IsSuccess)
                {
                    await SignOut();
                    return authenticateResponse;
                }

                // When the response carries no operator data, nothing is stored and the login
                // still counts as successful.
                var agent = authenticateResponse.Results.OperatorData;
                if (agent != null)
                    await _storageService.Store(AkavacheKeys.CurrentAgentCacheKey, agent);
                return authenticateResponse;
            }
            catch (Exception)
            {
                // Exceptions sign out first and are then rethrown unchanged.
                await SignOut();
                throw;
            }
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
            // The agent's status is only touched while the inner service still reports a login;
            // otherwise the method goes straight to the inner sign-out.
            if (await IsLoggedIn())
            {
                var agent = await _storageService.SafeGet<Model.ServiceObjects.People.Agent>(AkavacheKeys.CurrentAgentCacheKey);
                try
                {
                    // Only an online agent is toggled, so sign-out moves it to offline and never
                    // the other way.
                    if (agent.IsOnline)
                        await _operatorStatusService.ToggleOperatorStatusResponse(agent);
                }
                catch (ApiException exception) when (exception.IsUnauthorizedApiException())
                {
                    // A session the server refuses can't be set offline; it is ended all the same.
                }
            }
            // An unauthorized API error above does not stop these two steps. Any other exception
            // skips both the inner sign-out and the cache deletion.
            await _decoratedService.SignOut();
            await _storageService.Delete(AkavacheKeys.CurrentAgentCacheKey);
        }
    }
}
