using MvvmCross.ViewModels;

namespace WELVIZO.Hints
{
    /// <summary>
    /// Shows or hides the main screen's tab bar.
    /// </summary>
    public class ChangeTabBarStateHint : MvxPresentationHint
    {
        public bool IsVisible { get; set; }
    }
}
