using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.Model.Utilities
{
    /// <summary>
    /// The saved filters of every tab, fetched together at sign-in.
    /// </summary>
    public class TabListsFilters
    {
        public IEnumerable<Filter> TicketFilters { get; set; }

        public List<Filter> VisitorsFilters { get; set; }

        public List<Filter> CallLogFilters { get; set; }

        public List<Filter> FaqFilters { get; set; }
    }
}
