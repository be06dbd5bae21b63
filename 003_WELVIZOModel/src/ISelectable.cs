namespace WELVIZO.Model
{
    /// <summary>
    /// Exposes one read-write flag marking whether an object is currently selected.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }

    }
}
