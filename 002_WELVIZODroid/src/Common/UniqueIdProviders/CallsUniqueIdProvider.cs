/*
 * Maps a call-log list row to a long id by passing its CallLog's Id through this provider's own
 * mapper.
 */
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class CallsUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        private readonly StringIdToUniqueLongIdMapper _stringIdToUniqueLongIdMapper = new StringIdToUniqueLongIdMapper();

        public long GetUniqueId(object fromObject)
        {
            // Precondition: fromObject is a LoadableItemViewModel<CallLog> with a non-null Item.
            return _stringIdToUniqueLongIdMapper.GetId((fromObject as LoadableItemViewModel<CallLog>).Item.Id);
        }
    }
}
