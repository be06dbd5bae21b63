using WELVIZO.Model.ServiceObjects.Tickets;
using Newtonsoft.Json;

namespace WELVIZO.Model.ServiceObjects.ResponseResults
{
    /// <summary>
    /// Answer to a new ticket; TicketDetails is filled by the app after it fetched the new ticket.
    /// </summary>
    public class CreateTicketResponse
    {
        [JsonProperty("ticket_id")]
        public string TicketId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonIgnore]
        public TicketDetails TicketDetails { get; set; }
    }
}
