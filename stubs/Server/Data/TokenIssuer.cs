// Stand-in server for WELVIZO: sign-in, access and refresh tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WELVIZO.Model.Login;

namespace WELVIZO.StubServer.Data
{
    // Access tokens are JWTs (header.payload.signature, standard base64 without padding) whose
    // payload carries the operator id in "own"; the issuer remembers every token it gave out, so a
    // test can expire or revoke them. Refresh tokens are opaque and kept across refreshes.
    public class TokenIssuer
    {
        private readonly Store _store;
        private readonly byte[] _key = RandomNumberGenerator.GetBytes(32);
        private readonly Dictionary<string, Grant> _accessTokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Grant> _refreshTokens = new Dictionary<string, Grant>();

        public TokenIssuer(Store store)
        {
            _store = store;
        }

        public TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromHours(1);

        public TimeSpan RefreshTokenLifetime { get; set; } = TimeSpan.FromDays(14);

        // Null when the username or password is wrong.
        public OAuthToken SignIn(string username, string password, string deviceId, bool includeOperator)
        {
            lock (_store.Sync)
            {
                var account = _store.Operators.FirstOrDefault(x =>
                    string.Equals(x.Agent.Username, username, StringComparison.OrdinalIgnoreCase) && x.Password == password);
                if (account == null)
                {
                    return null;
                }

                if (!string.IsNullOrEmpty(deviceId) && !account.DeviceIds.Contains(deviceId))
                {
                    account.DeviceIds.Add(deviceId);
                }

                var refreshToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
                _refreshTokens[refreshToken] = new Grant(account.Id, DateTime.UtcNow + RefreshTokenLifetime);
                return Answer(account, refreshToken, includeOperator);
            }
        }

        // Null when the refresh token is unknown or expired.
        public OAuthToken Refresh(string refreshToken, bool includeOperator)
        {
            lock (_store.Sync)
            {
                if (refreshToken == null || !_refreshTokens.TryGetValue(refreshToken, out var grant) || grant.ExpiresAt <= DateTime.UtcNow)
                {
                    return null;
                }

                var account = _store.FindOperator(grant.OperatorId);
                return account == null ? null : Answer(account, refreshToken, includeOperator);
            }
        }

        // The operator a valid, unexpired access token belongs to, else null.
        public OperatorAccount Validate(string accessToken)
        {
            lock (_store.Sync)
            {
                if (accessToken == null || !_accessTokens.TryGetValue(Normalize(accessToken), out var grant) || grant.ExpiresAt <= DateTime.UtcNow)
                {
                    return null;
                }

                return _store.FindOperator(grant.OperatorId);
            }
        }

        // Makes the access tokens given so far (of one operator, or of all) count as expired.
        public void ExpireAccessTokens(string operatorId = null)
        {
            Expire(_accessTokens, operatorId);
        }

        public void ExpireRefreshTokens(string operatorId = null)
        {
            Expire(_refreshTokens, operatorId);
        }

        public void Revoke(string accessToken)
        {
            lock (_store.Sync)
            {
                _accessTokens.Remove(Normalize(accessToken));
            }
        }

        private void Expire(Dictionary<string, Grant> tokens, string operatorId)
        {
            lock (_store.Sync)
            {
                foreach (var grant in tokens.Values.Where(x => operatorId == null || x.OperatorId == operatorId))
                {
                    grant.ExpiresAt = DateTime.UtcNow.AddSeconds(-1);
                }
            }
        }

        private OAuthToken Answer(OperatorAccount account, string refreshToken, bool includeOperator)
        {
            var expiresAt = DateTime.UtcNow + AccessTokenLifetime;
            var accessToken = CreateJwt(account.Id, expiresAt);
            _accessTokens[accessToken] = new Grant(account.Id, expiresAt);
            return new OAuthToken
            {
                AccessToken = accessToken,
                RefreshToken = refreshToken,
                ExpiresIn = (long)AccessTokenLifetime.TotalSeconds,
                RefreshTokenExpiresIn = (long)Math.Max(0, (_refreshTokens[refreshToken].ExpiresAt - DateTime.UtcNow).TotalSeconds),
                EnabledNotifications = account.PushSystems.ToList(),
                OperatorData = includeOperator ? _store.AgentOf(account) : null
            };
        }

        private string CreateJwt(string operatorId, DateTime expiresAt)
        {
            var header = Encode(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var payload = Encode(Encoding.UTF8.GetBytes(new JObject
            {
                ["own"] = operatorId,
                ["exp"] = new DateTimeOffset(expiresAt).ToUnixTimeSeconds(),
                ["jti"] = Guid.NewGuid().ToString("N")
            }.ToString(Formatting.None)));
            using (var hmac = new HMACSHA256(_key))
            {
                return header + "." + payload + "." + Encode(hmac.ComputeHash(Encoding.ASCII.GetBytes(header + "." + payload)));
            }
        }

        private static string Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=');
        }

        // A token read from a query string may have had its '+' decoded to a space.
        private static string Normalize(string token)
        {
            return token.Replace(' ', '+');
        }

        private sealed class Grant
        {
            public Grant(string operatorId, DateTime expiresAt)
            {
                OperatorId = operatorId;
                ExpiresAt = expiresAt;
            }

            public string OperatorId { get; }

            public DateTime ExpiresAt { get; set; }
        }
    }
}
