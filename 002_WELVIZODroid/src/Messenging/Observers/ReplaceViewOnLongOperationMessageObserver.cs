/*
 * The views are fetched through their providers on every start and finish rather than once in the
 * constructor, so each call acts on whatever views the providers return at that moment. When an
 * operation starts, the replaced view is hidden and the progress view is shown; when it finishes,
 * the progress view is hidden and the replaced view is shown again.
 */
using System;
using Android.Views;
using WELVIZO.Messenging.Observers;

namespace WELVIZO.Droid.Messenging.Observers
{
    /// <summary>
    /// While a long operation runs, shows the progress view in place of the view it replaces.
    /// </summary>
    internal class ReplaceViewOnLongOperationMessageObserver : LongRunningAsyncOperationMessageObserver
    {
        private readonly Func<View> _progressViewProvider;
        private readonly Func<View> _replacedViewProvider;
        private readonly bool _collapseReplacedView;

        public ReplaceViewOnLongOperationMessageObserver(Func<View> progressViewProvider, Func<View> replacedViewProvider, bool collapseReplacedView)
        {
            _progressViewProvider = progressViewProvider;
            _replacedViewProvider = replacedViewProvider;
            _collapseReplacedView = collapseReplacedView;
        }

        protected override void OnAsyncOperationStarted()
        {
            base.OnAsyncOperationStarted();
            // Gone frees the replaced view's space for the progress view to take. Invisible keeps
            // that space, so the layout around it does not move.
            SetVisibility(_replacedViewProvider(), _collapseReplacedView ? ViewStates.Gone : ViewStates.Invisible);
            SetVisibility(_progressViewProvider(), ViewStates.Visible);
        }

        protected override void OnAsyncOperationFinished()
        {
            base.OnAsyncOperationFinished();
            // The progress view goes fully Gone here, whatever mode was used to hide the replaced
            // view.
            SetVisibility(_progressViewProvider(), ViewStates.Gone);
            SetVisibility(_replacedViewProvider(), ViewStates.Visible);
        }

        /// <summary>
        /// A provider may return null, and that view is then left as it is instead of throwing.
        /// </summary>
        private static void SetVisibility(View view, ViewStates visibility)
        {
            if (view != null)
            {
                view.Visibility = visibility;
            }
        }
    }
}
