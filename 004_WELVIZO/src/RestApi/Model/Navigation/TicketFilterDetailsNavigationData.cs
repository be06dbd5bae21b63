/*
 * Pairs a ticket Filter with its TicketFilterDetailsResponse as one navigation argument.
 */
using WELVIZO.Model.FilterRelated;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.RestApi.Model.Navigation
{
    public class TicketFilterDetailsNavigationData
    {
        public Filter Filter { get; set; }

        public TicketFilterDetailsResponse TicketFilterDetailsResponse { get; set; }
    }
}
