/*
 * Spins a view in place without end while an asynchronous operation runs. When the operation
 * finishes, it disables the view, lets the current turn complete, and resets the rotation to zero.
 * It then re-enables the view, or copies the enabled state of an optional helper view.
 */
using System;
using Android.Animation;
using Android.Views;
using Android.Views.Animations;
using WELVIZO.Messenging.Observers;

namespace WELVIZO.Droid
{
    public class RotateAroundCenterLongRunningAsyncOperation : LongRunningAsyncOperationMessageObserver
    {
        private readonly Func<View> _viewProvider;
        private readonly Func<View> _helperViewProvider;
        private ObjectAnimator _animator;

        public RotateAroundCenterLongRunningAsyncOperation(Func<View> viewProvider, Func<View> helperViewProvider = null)
        {
            _viewProvider = viewProvider;
            _helperViewProvider = helperViewProvider;
        }

        protected override void OnAsyncOperationStarted()
        {
            base.OnAsyncOperationStarted();

            View view = _viewProvider();
            // Pivot at the centre so the view spins in place; integer halving means a
            // 101-pixel-wide view pivots at 50.
            view.PivotX = view.Width / 2;
            view.PivotY = view.Height / 2;
            _animator = ObjectAnimator.OfFloat(view, "rotation", 0, 360);
            _animator.SetDuration(1000);
            // -1 repeats forever; with linear interpolation and 1000 ms per 0–360 sweep the view
            // turns at a steady one revolution per second.
            _animator.RepeatCount = -1;
            _animator.SetInterpolator(new LinearInterpolator());
            _animator.Start();
        }

        protected override void OnAsyncOperationFinished()
        {
            base.OnAsyncOperationFinished();

            View view = _viewProvider();
            View helperView = _helperViewProvider?.Invoke();

            // Kept disabled from here until the spin has actually stopped in the handler below.
            view.Enabled = false;
            
            // Stopping waits for the next repeat boundary, where rotation is back at 0/360, so the
            // spin ends upright instead of mid-turn.
            _animator.AnimationRepeat += (sender, e) =>
            {
                _animator.Cancel();
                // A zero-length 0-to-0 animator replaces the cancelled one and leaves rotation at
                // 0.
                _animator = ObjectAnimator.OfFloat(view, "rotation", 0, 0);
                _animator.SetDuration(0);
                _animator.RepeatCount = 0;

                _animator.Start();

                view.ClearAnimation();

                // With a helper view the final enabled state mirrors it, otherwise the view is
                // simply enabled.
                if (helperView != null)
                    view.Enabled = helperView.Enabled;
                else
                    view.Enabled = true;
            };
        }
    }
}
