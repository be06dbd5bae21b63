/*
 * Sends MvvmCross navigation through a set of subpresenters before falling back to the AppCompat
 * presenter. Show, ShowActivity, ShowFragment and Close ask each subpresenter in turn. The first
 * one whose ShouldHandle predicate matches takes the request, and the base presenter is then
 * skipped. Some view models get fixed handling: SettingsViewModel is shown through its stub,
 * closing the settings, profile and add-note view models is turned into a successful no-op, and
 * main-tab fragments first clear the other main containers. Intent flags, fragment animations and
 * toolbar shadow changes are also adjusted here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.App;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Configuration.Presenter;
using WELVIZO.Hints;
using WELVIZO.Model.Navigation;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Operators;
using WELVIZO.ViewModels.Tabs;
using WELVIZO.ViewModels.Tickets;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using WELVIZO.ViewModels.Tickets.Filter;

namespace WELVIZO.Droid.Common.Configuration
{
    public class MvxAppPresenter : MvxAppCompatViewPresenter
    {
        /// <summary>
        /// Filled once in the constructor and only read afterwards. The first subpresenter whose
        /// predicate matches wins, and a HashSet does not define its enumeration order. For the
        /// handler choice to be predictable, each request should match at most one subpresenter.
        /// </summary>
        private readonly HashSet<MvxSubpresenter> _subpresenters;

        public MvxAppPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
            _subpresenters = new HashSet<MvxSubpresenter>
            {
                new AddNoteMvxSubPresenter(),
                new FeedbackMvxSubpresenter(),
                new CannedResponseMvxSubPresenter(),
new TranscriptChatSubPresenter(),
                        new SelectTranslationLanguagesPairSubPresenter(),
                new MenuMvxSubPresenter()
            };
        }

        public override async Task<bool> Show(MvxViewModelRequest request)
        {
            // A SettingsViewModel request is replaced by a new request built only from the
            // SettingsViewModelStub type. The original parameters do not carry over, and the
            // subpresenter loop is skipped for it.
            if (request.ViewModelType == typeof(SettingsViewModel))
            {
                return await base.Show(new MvxViewModelRequest(typeof(SettingsViewModelStub)));
            }

            foreach (var mvxSubpresenter in _subpresenters)
            {
                if (mvxSubpresenter.ShouldHandleShowRequest(request))
                {
                    mvxSubpresenter.HandleShowRequest(request);
                    // Returning true tells the caller the request was presented even though the
                    // base presenter never saw it.
                    return true;
                }
            }

            return await base.Show(request);
        }

        protected override Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // A request with no parameters is given one entry, "parameter" mapped to an empty
            // string, before anything else sees it. For example, an empty request reaches a
            // subpresenter or the base presenter as {"parameter": ""}. The request object itself
            // is changed.
            if (request.ParameterValues == null || request.ParameterValues.Count == 0)
            {
                request.ParameterValues = new Dictionary<string, string>
                {
                    { "parameter", string.Empty }
                };
            }

            foreach (var mvxSubpresenter in _subpresenters)
            {
                if (mvxSubpresenter.ShouldHandleShowActivityRequest(request))
                {
                    mvxSubpresenter.HandleShowActivityRequest(request);
                    return Task.FromResult(true);
                }
            }

            return base.ShowActivity(view, attribute, request);
        }

        protected override Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // Same empty-parameter rule as ShowActivity, applied before the subpresenters and the
            // main-tab handling.
            if (request.ParameterValues == null || request.ParameterValues.Count == 0)
            {
                request.ParameterValues = new Dictionary<string, string>
                {
                    { "parameter", string.Empty }
                };
            }

            foreach (var mvxSubpresenter in _subpresenters)
            {
                if (mvxSubpresenter.ShouldHandleShowFragmentRequest(request))
                {
                    mvxSubpresenter.HandleShowFragmentRequest(request);
                    return Task.FromResult(true);
                }
            }

            try
            {
                // Only these main-tab view models replace what MainActivity shows. Any other
                // fragment request goes straight to base.ShowFragment.
                if (new[] { typeof(TicketsListViewModel), typeof(CallLogsTabViewModel), typeof(VisitorTabViewModel), typeof(AgentsTabViewModel), typeof(KnowledgeTabViewModel), typeof(ProfileViewModel), typeof(SettingsViewModelStub) }.Contains(request.ViewModelType))
                {
                    var mainActivity = CurrentActivity as WELVIZO.Droid.Activities.MainActivity;
                    if (mainActivity != null)
                    {
                        // Looks up the fragment in the container with this fixed resource id. If
                        // it is an MvxFragment, its view model is closed before the new tab is
                        // shown.
                        var fragment = mainActivity.SupportFragmentManager.FindFragmentById(2131296271) as MvxFragment;
                        if (fragment != null)
                        {
                            // Close returns a task that is not awaited here, so the new fragment
                            // may be shown before the old view model has finished closing.
                            Mvx.IoCProvider.Create<IMvxNavigationService>().Close(fragment.ViewModel);
                        }

                        // The sections shown in the other main containers are left as well.
                        foreach (var containerId in new[] { Resource.Id.content_frame, Resource.Id.fl_content, Resource.Id.LAYOUT_MAIN_LEFT_LEFT_SUBLAYOUT }.Where(x => x != attribute.FragmentContentId))
                        {
                            var other = mainActivity.SupportFragmentManager.FindFragmentById(containerId);
                            if (other != null)
                            {
                                // CommitNow removes the fragment synchronously, so the other
                                // containers are already empty when base.ShowFragment adds the new
                                // fragment.
                                mainActivity.SupportFragmentManager.BeginTransaction().Remove(other).CommitNow();
                            }
                        }
                    }
                }

                return base.ShowFragment(view, attribute, request);
            }
            catch (Exception)
            {
                // Only exceptions thrown synchronously are caught here, and they turn into a false
                // result. The method is not async, so a task from base.ShowFragment that faults
                // later is passed on unchanged.
                return Task.FromResult(false);
            }
        }

        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var surgieIntent = base.CreateIntentForRequest(request);
            // Going from the splash screen to login uses no transition animation. Every other
            // route keeps the default animation.
            if (request.ViewModelType == typeof(LoginViewModel) && CurrentActivity.GetType() == typeof(SplashActivity))
            {
                surgieIntent.AddFlags(ActivityFlags.NoAnimation);
            }

            if (request.ViewModelType == typeof(MainViewModel) || request.ViewModelType == typeof(LoginViewModel))
            {
                // Main and Login are given ClearTask, so reaching either one starts from a cleared
                // activity task.
                surgieIntent.AddFlags(ActivityFlags.ClearTask);
            }

            return surgieIntent;
        }

        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            // Closing the settings, settings stub or profile fragment reports success without
            // changing anything, so those fragments stay in place.
            if (viewModel is SettingsViewModel || viewModel is SettingsViewModelStub || viewModel is ProfileViewModel)
            {
                return Task.FromResult(true);
            }
            else
            {
                foreach (var mvxSubpresenter in _subpresenters)
                {
                    if (mvxSubpresenter.ShouldHandleCloseRequest(viewModel))
                    {
                        mvxSubpresenter.HandleCloseRequest(viewModel);
                        return Task.FromResult(true);
                    }
                }

                return base.CloseFragment(viewModel, attribute);
            }
        }

        protected override void OnBeforeFragmentChanging(FragmentTransaction ft, Android.Support.V4.App.Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            base.OnBeforeFragmentChanging(ft, fragment, attribute, request);

            // Inside CannedResponseActivity, every fragment change after the first back-stack
            // entry gets this pair of animations for entering and popping.
            if (CurrentActivity is CannedResponseActivity cannedResponseActivity && cannedResponseActivity.SupportFragmentManager.BackStackEntryCount >= 1)
            {
                ft.SetCustomAnimations(2130771990, 2130771991, 2130771990, 2130771991);
            }
            // This runs after the CannedResponse check. If both match, the later
            // SetCustomAnimations call is the one the transaction uses.
            if (request.ViewModelType == typeof(PickOperatorViewModel) || request.ViewModelType == typeof(PickFilterViewModel))
            {
                ft.SetCustomAnimations(2130771984, 2130771985, 2130771984, 2130771985);
            }
        }

        protected override void OnFragmentPopped(FragmentTransaction ft, Android.Support.V4.App.Fragment fragment, MvxFragmentPresentationAttribute attribute)
        {
            // When the current activity is MainActivity, popping a fragment turns its toolbar
            // shadow off. For any other activity nothing happens.
            if (CurrentActivity is MainActivity mainActivity)
            {
                mainActivity.SetShadowUnderToolbar(false);
            }
        }

        protected override void OnFragmentChanged(FragmentTransaction ft, Android.Support.V4.App.Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            base.OnFragmentChanged(ft, fragment, attribute, request);
        }

        public override Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            // This hint finishes the whole current activity instead of changing anything inside
            // it.
            if (hint is CloseTicketInfoPartHint)
            {
                CurrentActivity.Finish();
                return Task.FromResult(true);
            }

            return base.ChangePresentation(hint);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            // IsAssignableFrom matches AddNoteViewModel<IdNavigationData> and all of its
            // subclasses, the same set that AddNoteMvxSubPresenter shows. Their close requests are
            // reported done without any view being removed.
            if (typeof(AddNoteViewModel<IdNavigationData>).IsAssignableFrom(viewModel.GetType()))
            {
                return Task.FromResult(true);
            }

            // Only TranscriptChatViewModel closes are offered to the subpresenters here. If none
            // of them claims it, the close falls through to base.Close.
            if (viewModel is TranscriptChatViewModel)
            {
                foreach (var mvxSubpresenter in _subpresenters)
                {
                    if (mvxSubpresenter.ShouldHandleCloseRequest(viewModel))
                    {
                        mvxSubpresenter.HandleCloseRequest(viewModel);
                        return Task.FromResult(true);
                    }
                }
            }

            return base.Close(viewModel);
        }
    }
}
