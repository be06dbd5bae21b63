/*
 * Calls the authentication API for password logins and refresh-token exchanges and turns every
 * outcome into a Response of UserToken. Authenticate first waits up to ten seconds for the
 * OneSignal player id and sends it with the credentials; it maps a 401 to the invalid-login
 * message. RefreshAccessToken uses the given refresh token, and when that fails or returns 401 it
 * falls back to Authenticate with the credentials saved under "SavedData". Neither method writes
 * tokens to storage; this class only reads the saved credentials and deletes them once they are
 * rejected.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Configuration.Constants;
using WELVIZO.Model;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.Resources;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using System.Collections.Generic;

namespace WELVIZO.Services.Authentication
{
    [Preserve(AllMembers = true)]
    public class RestLoginService : IRestLoginService
    {
        private readonly IRestService _restService;
        private readonly IStorageService _storageService;
        private readonly IAppInfo _appInfo;


        public RestLoginService(IRestService restService,
               IStorageService storageService,
               IAppInfo appInfo)
        {
            _restService = restService;
            _storageService = storageService;
            _appInfo = appInfo;
        }


        public async Task<Response<UserToken>> RefreshAccessToken(UserToken userToken)
        {
            try
            {
                var response = await _restService.Execute<IAuthenticationApi, OAuthToken>(api => api.GetTokenUsingRefreshToken(
                   APIConfiguration.ClientId,
                   APIConfiguration.ClientSecret,
                   userToken.RefreshToken,
                   "refresh_token",
                   "true"
                   ));

                // A success flag with null results counts as a failure and goes on to the
                // saved-credentials fallback below.
                if (response.IsSuccess && response.Results != null)
                {
                    var finalUserToken = new UserToken(response.Results)
                    {
                        OperatorData = response.Results.OperatorData
                    };
                    return new Response<UserToken>(finalUserToken);
                }

                // A failed refresh does not end the session yet: if credentials were saved, a
                // fresh password login is tried and its token is returned in place of a refreshed
                // one.
                var savedData = await _storageService.SafeGet<SavedLoginDataModel>("SavedData");
                if (savedData != null)
                {
                    var newTokenResponse = await Authenticate(savedData.Username, savedData.Password);
                    if (newTokenResponse.IsSuccess)
                    {
                        return new Response<UserToken>(newTokenResponse.Results);
                    }

                    // This check works because Authenticate maps a 401 to exactly this text.
                    // Deleting the saved credentials stops later refreshes from retrying a
                    // rejected password, while any other error keeps them for another try.
                    if (newTokenResponse.ErrorMessages.Contains(UserInterface.Login_InvalidLoginOrPassword))
                    {
                        await _storageService.Delete("SavedData");
                    }
                }

                // Reached when no credentials are saved or the re-login failed, and tells the
                // caller to sign in again.
                return CreateUnsuccessfullResponse(UserInterface.Login_NeedToAuthenticate);
            }
            catch (Exception exception)
            {
                // Only a 401 from Refit gets the same credentials fallback as the non-exception
                // path. Any other exception, including other HTTP statuses, becomes the
                // unknown-error response.
                if (exception is Refit.ApiException apiException)
                {
                    if (apiException.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        var savedData = await _storageService.SafeGet<SavedLoginDataModel>("SavedData");
                        if (savedData != null)
                        {
                            var newTokenResponse = await Authenticate(savedData.Username, savedData.Password);
                            if (newTokenResponse.IsSuccess)
                            {
                                return new Response<UserToken>(newTokenResponse.Results);
                            }

                            if (newTokenResponse.ErrorMessages.Contains(UserInterface.Login_InvalidLoginOrPassword))
                            {
                                await _storageService.Delete("SavedData");
                            }
                        }

                        return CreateUnsuccessfullResponse(UserInterface.Login_NeedToAuthenticate);
                    }
                }

                return CreateUnsuccessfullResponse(UserInterface.Login_LoginUnknownError);
            }
        }

        public async Task<Response<UserToken>> Authenticate(string username, string password)
        {
            try
            {
                var playerIdTaskCompletionSource = new TaskCompletionSource<string>();
                OneSignal.Current.IdsAvailable(
                    (playerId, pushToken) =>
                    {
                        playerIdTaskCompletionSource.SetResult(playerId);
                    }
                );
                // Waits for the player id callback for at most ten seconds. On timeout oneSignalId
                // stays null and the login request is still sent with it.
                var completedTask = await Task.WhenAny(playerIdTaskCompletionSource.Task, Task.Delay(TimeSpan.FromSeconds(10)));
                // Reading Result does not block here, because this task has already completed when
                // it is the one WhenAny returned.
                var oneSignalId = completedTask == playerIdTaskCompletionSource.Task ? playerIdTaskCompletionSource.Task.Result : null;
                OneSignal.Current.IdsAvailable(
                    (playerId, pushToken) =>
                    {
                    }
                );
                var response = await _restService.Execute<IAuthenticationApi, OAuthToken>(api => api.GetTokenUsingUsernameAndPassword(
                    APIConfiguration.ClientId,
                    APIConfiguration.ClientSecret,
                    username,
                    password,
                    "password",
                    "true",
                    oneSignalId
                    ));
  
                if (response.IsSuccess && response.Results != null)
                {
                    var finalUserToken = new UserToken(response.Results)
                    {
                        OperatorData = response.Results.OperatorData
                    };
                    return new Response<UserToken>(finalUserToken);
                }

                // This case gets the unknown-error message, not the invalid-login one, so
                // RefreshAccessToken keeps the saved credentials.
                return CreateUnsuccessfullResponse(UserInterface.Login_LoginUnknownError);
            }
            catch (Exception exception)
            {
                if (exception is Refit.ApiException apiException)
                {
                    // A 401 is the only case given the invalid-login message, which
                    // RefreshAccessToken relies on to discard saved credentials.
                    if (apiException.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return CreateUnsuccessfullResponse(UserInterface.Login_InvalidLoginOrPassword);
                    }

                    return CreateUnsuccessfullResponse(UserInterface.Login_LoginUnknownError);
                }
                else
                {
                    return CreateUnsuccessfullResponse(UserInterface.Login_LoginUnknownError);
                }
            }
        }

        private static Response<UserToken> CreateUnsuccessfullResponse(string errorMessage)
        {
            // Results are null and ErrorMessages holds only this one message, which callers match
            // with Contains.
            return new Response<UserToken>(null) { ErrorMessages = new System.Collections.Generic.List<string> { errorMessage } };
        }
    }
}
