/*
 * Built from an OAuthToken, or left empty by the parameterless constructor to be filled through
 * the setters.
 */
using System;
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.Model.Login
{
    /// <summary>
    /// The signed-in operator's tokens as kept on the device, with absolute expiry times.
    /// </summary>
    public class UserToken
    {
        public UserToken()
        {
        }

        public UserToken(OAuthToken token)
        {
            // The clock is read once for both expiries, so they share a start. For example,
            // ExpiresIn 3600 received at 10:00 UTC gives 11:00 UTC.
            var now = DateTime.UtcNow;
            AccessToken = token.AccessToken;
            RefreshToken = token.RefreshToken;
            AccessTokenValidTo = now.AddSeconds(token.ExpiresIn);
            RefreshTokenValidTo = now.AddSeconds(token.RefreshTokenExpiresIn);
            EnabledNotifications = token.EnabledNotifications;
        }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public DateTime AccessTokenValidTo { get; set; }

        public DateTime RefreshTokenValidTo { get; set; }

        public IEnumerable<string> EnabledNotifications { get; set; }

        public Agent OperatorData { get; set; }

        /// <summary>
        /// Because of &lt;=, the token already counts as expired at the exact expiry instant.
        /// </summary>
        public bool HasRefreshTokenExpired => RefreshTokenValidTo <= DateTime.UtcNow;
    }
}
