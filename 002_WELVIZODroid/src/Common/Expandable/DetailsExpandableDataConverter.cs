/*
 * Converts items that are both a list of children and an IExpandableItem into MvxGroupedData. The
 * item itself is the group key, and its Header string is turned into a long id.
 */
using WELVIZO.Model;
using MvvmCross.AdvancedRecyclerView.Data;
using System.Collections.Generic;

namespace WELVIZO.Droid.Common.Expandable
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class DetailsExpandableDataConverter : MvxExpandableDataConverter
    {
        private readonly StringIdToUniqueLongIdMapper _uniqueIdMapper = new StringIdToUniqueLongIdMapper();

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            var list = item as IEnumerable<object>;
            var containsHeader = item as IExpandableItem;
            

            // One object supplies both the children and the header. Equal headers map to one id,
            // and a null header shares the empty string's id.
            var header = containsHeader.Header;

            return new MvxGroupedData
            {
                GroupItems = list,
                Key = containsHeader,
                UniqueId = _uniqueIdMapper.GetId(header),
            };
        }

        protected override long GetChildItemUniqueId(object item)
        {
            if (item is IUniqueId uniqueId)
            {
                return _uniqueIdMapper.GetId(uniqueId.UniqueId);
            }

            return 5;
        }
    }
}
