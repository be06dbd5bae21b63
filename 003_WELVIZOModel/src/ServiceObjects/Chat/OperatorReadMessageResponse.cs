using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    /// <summary>
    /// Payload of the operator chat's message:read event.
    /// </summary>
    public class OperatorReadMessageResponse
    {
        [JsonProperty("op_to_op")]
        public OperatorReadMessageDetails OpToOp { get; set; }
    }
}
