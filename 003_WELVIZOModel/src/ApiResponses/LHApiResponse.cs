using Newtonsoft.Json;

namespace WELVIZO.Model.ApiResponses
{
    /// <summary>
    /// Envelope of the read-only API answers, which carry only a payload.
    /// </summary>
    public class LHApiResponse<T>
    {
        [JsonProperty("payload")]
        public T Payload { get; set; }
    }
}
