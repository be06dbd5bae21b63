/*
 * Flattens grouped knowledge items into one list, keeping the group order and the item order
 * within each group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using DynamicData;
using WELVIZO.Model.ServiceObjects.Knowledge;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters
{
    public class KnowledgeItemGroupToFlatListValueConverter
        : MvxValueConverter<ReadOnlyObservableCollection<IGroup<KnowledgeItem, string>>, IEnumerable<KnowledgeItem>>
    {
        protected override IEnumerable<KnowledgeItem> Convert(ReadOnlyObservableCollection<IGroup<KnowledgeItem, string>> value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = new List<KnowledgeItem>();

            // A null source yields an empty list, not null.
            if (value == null)
                return result;

            // For example, groups [a, b] and [c] give [a, b, c]; each call builds a new list, so
            // later changes to the groups do not show in it.
            foreach (IGroup<KnowledgeItem, string> itemGroup in value)
                foreach (var item in itemGroup.List.Items)
                    result.Add(item);

            return result;
        }
    }
}
