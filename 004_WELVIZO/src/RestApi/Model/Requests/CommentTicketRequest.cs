using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    /// <summary>
    /// A comment on a ticket; what kind of comment it is depends on the request type.
    /// </summary>
    public abstract class CommentTicketRequest
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("comment_type")]
        public abstract string CommentType { get; }
    }
}
