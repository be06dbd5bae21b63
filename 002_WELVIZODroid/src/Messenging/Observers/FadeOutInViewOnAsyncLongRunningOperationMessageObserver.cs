/*
 * Fades the provider's view to transparent over 300 ms when a long operation starts. When the
 * operation finishes, it fades the view back over 300 ms to the opacity saved before the fade-out.
 */
using System;
using Android.Views;
using WELVIZO.Messenging.Observers;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class FadeOutInViewOnAsyncLongRunningOperationMessageObserver : LongRunningAsyncOperationMessageObserver
    {
        private readonly Func<View> _viewProvider;

        private float orginalAlpha = 1f;

        /// <summary>
        /// Set while the fade-in is running and cleared by its end action.
        /// </summary>
        private bool _restoring;

        public FadeOutInViewOnAsyncLongRunningOperationMessageObserver(Func<View> viewProvider)
        {
            _viewProvider = viewProvider;
        }

        protected override void OnAsyncOperationStarted()
        {
            base.OnAsyncOperationStarted();

            View view = _viewProvider.Invoke();

            // If a new start arrives mid-restore, the current alpha is a partial value and is not
            // saved. For example, from 1 the view fades to 0, then the restore reaches 0.4 and a
            // new start comes in: orginalAlpha stays 1.
            if (!_restoring)
                orginalAlpha = view.Alpha;
            // Cleared here so the next start outside a restore saves the opacity again.
            _restoring = false;
            view.Animate().SetDuration(300).Alpha(0f).Start();
        }

        protected override void OnAsyncOperationFinished()
        {
            base.OnAsyncOperationFinished();

            _restoring = true;
            _viewProvider.Invoke().Animate().SetDuration(300).Alpha(orginalAlpha)
                .WithEndAction(() => _restoring = false).Start();
        }
    }
}
