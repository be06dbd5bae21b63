/*
 * Holds the body for creating a ticket; the JsonProperty attributes give category, priority and
 * assignee JSON names that differ from their property names.
 */
using System.Collections.Generic;
using WELVIZO.Model.Ticket;
using Newtonsoft.Json;

namespace WELVIZO.Model.Requests
{
    public class CreateTicketRequest
    {
        public string Subject { get; set; }
        public string Mail { get; set; }
        public string Problem { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Only the identifiers of attachments are sent, not their contents.
        /// </summary>
        public IEnumerable<string> AttachmentsIds { get; set; }
        [JsonProperty("ticketCategory")]
        public TicketCategory Category { get; set; }

        [JsonProperty("ticketPriority")]
        public TicketPriority Priority { get; set; }
        [JsonProperty("ticketAssignedTo")]
        public TicketAssignedTo AssignedTo { get; set; }
    }
}
