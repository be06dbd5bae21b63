using Newtonsoft.Json;

namespace WELVIZO.Model.FilterRelated
{
    /// <summary>
    /// An option of a filter field (a tag, a status…), selected or not.
    /// </summary>
    public class SelectModel : ISelectModel
    {
        public SelectModel()
        {
        }

        public SelectModel(bool isSelected)
        {
            IsSelected = isSelected;
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }
    }
}
