/*
 * Shows an add-note view model inside whatever view is on screen, instead of navigating to it. It
 * claims only plain show requests, never activity, fragment or close requests.
 * MvxAppPresenter.Close reports closing these view models as done without doing anything.
 */
using System.Linq;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.ViewModels.Base.Note;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;
using WELVIZO.Model.Navigation;

namespace WELVIZO.Droid.Common.Configuration.Presenter
{
    class AddNoteMvxSubPresenter : MvxSubpresenter
    {
        public override void HandleShowRequest(MvxViewModelRequest request)
        {
            // This calls the inherited no-op, because this class does not override
            // HandleShowActivityRequest.
            HandleShowActivityRequest(request);

            var top = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as Android.Support.V7.App.AppCompatActivity;
            var current = top?.SupportFragmentManager?.Fragments?.Where(x => x != null && x.IsVisible)?.FirstOrDefault();
            // The value is null unless the request carries an AddNoteViewModel<IdNavigationData>
            // instance. In that case ShowAddNote receives null.
            var addNoteViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance as AddNoteViewModel<IdNavigationData>;

            if (!(current is IElementWithAddNote element))
            {
                // If the first visible fragment cannot host the note, every fragment returned by
                // GetAllFragments is searched for a visible one that can. If nothing is found and
                // the activity does not implement IElementWithAddNote either, the request is
                // dropped silently.
                element = (top?.SupportFragmentManager.GetAllFragments().FirstOrDefault(x => x != null && x.IsVisible && x is IElementWithAddNote)) as IElementWithAddNote;
            }

            if (element != null)
            {
                element.ShowAddNote(addNoteViewModel);
            }
            else
            {
                (top as IElementWithAddNote)?.ShowAddNote(addNoteViewModel);
            }
        }

        /// <summary>
        /// Matches AddNoteViewModel&lt;IdNavigationData&gt; itself and its subclasses. Other
        /// generic arguments are not matched.
        /// </summary>
        public override bool ShouldHandleShowRequest(MvxViewModelRequest request) => request.ViewModelType.IsSubclassOf(typeof(AddNoteViewModel<IdNavigationData>)) ||
                                   request.ViewModelType == typeof(AddNoteViewModel<IdNavigationData>);

        public override bool ShouldHandleShowActivityRequest(MvxViewModelRequest request) => false;

        public override bool ShouldHandleShowFragmentRequest(MvxViewModelRequest request) => false;

        public override bool ShouldHandleCloseRequest(IMvxViewModel viewModel) => false;
    }
}
