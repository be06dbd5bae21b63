/*
 * Appends each item of a sequence to an observable collection with one Add call per item, so every
 * item raises its own change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WELVIZO.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static void AddRange<TItem>(this ObservableCollection<TItem> collection, IEnumerable<TItem> itemsToAdd)
        {
            foreach (TItem x in itemsToAdd)
                collection.Add(x);
        }
    }
}
