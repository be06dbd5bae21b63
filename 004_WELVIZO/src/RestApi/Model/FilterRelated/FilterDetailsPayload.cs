/*
 * Wraps the "filter_details" object returned when reading one filter.
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.FilterRelated
{
    public class FilterDetailsPayload
    {
        [JsonProperty("filter_details")]
        public FilterDetailsData FilterDetails { get; set; }
    }
}
