/*
 * Assigns ids to a mixed list of page visitors, call logs and tickets. Visitors and call logs go
 * through a string mapper with a type prefix, while tickets use their own Id.
 */
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class TicketsUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        private readonly StringIdToUniqueLongIdMapper _stringIdToUniqueLongIdMapper = new StringIdToUniqueLongIdMapper();

        public long GetUniqueId(object fromObject)
        {
            // The prefix keeps equal raw ids of different types apart; for example, id "7" becomes
            // "PageVisitor7" for a visitor but "CallLog7" for a call log.
            if (fromObject is PageVisitor pageVisitor)
                return _stringIdToUniqueLongIdMapper.GetId("PageVisitor" + pageVisitor.Id);
            if (fromObject is LoadableItemViewModel<CallLog> callLog)
                return _stringIdToUniqueLongIdMapper.GetId($"CallLog" + callLog.Item.Id);

            // Anything that is neither a visitor nor a call log is treated as a ticket.
            return (fromObject as LoadableItemViewModel<Ticket>).Item.Id;
        }
    }
}
