using System.Collections.Generic;

namespace WELVIZO.Model
{
    /// <summary>
    /// A titled section of a details screen that can be expanded to show its items.
    /// </summary>
    public class ExpandableItem<T> : List<T>, IExpandableItem
    {
        public ExpandableItem(IEnumerable<T> items) : base(items ?? new List<T>())
        {
        }

        public string Header { get; set; }

        public bool HideNumberOfItemsInHeader { get; set; }
    }
}
