/*
 * Deserializes a ticket's full detail payload and derives what the signed-in operator may do with
 * it. Every permission check starts from two derived facts: the ticket is open when its status is
 * anything but Closed, and assigned when AssignedToId is positive. Checks taking an int compare it
 * with the numeric AssignedToId; checks taking an Agent compare its string Id with AssignedToId's
 * text form and ask the Agent for its role flags.
 */
using System;
using System.Collections.Generic;
using WELVIZO.Model.Extensions;
using WELVIZO.Model.ServiceObjects.People;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.Tickets
{
    /// <summary>
    /// A ticket with everything the details screen shows, and the rules for what the signed-in
    /// operator may do with it.
    /// </summary>
    public class TicketDetails
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("department_id")]
        public string DepartmentId { get; set; }

        [JsonProperty("tags")]
        public IEnumerable<string> Tags { get; set; } = new List<string>();

        [JsonProperty("problem")]
        public string Problem { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("priority")]
        public string Priority { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty("is_private_ticket")]
        public bool IsPrivateTicket { get; set; }

        [JsonProperty("spam_score")]
        public string SpamScore { get; set; }

        [JsonProperty("visitor_name")]
        public string VisitorName { get; set; }

        [JsonProperty("visitor_email")]
        public string VisitorEmail { get; set; }

        [JsonProperty("ip_address")]
        public string IpAddress { get; set; }

        [JsonProperty("host_name")]
        public string HostName { get; set; }

        [JsonProperty("creation_time")]
        public DateTime CreationTime { get; set; }

        [JsonProperty("action_date")]
        public DateTime ActionDate { get; set; }

        [JsonProperty("is_added_to_knowledge")]
        public bool IsAddedToKnowledge { get; set; }

        [JsonProperty("is_acknowledged")]
        public bool IsAcknowledged { get; set; }

        [JsonProperty("assigned_to_id")]
        public int AssignedToId { get; set; }

        [JsonProperty("assigned_to_name")]
        public string AssignedToName { get; set; }

        [JsonProperty("operator_name")]
        public string OperatorName { get; set; }

        [JsonProperty("ticket_status")]
        public TicketStatus TicketStatus { get; set; }

        /// <summary>
        /// Unlike Tags, Comments and Watchers have no default, so they are null when the payload
        /// omits them.
        /// </summary>
        [JsonProperty("comments")]
        public IEnumerable<Comment> Comments { get; set; }

        [JsonProperty("watchers")]
        public IEnumerable<Agent> Watchers { get; set; }

        /// <summary>
        /// An id of 0 or below counts as unassigned; a missing "assigned_to_id" deserializes to 0
        /// and so reads as unassigned.
        /// </summary>
        [JsonIgnore]
        public bool IsAssigned => AssignedToId > 0;

        private bool IsOpen => TicketStatus != TicketStatus.Closed;

        /// <summary>
        /// Compares text, so an agent Id of "42" matches AssignedToId 42, while "042" does not.
        /// </summary>
        private bool IsAssignedTo(string operatorId) => IsAssigned && AssignedToId.ToString() == operatorId;

        /// <summary>
        /// Resolving is offered to the operator the open ticket is assigned to.
        /// </summary>
        public bool CanAcknowledgeTicket(int currentOperatorId) => IsOpen && IsAssigned && AssignedToId == currentOperatorId;

        /// <summary>
        /// True for any open ticket not already held by this operator, including unassigned ones; a
        /// ticket assigned to 7 can be accepted by operator 9.
        /// </summary>
        public bool CanAcceptTicket(int currentOperatorId) => IsOpen && AssignedToId != currentOperatorId;

        /// <summary>
        /// Only an open ticket with no assignee can be assigned; once AssignedToId is positive,
        /// only the reassign check can pass.
        /// </summary>
        public bool CanAssignTicket() => IsOpen && !IsAssigned;

        /// <summary>
        /// Needs a non-null agent whose CanReassignTickets allows it, on an open ticket that
        /// already has an assignee.
        /// </summary>
        public bool CanReassignTicket(Agent agent) => agent != null && IsOpen && IsAssigned && agent.CanReassignTickets();

        /// <summary>
        /// An open ticket plus either being its assignee or having CanManageTickets; the null check
        /// runs first, so agent.Id is never read from a null agent.
        /// </summary>
        public bool CanResolveTicket(Agent agent) => agent != null && IsOpen && (IsAssignedTo(agent.Id) || agent.CanManageTickets());

        /// <summary>
        /// Depends only on the agent's CanDeleteTickets, so a closed or unassigned ticket passes
        /// too.
        /// </summary>
        public bool CanDeleteTicket(Agent agent) => agent != null && agent.CanDeleteTickets();
    }
}
