using System;

namespace WELVIZO.Configuration.Constants
{
    /// <summary>
    /// Where the app finds its server. The address comes from the setting WELVIZO_SERVER_URL
    /// (an environment variable) and defaults to this machine; the sign-in endpoint, the API and
    /// the chat socket share it.
    /// </summary>
    public static class APIConfiguration
    {
        public const string ServerUrlSetting = "WELVIZO_SERVER_URL";

        private const string DefaultServerUrl = "http://127.0.0.1:5080/";

        public static string ClientId => "welvizo-mobile";

        public static string ClientSecret => "welvizo-mobile-secret";

        public static TimeSpan TimeoutTimeSpan => TimeSpan.FromSeconds(30);

        public static Uri LoginUrl => new Uri(ServerUrl);

        public static string WebSocketUrl
        {
            get
            {
                var builder = new UriBuilder(LoginUrl);
                builder.Scheme = builder.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";
                builder.Path = "/socket/websocket";
                return builder.Uri.ToString();
            }
        }

        private static string ServerUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable(ServerUrlSetting);
                url = string.IsNullOrWhiteSpace(url) ? DefaultServerUrl : url.Trim();
                return url.EndsWith("/") ? url : url + "/";
            }
        }
    }
}
