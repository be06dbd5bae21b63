namespace WELVIZO.Model
{
    /// <summary>
    /// Exposes a read-only string identifier that implementing objects provide.
    /// </summary>
    public interface IUniqueId
    {
        string UniqueId { get; }

    }
}
