/*
 * Body for subscribing a device: its id, its type and the system names, such as those
 * NotificationSystemBuilder.Build returns, as a JSON array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests.Notifications
{
    public class SubscribePushNotificationsRequest
    {
        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("device_type")]
        public string DeviceType { get; set; }

        [JsonProperty("system")]
        public IEnumerable<string> System { get; set; }
    }
}
