/*
 * Wrapper whose "visitors" array deserializes into PageVisitor items, or an empty list when the
 * key is absent.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.People;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.ResponseResults
{
    public class PageVisitorsResponse
    {
        [JsonProperty("visitors")]
        public IEnumerable<PageVisitor> Visitors { get; set; } = new List<PageVisitor>();
    }
}
