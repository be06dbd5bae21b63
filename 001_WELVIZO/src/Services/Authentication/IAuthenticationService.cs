/*
 * Session authentication: logging in with credentials, refreshing the access token, reading the
 * current token, checking login state and signing out, with token results wrapped in Response.
 */
using System.Threading.Tasks;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Authentication
{
    public interface IAuthenticationService
    {
        Task<Response<UserToken>> Authenticate(string username, string password);

        Task<Response<UserToken>> RefreshAccessToken();

        Task<Response<UserToken>> GetUserToken();

        Task<bool> IsLoggedIn();

        Task SignOut();
    }
}
