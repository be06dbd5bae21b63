/*
 * Extracts an operator id from a JWT access token and wraps the result in a Response.
 */
using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Authentication
{
    public interface IJwtTokenDecoder
    {
        Response<string> GetOperatorIdFromAccessToken(string accessToken);
    }
}
