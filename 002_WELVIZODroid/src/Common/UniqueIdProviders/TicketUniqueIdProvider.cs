/*
 * Uses a loaded ticket's own Id directly as its long item id, so fromObject must be a
 * LoadableItemViewModel<Ticket>.
 */
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class TicketUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        public long GetUniqueId(object fromObject)
        {
            return (fromObject as LoadableItemViewModel<Ticket>).Item.Id;
        }
    }
}
