/*
 * Contract for handlers that can consume a back press, returning true.
 */
namespace WELVIZO.Droid.Common.Views {
    public interface IBackStackHandler {
        bool OnBackPressed();
    }
}
