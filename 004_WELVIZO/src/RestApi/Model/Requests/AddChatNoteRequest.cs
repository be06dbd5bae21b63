/*
 * Request body carrying one chat note's text under "chat_note".
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    public class AddChatNoteRequest
    {
        [JsonProperty("chat_note")]
        public string ChatNote { get; set; }
    }
}
