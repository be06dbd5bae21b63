using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CannedResponseSets
{
    /// <summary>
    /// A set of canned responses; sets nest through ParentId.
    /// </summary>
    public class CannedResponseSetItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("parent_id")]
        public string ParentId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
