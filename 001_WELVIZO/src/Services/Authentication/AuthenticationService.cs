/*
 * Keeps the signed-in session in local storage around the REST login calls. Authenticate sends
 * credentials through IRestLoginService and, only on success, saves them along with the returned
 * token, the notification list and a sign-in flag. RefreshAccessToken reads that stored token,
 * asks for new tokens and writes the new values back. IsLoggedIn and GetUserToken only read
 * storage, and SignOut removes the stored entries. The storage keys are the state these methods
 * share, so the others find nothing until Authenticate has succeeded once.
 */
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Model;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Storage;

namespace WELVIZO.Services.Authentication
{
    [Preserve(AllMembers = true)]
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IStorageService _storageService;
        private readonly IRestLoginService _restLoginService;


        public AuthenticationService(IStorageService storageService, IRestLoginService restLoginService)
        {
            _storageService = storageService;
            _restLoginService = restLoginService;
        }


        public async Task<Response<UserToken>> Authenticate(string username, string password)
        {
            var authenticationResult = await _restLoginService.Authenticate(username, password).ConfigureAwait(false);

            if (authenticationResult.IsSuccess)
            {
                // Nothing is written when authentication fails, so a failed attempt leaves any
                // earlier session in place.
                await _storageService.Store("SavedData", new SavedLoginDataModel { Username = username, Password = password });
                await _storageService.Store("UserToken", authenticationResult.Results);
                // A null notification list is stored as an empty sequence, so the value saved
                // under this key is never null.
                await _storageService.Store("NotificationsForUser", authenticationResult.Results.EnabledNotifications ?? Enumerable.Empty<string>());
                await _storageService.Store("HasUserSignedInWithTicketsAppVersionBefore", true);
            }

            return authenticationResult;
        }

        public async Task<Response<UserToken>> RefreshAccessToken()
        {
            var userToken = await _storageService.SafeGet<UserToken>("UserToken");
            if (userToken != null)
            {
                var accessTokenResponse = await _restLoginService.RefreshAccessToken(userToken).ConfigureAwait(false);

                if (accessTokenResponse.IsSuccess)
                {
                    // Only the token strings and their expiry times are copied onto the stored
                    // token, so OperatorData and its other fields survive the refresh.
                    userToken.AccessToken = accessTokenResponse.Results.AccessToken;
                    userToken.RefreshToken = accessTokenResponse.Results.RefreshToken;
                    userToken.AccessTokenValidTo = accessTokenResponse.Results.AccessTokenValidTo;
                    userToken.RefreshTokenValidTo = accessTokenResponse.Results.RefreshTokenValidTo;
                    await _storageService.Store("UserToken", userToken);
                }

                return accessTokenResponse;
            }

            return new Response<UserToken>().SetAsFailureResponse();
        }

        public async Task<bool> IsLoggedIn()
        {
            if (!await _storageService.SafeGet<bool>("HasUserSignedInWithTicketsAppVersionBefore"))
            {
                return false;
            }

            var response = await GetUserToken();
            if (!response.IsSuccess)
            {
                return false;
            }

            var userToken = response.Results;

            // SignOut leaves the sign-in flag set, so after signing out it is the missing token
            // that makes this false. Otherwise both conditions must hold: the refresh token has
            // not expired and the operator id is not blank.
            return userToken.HasRefreshTokenExpired is false 
                && !string.IsNullOrWhiteSpace(userToken?.OperatorData?.Id);
        }

        public async Task SignOut()
        {
            await _storageService.Delete("SavedData");
            await _storageService.Delete("UserToken");
            await _storageService.Delete("NotificationsForUser");
        }

        public async Task<Response<UserToken>> GetUserToken()
        {
            var userToken = await _storageService.SafeGet<UserToken>("UserToken");

            return userToken is null 
                ? new Response<UserToken>().SetAsFailureResponse() 
                : new Response<UserToken>(userToken);
        }
    }
}
