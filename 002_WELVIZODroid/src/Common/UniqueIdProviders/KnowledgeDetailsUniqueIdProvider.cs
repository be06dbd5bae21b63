/*
 * Uses a DetailsProperty's own Id as the item's long id, with no mapping step.
 */
using WELVIZO.Model.ServiceObjects;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class KnowledgeDetailsUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        public long GetUniqueId(object fromObject)
        {
            return (fromObject as DetailsProperty).Id;
        }
    }
}
