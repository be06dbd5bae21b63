using System;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Tickets
{
    /// <summary>
    /// A file attached to a ticket or a message.
    /// </summary>
    public class Attachment
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("download_url")]
        public Uri DownloadUrl { get; set; }
    }
}
