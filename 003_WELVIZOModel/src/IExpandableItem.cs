namespace WELVIZO.Model
{
    /// <summary>
    /// A section of an expandable list: the title of its header row, with or without the number
    /// of items.
    /// </summary>
    public interface IExpandableItem
    {
        string Header { get; }

        bool HideNumberOfItemsInHeader { get; }
    }
}
