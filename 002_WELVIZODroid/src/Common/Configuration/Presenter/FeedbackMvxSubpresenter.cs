/*
 * Shows the crash-reporting library's feedback screen instead of a FeedbackViewModel activity.
 */
using Android.Content;
using Android.Net;
using HockeyApp.Android;
using WELVIZO.ViewModels;
using MvvmCross;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration.Presenter
{
    public class FeedbackMvxSubpresenter : MvxSubpresenter
    {
        public override void HandleShowActivityRequest(MvxViewModelRequest request)
        {
            base.HandleShowActivityRequest(request);
            // Uses the Context registered in MvvmCross, not the current activity, to start the
            // feedback activity.
            FeedbackManager.ShowFeedbackActivity(Mvx.Resolve<Context>());
        }

        /// <summary>
        /// This is matched only in ShowActivity. ShouldHandleShowRequest keeps its default false,
        /// so Show passes these requests on to the base presenter first.
        /// </summary>
        public override bool ShouldHandleShowActivityRequest(MvxViewModelRequest request) => request.ViewModelType == typeof(FeedbackViewModel);

        public override bool ShouldHandleShowFragmentRequest(MvxViewModelRequest request) => false;

        public override bool ShouldHandleCloseRequest(IMvxViewModel viewModel) => false;
    }
}
