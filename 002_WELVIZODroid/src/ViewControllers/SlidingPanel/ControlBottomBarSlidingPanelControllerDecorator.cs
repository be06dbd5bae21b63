/*
 * Wraps another sliding panel controller so the bottom navigation bar is hidden while the panel is
 * up, and so a back press can close the panel. The bar hides before the panel opens, but it
 * reappears only after the wrapped controller finishes hiding.
 */
using System;
using WELVIZO.Droid.Common.Views;

namespace WELVIZO.Droid.ViewControllers.SlidingPanel
{
    class ControlBottomBarSlidingPanelControllerDecorator : ISlidingPanelController, IBackStackHandler
    {
        private readonly ISlidingPanelController _decoratedSlidingPanelController;
        private readonly BottomNavigationViewStateController _bottomNavigationViewStateController;
        private bool isShown;

        public ControlBottomBarSlidingPanelControllerDecorator(ISlidingPanelController decoratedSlidingPanelController, BottomNavigationViewStateController bottomNavigationViewStateController)
        {
            _decoratedSlidingPanelController = decoratedSlidingPanelController;
            _bottomNavigationViewStateController = bottomNavigationViewStateController;
        }

        public void ShowSlidingPanel()
        {
            _bottomNavigationViewStateController.Hide();
            _decoratedSlidingPanelController.ShowSlidingPanel();

            isShown = true;
        }

        public void HideSlidingPanel(Action onCompletedAction = null)
        {
            // The flag clears at once, so a second back press during the hide animation isn't
            // consumed.
            isShown = false;
            _decoratedSlidingPanelController.HideSlidingPanel(() => {
                _bottomNavigationViewStateController.Show();
                // The caller's action runs after the bar is shown again.
                onCompletedAction?.Invoke();
            });
        }

        public bool OnBackPressed()
        {
            if (!isShown)
            {
                return false;
            }

            HideSlidingPanel();

            return true;
        }
    }
}
