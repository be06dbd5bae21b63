using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CallLogs
{
    /// <summary>
    /// A tag a department offers. IsPublished marks a tag set on the item being edited.
    /// </summary>
    public class SystemTag
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("tag")]
        public string Tag { get; set; }

        [JsonProperty("item_order")]
        public int ItemOrder { get; set; }

        [JsonProperty("hex_color")]
        public string HexColor { get; set; }

        [JsonIgnore]
        public bool IsPublished { get; set; }
    }
}
