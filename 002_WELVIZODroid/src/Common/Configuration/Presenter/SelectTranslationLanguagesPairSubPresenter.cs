/*
 * Subpresenter for the translation language picker. It shows SelectLanguagesTranslateChatViewModel
 * in an EngageTranslationSelectPairFragment on the top activity and, on close, dismisses that
 * fragment. Show and close are paired only through the fragment's tag, so nothing is stored
 * between the two calls.
 */
using Android.Support.V7.App;
using WELVIZO.Droid.Fragments.Chat;
using WELVIZO.ViewModels.Chat;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration.Presenter
{
    /// <summary>
    /// Shows the translation language picker as a bottom sheet over the chat, and dismisses it
    /// when its view model closes.
    /// </summary>
    public class SelectTranslationLanguagesPairSubPresenter : MvxSubpresenter
    {
        /// <summary>
        /// This check matches the exact type only, while the close check below also accepts
        /// subtypes.
        /// </summary>
        public override bool ShouldHandleShowRequest(MvxViewModelRequest request) => request.ViewModelType == typeof(SelectLanguagesTranslateChatViewModel);

        public override void HandleShowRequest(MvxViewModelRequest request)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as AppCompatActivity;
            var fragment = new EngageTranslationSelectPairFragment
            {
                ViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance as SelectLanguagesTranslateChatViewModel
            };
            // HandleCloseRequest searches for the fragment by this same tag.
            fragment.Show(activity.SupportFragmentManager, EngageTranslationSelectPairFragment.EngageTranslationSelectPairFragmentTag);
        }

        public override bool ShouldHandleCloseRequest(IMvxViewModel viewModel) => viewModel is SelectLanguagesTranslateChatViewModel;

        public override void HandleCloseRequest(IMvxViewModel viewModel)
        {
            // The top activity is resolved again at close time. If there is no such activity, or
            // no fragment with the tag, the close does nothing.
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as AppCompatActivity;
            (activity?.SupportFragmentManager.FindFragmentByTag(EngageTranslationSelectPairFragment.EngageTranslationSelectPairFragmentTag) as EngageTranslationSelectPairFragment)?.Dismiss();
        }

        public override bool ShouldHandleShowActivityRequest(MvxViewModelRequest request) => false;

        public override bool ShouldHandleShowFragmentRequest(MvxViewModelRequest request) => false;
    }
}
