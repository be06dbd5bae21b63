/*
 * REST login calls: authenticating with credentials and refreshing an access token from an
 * existing UserToken, both returning a wrapped UserToken.
 */
using System.Threading.Tasks;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Authentication
{
    public interface IRestLoginService
    {
        Task<Response<UserToken>> RefreshAccessToken(UserToken token);

        Task<Response<UserToken>> Authenticate(string username, string password);
    }
}
