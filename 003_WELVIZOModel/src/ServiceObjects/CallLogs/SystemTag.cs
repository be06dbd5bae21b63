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

        // The same tag is the same id, wherever its copy was made.
        public override bool Equals(object obj) => obj is SystemTag other && other.Id == Id;

        public override int GetHashCode() => Id?.GetHashCode() ?? 0;
    }
}
