/*
 * Wraps another authentication service so that a successful login also loads the operator's
 * filters, and every sign-out clears them first. Authenticate calls the inner service, then passes
 * the returned operator id to the filters service. A failed inner login, a failed filter load or
 * any exception each lead to SignOut, which clears filters before signing out the inner service.
 * Token refresh, token lookup and the logged-in check pass straight through.
 */
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Filters;
using System;
using System.Threading.Tasks;

namespace WELVIZO.Services.Authentication.Decorators
{
    [Preserve(AllMembers = true)]
    public class FilterFetchAuthServiceDecorator : IAuthenticationService
    {
        private readonly IAuthenticationService _decoratedAuthService;
        private readonly IFiltersService _filtersService;

        public FilterFetchAuthServiceDecorator(IAuthenticationService decoratedAuthService,
            IFiltersService filtersService)
        {
            _decoratedAuthService = decoratedAuthService;
            _filtersService = filtersService;
        }

        public async Task<Response<UserToken>> Authenticate(string username, string password)
        {
            try
            {
                // The inner login runs first, because the operator id read below only exists on a
                // successful response.
                var authenticateResponse = await _decoratedAuthService.Authenticate(username, password).ConfigureAwait(false);
                if (!authenticateResponse.IsSuccess)
                {
                    // SignOut also clears any filters left from an earlier session before the
                    // failed response is returned unchanged.
                    await SignOut();
                    return authenticateResponse;
                }

                // OperatorData is read without a null check, so a successful inner response must
                // carry operator data.
                var agentOperatorId = authenticateResponse.Results.OperatorData.Id;
                var filtersResponse = await _filtersService.UpdateFilters(agentOperatorId);

                // A login whose filters fail to load is reported as failed, and the session is
                // signed out again here.
                if (!filtersResponse.IsSuccess)
                {
                    await SignOut();
                    // The failed filter response is converted to the UserToken response type the
                    // caller expects.
                    return filtersResponse.CloneFailedResponse<UserToken>();
                }
                return authenticateResponse;
            }
            catch (Exception)
            {
                // An exception from either call signs out first and is then rethrown with its
                // original stack trace.
                await SignOut();
                throw;
            }
        }

        public Task<Response<UserToken>> RefreshAccessToken() => _decoratedAuthService.RefreshAccessToken();

        public Task<Response<UserToken>> GetUserToken() => _decoratedAuthService.GetUserToken();

        public Task<bool> IsLoggedIn() => _decoratedAuthService.IsLoggedIn();

        public async Task SignOut()
        {
            // Filters are cleared before the inner sign-out, so they are gone even if that
            // sign-out then fails.
            await _filtersService.ClearFilters();
            await _decoratedAuthService.SignOut().ConfigureAwait(false);
        }
    }
}
