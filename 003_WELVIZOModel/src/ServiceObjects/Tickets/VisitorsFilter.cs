/*
 * Minimal filter shape holding only an id and a name, from which a Filter can be built.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Tickets
{
    public class VisitorsFilter
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
