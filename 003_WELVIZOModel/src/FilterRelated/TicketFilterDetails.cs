/*
 * Holds the fields that both filter classes share, and Json.NET binds each one to its own key. It
 * is abstract: TicketFilterDetailsResponse and FilterUpdateDetails each add "selected_tags" with
 * their own element type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WELVIZO.Model.FilterRelated
{
    /// <summary>
    /// The conditions of a saved ticket filter.
    /// </summary>
    public abstract class TicketFilterDetails
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("assigned_to")]
        public string AssignedTo { get; set; }

        [JsonProperty("selected_category")]
        public string SelectedCategory { get; set; }

        /// <summary>
        /// The From/To pairs are nullable, so either end of a range can be left unset.
        /// </summary>
        [JsonProperty("created_from")]
        public DateTime? CreatedFrom { get; set; }

        [JsonProperty("created_to")]
        public DateTime? CreatedTo { get; set; }

        [JsonProperty("updated_from")]
        public DateTime? UpdatedFrom { get; set; }

        [JsonProperty("updated_to")]
        public DateTime? UpdatedTo { get; set; }

        [JsonProperty("body_contains")]
        public string BodyContains { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// A missing key leaves a bool at its default of false.
        /// </summary>
        [JsonProperty("include_closed")]
        public bool IncludeClosed { get; set; }

        [JsonProperty("selected_operator_acknowledgment")]
        public string SelectedOperatorAcknowledgment { get; set; }

        [JsonProperty("selected_priority")]
        public string SelectedPriority { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("ticket_id")]
        public string TicketId { get; set; }

        [JsonProperty("with_attachment_only")]
        public bool WithAttachmentOnly { get; set; }
    }
}
