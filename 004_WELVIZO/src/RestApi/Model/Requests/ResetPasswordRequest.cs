/*
 * Body that asks for a password reset by username.
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    public class ResetPasswordRequest
    {
        [JsonProperty("username")]
        public string Username { get; set; }
    }
}
