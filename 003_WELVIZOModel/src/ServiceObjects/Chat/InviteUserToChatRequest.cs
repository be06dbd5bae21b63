/*
 * Serializes the visitor to invite and the message sent with the invitation.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    public class InviteUserToChatRequest
    {
        [JsonProperty("visitor_id")]
        public string VisitorId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
