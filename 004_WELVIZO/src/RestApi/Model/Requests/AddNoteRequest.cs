using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    /// <summary>
    /// A note on a call-back; with CommentType "closed" it resolves the call-back.
    /// </summary>
    public class AddNoteRequest
    {
        [JsonProperty("note_content")]
        public string NoteContent { get; set; }

        [JsonProperty("operator_id")]
        public string OperatorId { get; set; }

        [JsonProperty("duration")]
        public int Duration { get; set; }

        [JsonProperty("comment_type", NullValueHandling = NullValueHandling.Ignore)]
        public string CommentType { get; set; }
    }
}
