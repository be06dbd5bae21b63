/*
 * Gives each filter field details row a long id derived from the field's Name, using this
 * provider's mapper.
 */
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.ViewModels.FilterRelated.Details;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class FilterFieldDetailsUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        private readonly StringIdToUniqueLongIdMapper _stringIdToUniqueLongIdMapper = new StringIdToUniqueLongIdMapper();
        public long GetUniqueId(object fromObject)
        {
            var item = fromObject as FieldDetailsViewModel;
            // Fields with equal Names get the same id, and fromObject must be a
            // FieldDetailsViewModel.
            return _stringIdToUniqueLongIdMapper.GetId(item.Name);
        }
    }
}
