/*
 * A messenger message asking the tickets filter list to refresh. The filters are stored as passed,
 * so a lazy sequence is enumerated again by each reader.
 */
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.Messenging.Messages.Filters
{
    public class TicketsFiltersListRefreshRequestMessage : MvxMessage
    {
        public TicketsFiltersListRefreshRequestMessage(object sender, IEnumerable<Filter> filters) : base(sender)
        {
            Filters = filters;
        }

        public IEnumerable<Filter> Filters { get; }
    }
}
