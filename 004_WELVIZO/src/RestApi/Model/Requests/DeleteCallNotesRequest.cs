/*
 * Body sending the notes to delete as a single "notes" string.
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    public class DeleteCallNotesRequest
    {
        [JsonProperty("notes")]
        public string Notes { get; set; }
    }
}
