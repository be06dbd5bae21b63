/*
 * Holds one Ticket, set once by the constructor and read-only afterward; a null argument is stored
 * as is.
 */
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.RestApi
{
    public class TicketDetailsNavigationData
    {
        public Ticket TicketToNavigateFor { get; }

        public TicketDetailsNavigationData(Ticket ticketToNavigateFor)
        {
            TicketToNavigateFor = ticketToNavigateFor;
        }
    }
}
