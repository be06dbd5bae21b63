/*
 * Refit contract for signing in and out. Both token calls post to the same /oauth/token endpoint
 * and differ only in what they send: a username, password and device_id, or a refresh token. The
 * caller supplies a grant_type to match. Without a Body attribute, Refit sends these as query
 * parameters under their AliasAs names. SignOut sends device_id in the query and the unsubscribe
 * request as the body.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Login;
using WELVIZO.RestApi.Model.Requests.Notifications;
using Refit;

namespace WELVIZO.Services.Rest.RealInterfaces
{
    public interface IAuthenticationApi
    {
        [Post("/oauth/token")]
        Task<OAuthToken> GetTokenUsingUsernameAndPassword([AliasAs("client_id")] string clientId, [AliasAs("client_secret")] string clientSecret, string username, string password, [AliasAs("grant_type")] string grantType, [AliasAs("include_operator_info")] string includeOperatorInfo, [AliasAs("device_id")] string deviceId, CancellationToken cancellationToken = default);

        [Post("/oauth/token")]
        Task<OAuthToken> GetTokenUsingRefreshToken([AliasAs("client_id")] string clientId, [AliasAs("client_secret")] string clientSecret, [AliasAs("refresh_token")] string refreshToken, [AliasAs("grant_type")] string grantType, [AliasAs("include_operator_info")] string includeOperatorInfo, CancellationToken cancellationToken = default);

        [Post("/api/operator/sign_out")]
        Task<ApiResponseWithStatus> SignOut([AliasAs("device_id")] string deviceId, [Body] UnsubscribePushNotificationsRequest subscribePushNotificationsRequest, CancellationToken cancellationToken = default);
    }
}
