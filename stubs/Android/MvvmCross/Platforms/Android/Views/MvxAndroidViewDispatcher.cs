// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Views): only the members WELVIZO calls.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.UI;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    // There is no separate UI thread here: actions run inline, with the main thread's context,
    // requests go straight to the presenter.
    public class MvxAndroidViewDispatcher : IMvxViewDispatcher
    {
        private readonly IMvxAndroidViewPresenter _presenter;

        public MvxAndroidViewDispatcher(IMvxAndroidViewPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// The action always runs inline on the calling thread, with the application's context
        /// swapped in only for the call. MvvmCross's Android dispatcher runs it inline only on the
        /// main thread and otherwise posts it there. Either way the result is true.
        /// </summary>
        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(global::Android.App.Application.SynchronizationContext ?? previous);
            try
            {
                if (!maskExceptions)
                {
                    action();
                    return true;
                }

                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Trace.TraceError("Main thread action failed: " + exception);
                }

                return true;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public Task<bool> ShowViewModel(MvxViewModelRequest request) => _presenter.Show(request);

        public Task<bool> ChangePresentation(MvxPresentationHint hint) => _presenter.ChangePresentation(hint);
    }

    public class MvxAndroidVisibility : IMvxNativeVisibility
    {
        public object ToNative(MvxVisibility visibility)
            => visibility == MvxVisibility.Visible ? ViewStates.Visible : visibility == MvxVisibility.Hidden ? ViewStates.Invisible : ViewStates.Gone;
    }

    public class MvxAndroidColor : IMvxNativeColor
    {
        public object ToNative(System.Drawing.Color color) => new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }
}
