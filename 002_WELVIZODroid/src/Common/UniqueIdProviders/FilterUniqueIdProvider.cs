/*
 * Maps a Filter to a long id by sending its Id through a mapper kept for the life of this
 * provider.
 */
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class FilterUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        private readonly StringIdToUniqueLongIdMapper _idMapper = new StringIdToUniqueLongIdMapper();

        public long GetUniqueId(object fromObject)
        {
            var filterItem = fromObject as Filter;
            // Precondition: fromObject is a Filter.
            return _idMapper.GetId(filterItem.Id);
        }
    }
}
