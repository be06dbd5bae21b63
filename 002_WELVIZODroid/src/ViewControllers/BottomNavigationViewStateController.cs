/*
 * Slides a bottom navigation view in and out. While the view is hidden, its CoordinatorLayout
 * behavior is detached, and Show puts the saved behavior back.
 */
using Android.Support.Design.Widget;
using WELVIZO.Droid.Common.Extensions;

namespace WELVIZO.Droid.ViewControllers
{
    public class BottomNavigationViewStateController
    {
        private readonly BottomNavigationView _navigationView;

        /// <summary>
        /// The behavior taken off by Hide. It stays null until a Hide finds one to detach.
        /// </summary>
        private CoordinatorLayout.Behavior bottomNavigationViewBehavior;

        public BottomNavigationViewStateController(BottomNavigationView navigationView)
        {
            _navigationView = navigationView;
        }

        public void Show()
        {
            _navigationView.ShowWithTranslateAnimation();
            var layoutParams = _navigationView.LayoutParameters as CoordinatorLayout.LayoutParams;
            // If no Hide has stored a behavior yet, this line assigns null.
            if (layoutParams != null)
                layoutParams.Behavior = bottomNavigationViewBehavior;
        }

        public void Hide()
        {
            _navigationView.HideWithTranslateAnimation();
            var layoutParams = _navigationView.LayoutParameters as CoordinatorLayout.LayoutParams;
            var behavior = layoutParams?.Behavior;
            // A behavior is saved only when one is present, so a second Hide in a row keeps the
            // saved behavior.
            if (behavior != null)
            {
                bottomNavigationViewBehavior = behavior;
                layoutParams.Behavior = null;
            }
        }
    }
}
