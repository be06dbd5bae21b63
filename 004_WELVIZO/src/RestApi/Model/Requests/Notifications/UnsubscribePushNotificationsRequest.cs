/*
 * Body for unsubscribing a device, sending its id together with an access token.
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests.Notifications
{
    public class UnsubscribePushNotificationsRequest
    {
        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
