/*
 * Converts knowledge GroupedData into MvxGroupedData. Each distinct group key gets a sequential
 * long id kept in a per-instance dictionary, and each child's id is the wrapped knowledge item's
 * Id.
 */
using Android.Util;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Knowledge;
using MvvmCross.AdvancedRecyclerView.Data;
using System.Collections.Generic;
using System.Threading;

namespace WELVIZO.Droid.Common.Grouping
{
    [Android.Runtime.Preserve(AllMembers = true)]
    internal class KnowledgeGroupedDataConverter : MvxExpandableDataConverter
    {
        private int currentId;
        private Dictionary<string, long> _stringToLongConverter = new Dictionary<string, long>();
        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            var groupedData = item as GroupedData;
            if (!_stringToLongConverter.ContainsKey(groupedData.Key))
            {
                // Ids start at 1 because Interlocked.Increment returns the incremented value. The
                // first key gets 1, the next new key gets 2, and a repeated key reuses its entry.
                _stringToLongConverter.Add(groupedData.Key, Interlocked.Increment(ref currentId));
            }
           

            return new MvxGroupedData
            {
                GroupItems = groupedData.Items,
                Key = groupedData.Key,
                UniqueId = _stringToLongConverter[groupedData.Key]
            };
        }

        protected override long GetChildItemUniqueId(object item) => (item as LoadableItemViewModel<KnowledgeItem>).Item.Id;
    }
}
