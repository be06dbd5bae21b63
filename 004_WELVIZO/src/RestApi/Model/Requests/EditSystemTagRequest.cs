/*
 * Serializes a tag id together with an action word; the two factory methods below set Action to
 * "add" or "delete".
 */
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    /// <summary>
    /// Adds a tag to an item or removes it.
    /// </summary>
    public class EditSystemTagRequest
    {
        [JsonProperty("tag_id")]
        public string TagId { get; set; }

        [JsonProperty("action")]
        public string Action { get; set; }

        public static EditSystemTagRequest BuildAddTagRequest(string tagId)
        {
            return new EditSystemTagRequest { TagId = tagId, Action = "add" };
        }

        /// <summary>
        /// Builds the same shape as adding a tag; only the action string differs.
        /// </summary>
        public static EditSystemTagRequest BuildDeleteTagRequest(string tagId)
        {
            return new EditSystemTagRequest { TagId = tagId, Action = "delete" };
        }
    }
}
