/*
 * Animates a bar that grows from zero to the full screen width over an auto-refresh interval, so
 * the bar acts as a visible countdown. Start first resets the bar and then runs a
 * ResizeWidthAnimation that lasts the whole interval. ClearState stops any running animation and
 * collapses the width to zero. Every view change is posted to the view's message queue.
 */
using Android.Views;
using Android.Views.Animations;
using Animation = Android.Views.Animations.Animation;

namespace WELVIZO.Droid.ViewControllers
{
    public class AutoRefreshProgressBarController
    {
        private readonly View _autoRefreshIndicator;
        private readonly int _screenWidth;

        public AutoRefreshProgressBarController(View autoRefreshIndicator, int screenWidth)
        {
            _autoRefreshIndicator = autoRefreshIndicator;
            _screenWidth = screenWidth;
        }

        public void Start(int intervalSeconds)
        {
            ClearState();

            var resizeAnimation = new ResizeWidthAnimation(_autoRefreshIndicator, _screenWidth);
            // Converts seconds to milliseconds, so an interval of 30 becomes 30000.
            resizeAnimation.Duration = intervalSeconds * 1000;
            // This is queued after the post made in ClearState, so the reset runs first and the
            // animation starts from a width of 0.
            _autoRefreshIndicator.Post(() => _autoRefreshIndicator.StartAnimation(resizeAnimation));
        }

        public void ClearState()
        {
            _autoRefreshIndicator.Post(() =>
            {
                _autoRefreshIndicator.ClearAnimation();
                _autoRefreshIndicator.LayoutParameters.Width = 0;
                _autoRefreshIndicator.RequestLayout();
            });
        }

        public class ResizeWidthAnimation : Animation
        {
            private int mWidth;
            private int mStartWidth;
            private View mView;

            public ResizeWidthAnimation(View view, int width)
            {
                mView = view;
                mWidth = width;
                mStartWidth = 0;
            }

            protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
                // Width is interpolated linearly from the start width to the target width. With a
                // target of 1080, a time of 0.5 gives 540.
                var newWidth = mStartWidth + (int)((mWidth - mStartWidth) * interpolatedTime);
                mView.LayoutParameters.Width = newWidth;
                mView.RequestLayout();
            }

            /// <summary>
            /// Returning true tells Android that this animation changes the view's bounds, not just
            /// how it is drawn.
            /// </summary>
            public override bool WillChangeBounds()
            {
                return true;
            }
        }
    }
}
