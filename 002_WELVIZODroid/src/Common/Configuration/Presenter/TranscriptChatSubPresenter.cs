/*
 * Subpresenter for TranscriptChatViewModel. A show builds a TranscriptChatController on the top
 * activity and keeps it in _controller; a close hides the dialog through that controller and then
 * forgets it. Only one controller is held at a time, so a second show replaces the reference to
 * the first.
 */
using System;
using Android.Support.V7.App;
using WELVIZO.Droid.ViewControllers;
using WELVIZO.ViewModels.Chat;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration.Presenter
{
    /// <summary>
    /// Shows the transcript e-mail dialog over the current screen, and hides it when its view
    /// model closes.
    /// </summary>
    public class TranscriptChatSubPresenter : MvxSubpresenter
    {
        private TranscriptChatController _controller;

        public override bool ShouldHandleShowRequest(MvxViewModelRequest request) => request.ViewModelType == typeof(TranscriptChatViewModel);

        public override void HandleShowRequest(MvxViewModelRequest request)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as AppCompatActivity;
            _controller = new TranscriptChatController(new WeakReference<AppCompatActivity>(activity));
            _controller.Show((request as MvxViewModelInstanceRequest)?.ViewModelInstance as TranscriptChatViewModel);
        }

        /// <summary>
        /// A close is accepted only while a controller with a dialog exists; otherwise this
        /// presenter declines it.
        /// </summary>
        public override bool ShouldHandleCloseRequest(IMvxViewModel viewModel) => viewModel is TranscriptChatViewModel && _controller?.TranscriptChatDialog != null;

        public override void HandleCloseRequest(IMvxViewModel viewModel)
        {
            _controller.Hide(viewModel as TranscriptChatViewModel);
            // Once the controller is dropped, a second close of the same view model is declined by
            // ShouldHandleCloseRequest.
            _controller = null;
        }

        public override bool ShouldHandleShowActivityRequest(MvxViewModelRequest request) => false;

        public override bool ShouldHandleShowFragmentRequest(MvxViewModelRequest request) => false;
    }
}
