using MvvmCross.ViewModels;

namespace WELVIZO.Hints
{
    /// <summary>
    /// Drops every screen below the current one, so back cannot return to them.
    /// </summary>
    public class ClearNavigationStackHint : MvxPresentationHint
    {
    }
}
