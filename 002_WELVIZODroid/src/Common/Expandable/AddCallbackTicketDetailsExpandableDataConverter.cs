/*
 * Converts GroupedData sections into MvxGroupedData for an expandable recycler view. Each group
 * and each IUniqueId child gets a repeatable long id from one string-to-long mapper.
 */
using WELVIZO.Model;
using MvvmCross.AdvancedRecyclerView.Data;

namespace WELVIZO.Droid.Common.Expandable
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AddCallbackTicketDetailsExpandableDataConverter : MvxExpandableDataConverter
    {
        private readonly StringIdToUniqueLongIdMapper _uniqueIdMapper = new StringIdToUniqueLongIdMapper();

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            var groupedData = item as GroupedData;

            // The group's mapper key is its Key plus "group", so "Notes" becomes "Notesgroup" and
            // the same section gets the same id on each conversion.
            return new MvxGroupedData
            {
                GroupItems = groupedData.Items,
                Key = groupedData.Key,
                UniqueId = _uniqueIdMapper.GetId(groupedData.Key+"group"),
            };
        }

        protected override long GetChildItemUniqueId(object item)
        {
            if(item is IUniqueId uniqueId)
            {
                return _uniqueIdMapper.GetId(uniqueId.UniqueId);
            }

            return 5;
        }
    }
}
