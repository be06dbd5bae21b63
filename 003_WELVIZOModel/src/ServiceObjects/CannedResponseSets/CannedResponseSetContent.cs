/*
 * Lists the responses inside one canned set, defaulting to an empty list when the reply omits
 * set_content.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CannedResponseSets
{
    public class CannedResponseSetContent
    {
        [JsonProperty("set_content")]
        public IEnumerable<CannedResponseItem> SetContent { get; set; } = new List<CannedResponseItem>();
    }
}
