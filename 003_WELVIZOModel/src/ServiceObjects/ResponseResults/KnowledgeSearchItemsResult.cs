/*
 * Reads the same "knowledge_items" array as KnowledgeItemsResult into its own type; an absent key
 * leaves an empty list.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.Knowledge;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.ResponseResults
{
    public class KnowledgeSearchItemsResult
    {
        [JsonProperty("knowledge_items")]
        public IEnumerable<KnowledgeItem> KnowledgeItems { get; set; } = new List<KnowledgeItem>();
    }
}
