/*
 * Wrapper reading a response's "tickets" array into Ticket items, or an empty list when absent.
 */
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.Tickets;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.ResponseResults
{
    public class TicketsResult
    {
        [JsonProperty("tickets")]
        public IEnumerable<Ticket> Tickets { get; set; } = new List<Ticket>();
    }
}
