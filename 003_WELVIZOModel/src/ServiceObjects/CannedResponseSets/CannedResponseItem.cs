using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CannedResponseSets
{
    /// <summary>
    /// A canned response: a named message an operator can put into a chat.
    /// </summary>
    public class CannedResponseItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
