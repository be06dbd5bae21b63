/*
 * Lists the canned response sets, starting empty when the reply carries no canned_sets key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.CannedResponseSets
{
    public class CannedResponseSets
    {
        [JsonProperty("canned_sets")]
        public IEnumerable<CannedResponseSetItem> CannedSets { get; set; } = new List<CannedResponseSetItem>();
    }
}
