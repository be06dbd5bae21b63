/*
 * Implemented by anything that reacts to a search word passed to OnSearch.
 */
namespace WELVIZO.PlatformSpecific
{
    public interface ISearchable
    {
        void OnSearch(string word);
    }
}
