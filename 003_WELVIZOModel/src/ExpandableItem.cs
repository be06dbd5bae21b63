using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WELVIZO.Model
{
    /// <summary>
    /// A titled section of a details screen that can be expanded to show its items; an item added
    /// later (a note, say) shows in the section at once.
    /// </summary>
    public class ExpandableItem<T> : ObservableCollection<T>, IExpandableItem
    {
        public ExpandableItem(IEnumerable<T> items) : base(items ?? new List<T>())
        {
        }

        public string Header { get; set; }

        public bool HideNumberOfItemsInHeader { get; set; }
    }
}
