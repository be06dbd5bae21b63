/*
 * Json.NET fills this class from the token answer. UserToken then turns the relative lifetimes
 * into absolute times.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.People;
using Newtonsoft.Json;

namespace WELVIZO.Model.Login
{
    /// <summary>
    /// The token endpoint's answer; lifetimes are in seconds.
    /// </summary>
    public class OAuthToken
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// This is counted from receipt; for example, 3600 is one hour.
        /// </summary>
        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty("refresh_token_expires_in")]
        public long RefreshTokenExpiresIn { get; set; }

        [JsonProperty("enabled_notifications")]
        public IEnumerable<string> EnabledNotifications { get; set; }

        /// <summary>
        /// UserToken's constructor does not copy this field, so its OperatorData must be set
        /// separately.
        /// </summary>
        [JsonProperty("operator_data")]
        public Agent OperatorData { get; set; }
    }
}
