using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.ApiResponses
{
    /// <summary>
    /// A form window that new tickets or call-backs can be created from.
    /// </summary>
    public class FormSettings
    {
        [JsonProperty("window_id")]
        public long WindowId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
