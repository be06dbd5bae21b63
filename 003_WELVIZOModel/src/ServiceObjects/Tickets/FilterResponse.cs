using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Tickets
{
    /// <summary>
    /// A saved filter as the server lists it; an empty Id stands for "All".
    /// </summary>
    public class FilterResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("is_application_default_filter")]
        public bool IsApplicationDefaultFilter { get; set; }
    }
}
