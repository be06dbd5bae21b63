/*
 * Carries the id of the operator chat message reported as read.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    public class OperatorReadMessageDetails
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
