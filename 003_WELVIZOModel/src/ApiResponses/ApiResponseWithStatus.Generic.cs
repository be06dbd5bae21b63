/*
 * A typed payload, read from "payload", is added to the status envelope.
 */
using Newtonsoft.Json;

namespace WELVIZO.Model.ApiResponses
{
    public class ApiResponseWithStatus<T> : ApiResponseWithStatus
    {
        [JsonProperty("payload")]
        public T Payload { get; set; }
    }
}
