/*
 * Animates a panel that slides up from below an activity's main content, pushing the main layout
 * up as it rises. OnCreate must run first: it finds both FrameLayouts and parks the panel one
 * main-layout height below its place. Showing and hiding then animate both layouts together over
 * 325 ms. ExpandRequested is raised when showing and Collapsed after hiding, and OnBackPressed
 * closes an open panel.
 */
using System;
using Android.App;
using Android.Support.V7.App;
using Android.Widget;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Droid.Extensions.ActionWrappers;

namespace WELVIZO.Droid.ViewControllers.SlidingPanel
{
    public class SlidingPanelController : IBackStackHandler, ISlidingPanelController
    {
        private readonly AppCompatActivity _activity;
        private readonly int _slidingPanelLayoutId;
        private readonly int _mainLayoutId;
        
        private FrameLayout slidingPanelFrameLayout;
        private FrameLayout mainFrameLayout;
        private bool isPanelShown;
        
        public event Action ExpandRequested;
        public event Action Collapsed;

        public SlidingPanelController(AppCompatActivity activity, int slidingPanelLayoutId, int mainLayoutId)
        {
            _activity = activity;
            _slidingPanelLayoutId = slidingPanelLayoutId;
            _mainLayoutId = mainLayoutId;
        }

        public void OnCreate()
        {
            slidingPanelFrameLayout = _activity.FindViewById<FrameLayout>(_slidingPanelLayoutId);
            mainFrameLayout = _activity.FindViewById<FrameLayout>(_mainLayoutId);

            //we hide the sliding panel below the main activity to be able to do animations
            mainFrameLayout.Post(() =>
            {
                // Post defers this until the main layout has been measured, because before that
                // its Height can still be 0 and the panel would not start off screen.
                slidingPanelFrameLayout.TranslationY = mainFrameLayout.Height;
            });
        }

        public void ShowSlidingPanel()
        {
            isPanelShown = true;
            // ExpandRequested fires before the animation starts, unlike Collapsed, which waits for
            // the hide animation's callback.
            ExpandRequested?.Invoke();

            // A listener with empty callbacks replaces the one HideSlidingPanel left on this
            // view's animator, so that completion action and Collapsed don't run again when this
            // animation ends.
            mainFrameLayout.Animate().TranslationY(-mainFrameLayout.Height)
                .SetDuration(325)
                .SetInterpolator(new Android.Views.Animations.DecelerateInterpolator(2f))
                .SetListener(new AnimatorActionListenerWrapper(
                    obj => { },
                    obj => { },
                    obj => { },
                    obj => { }))
                .Start();

            slidingPanelFrameLayout.Animate().TranslationY(0).SetDuration(325)
                .SetInterpolator(new Android.Views.Animations.DecelerateInterpolator(2f))
                .Start();
        }

        public void HideSlidingPanel(Action onCompletedAction = null)
        {
            isPanelShown = false;
            mainFrameLayout.Animate().TranslationY(0).SetDuration(325)
                .SetInterpolator(new Android.Views.Animations.DecelerateInterpolator(2f))
                .SetListener(new AnimatorActionListenerWrapper(
                    obj => { },
                    obj =>
                    {
                        // The caller's action runs before Collapsed is raised.
                        onCompletedAction?.Invoke();
                        Collapsed?.Invoke();
                    },
                    obj => { },
                    obj => { }))
                .Start();

            // The panel returns to the offset set in OnCreate, one main-layout height down.
            slidingPanelFrameLayout.Animate().TranslationY(mainFrameLayout.Height).SetDuration(325)
                .SetInterpolator(new Android.Views.Animations.DecelerateInterpolator(2f))
                .Start();
        }

        public bool OnBackPressed()
        {
            if (isPanelShown)
            {
                HideSlidingPanel();
                return true;
            }

            return false;
        }
    }
}
