using Newtonsoft.Json;

namespace WELVIZO.Model.ApiResponses
{
    /// <summary>
    /// Envelope of most API answers: Status is "ok" or "error", Message a text for the user.
    /// </summary>
    public class ApiResponseWithStatus
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonIgnore]
        public bool IsSuccess => Status == "ok";
    }
}
