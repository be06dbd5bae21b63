/*
 * Reads one string claim from a JWT access token by base64url-decoding its second dot-separated
 * segment to JSON and returning the "own" property, with failures reported as error messages in
 * the Response.
 */
using System;
using System.Text;
using WELVIZO.Model.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WELVIZO.Services.Authentication
{
    [Preserve(AllMembers = true)]
    public class JwtTokenDecoder : IJwtTokenDecoder
    {
        public Response<string> GetOperatorIdFromAccessToken(string accessToken)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return new Response<string>().AddErrorMessage("User token is empty");
            }

            var parts = accessToken.Split('.');
            if (parts.Length < 2)
            {
                return new Response<string>().AddErrorMessage("Invalid access token");
            }

            var part = parts[1].Replace('-', '+').Replace('_', '/');
            // Restores the padding that base64url drops. A segment of length 10 gets (4 - 2) % 4 =
            // 2 '=' characters to reach 12, and a segment of length 12 gets (4 - 0) % 4 = 0.
            part = part.PadRight(part.Length + (4 - part.Length % 4) % 4, '=');
            var bytes = Convert.FromBase64String(part);
            var base64DecodedString = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

            try
            {
                var operatorId = JsonConvert.DeserializeObject<JObject>(base64DecodedString)
                    ["own"]
                    .Value<string>();
                return new Response<string>(operatorId);
            }
            catch (Exception e)
            {
                return new Response<string>().AddErrorMessage(e.Message);
            }
        }
    }
}
