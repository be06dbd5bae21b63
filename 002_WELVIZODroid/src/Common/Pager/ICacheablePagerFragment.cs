/*
 * Lets a pager fragment store and update its own pager position.
 */
namespace WELVIZO.Droid.Common.Pager {
    public interface ICacheablePagerFragment {
        int PagerPosition { get; set; }
    }
}
