using Newtonsoft.Json;

namespace WELVIZO.Model
{
    /// <summary>
    /// An uploaded file: its attachment id and where it can be downloaded.
    /// </summary>
    public class FileUploadResponse
    {
        [JsonProperty("attachment_id")]
        public string AttachmentId { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
