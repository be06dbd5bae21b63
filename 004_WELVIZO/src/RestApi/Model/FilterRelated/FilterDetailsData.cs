using WELVIZO.RestApi.Model.ApiResponses;
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.FilterRelated
{
    /// <summary>
    /// A saved filter: its name and its fields with the values they were saved with.
    /// </summary>
    public class FilterDetailsData
    {
        [JsonProperty("filter_name")]
        public string FilterName { get; set; }

        [JsonProperty("filter_content")]
        public FilterSettingsResponse FilterContent { get; set; }
    }
}
