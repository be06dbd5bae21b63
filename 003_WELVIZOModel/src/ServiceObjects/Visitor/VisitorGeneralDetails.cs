using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Visitor
{
    /// <summary>
    /// A visitor's details as name/value pairs, and the notes operators left about the visitor.
    /// </summary>
    public class VisitorGeneralDetails
    {
        [JsonProperty("data")]
        public VisitorGeneralDetailsData Data { get; set; }
    }

    public class VisitorGeneralDetailsData
    {
        [JsonProperty("details")]
        public IEnumerable<DetailsProperty> Details { get; set; } = new List<DetailsProperty>();

        [JsonProperty("notes")]
        public IEnumerable<VisitorNote> Notes { get; set; } = new List<VisitorNote>();
    }
}
