using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.Tickets;
using Newtonsoft.Json;

namespace WELVIZO.RestApi.Model.Requests
{
    /// <summary>
    /// A new ticket from a form window: the filled fields by field key, and the special values.
    /// </summary>
    public class SubmitNewTicketRequest
    {
        [JsonProperty("fields")]
        public Dictionary<string, string> Fields { get; set; }

        [JsonProperty("dept")]
        public string Dept { get; set; }

        [JsonProperty("view_id")]
        public string ViewId { get; set; }

        [JsonProperty("is_private")]
        public string IsPrivate { get; set; }

        [JsonProperty("tag_ids")]
        public IEnumerable<string> TagIds { get; set; }

        [JsonProperty("ticket_status")]
        public TicketStatus? TicketStatus { get; set; }

        [JsonProperty("assigned_operator_id")]
        public string AssignedOperatorId { get; set; }
    }
}
