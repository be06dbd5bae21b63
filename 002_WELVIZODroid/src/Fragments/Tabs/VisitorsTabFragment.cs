/*
 * Shows the visitor list as a filtered tab inside the main screen's content frame, with
 * VisitorListFragment as the inner list through the FilteredTabFragment base. It adds an observer
 * so each VisitorListAutoRefreshStarted message starts the MainActivity's auto-refresh progress
 * bar. It replays held messages on resume and clears the bar on pause. On tablets the selected
 * filter is bound into TabTitle, which posts a "Visitors - …" toolbar title. The menu comes from
 * visitors_tab_menu, and this class wires no handlers for its items.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Extensions;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model.ServiceObjects.People;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tabs;
using WELVIZO.ViewModels.Visitors;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace WELVIZO.Droid.Fragments.Tabs
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.contentFrame, false, EnterAnimation = Resource.Animation.mvx_fragment_open_enter, ExitAnimation = Resource.Animation.mvx_fragment_open_exit)]
    [Register("com.melnetra.lhxna.fragments.tabs.VisitorsTabFragment")]
    [Preserve(AllMembers = true)]
    public class VisitorsTabFragment : FilteredTabFragment<VisitorTabViewModel, VisitorListFragment, VisitorListViewModel, PageVisitor>
    {
        /// <summary>
        /// Last title value pushed in by the tablet binding.
        /// </summary>
        private string _tabTitle;

        /// <summary>
        /// Unlike the call-log tab, this constructor does not set RetainInstance.
        /// </summary>
        public VisitorsTabFragment() : base(2131493172)
        {
        }

        public VisitorsTabFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// The base observers come first; the visitor auto-refresh observer is added after them.
        /// </summary>
        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach (var observer in base.GetMessageObservers())
                yield return observer;

            // Does nothing when there is no MainActivity or no progress bar controller.
            yield return new InvokeActionMessageObserver<VisitorListAutoRefreshStarted>(msg =>
                (Activity as MainActivity)?.AutoRefreshProgressBarController?.Start(msg.AutoRefreshIntervalInSeconds)
            );
        }

        protected override string Title => "Visitor Activity";

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            // Needed so Android calls OnCreateOptionsMenu for this fragment.
            HasOptionsMenu = true;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The null check is needed because the var pattern matches a null cast too.
            if (Activity as MainActivity is var mainActivity
                && mainActivity != null)
            {
                // Phones show the up indicator and home button, and tablets hide them.
                mainActivity.SupportActionBar?.SetDisplayHomeAsUpEnabled(!mainActivity.IsRunningOnTabletDevice());
                mainActivity.SupportActionBar?.SetHomeButtonEnabled(!mainActivity.IsRunningOnTabletDevice());

                mainActivity.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            }

            mainActivity?.SetActionbarDrawerToggle();

            // On tablets the view model's SelectedFilter flows into TabTitle.
            if (mainActivity.IsRunningOnTabletDevice())
            {
                this.CreateBindingSet<VisitorsTabFragment, VisitorTabViewModel>()
                    .Bind<VisitorsTabFragment>(this)
                        .For(x => x.TabTitle)
                        .To(x => x.SelectedFilter)
                    .Apply();
            }
        }

        /// <summary>
        /// The setter stores the value and posts a toolbar update; for example a value of "All"
        /// becomes "Visitors - All".
        /// </summary>
        public string TabTitle
        {
            get { return _tabTitle; }
            set
            {
                _tabTitle = value;
                var mainActivity = Activity as MainActivity;
                if (mainActivity != null)
                {
                    // Deferred through the content view's queue, so the toolbar changes after the
                    // current binding update.
                    ActivityContentView.Post(() =>
                    {
                        mainActivity.ToolbarTitle = $"Visitors - {value}";
                    });
                }
            }
        }

        protected override string GetCurrentTitle()
        {
            // If the view model or filter is null, the result is "Visitors - " with nothing after
            // it.
            return $"Visitors - {ViewModel?.SelectedFilter?.ToString() ?? string.Empty}";
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Clearing first leaves only the visitor menu and whatever the base adds.
            menu.Clear();
            inflater.Inflate(Resource.Menu.visitors_tab_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Queued auto-refresh-started messages are sent again now that the tab is visible, and
            // then removed from the queue.
            MessageQueue.ResendAndClearMessages<VisitorListAutoRefreshStarted>();
        }

        public override void OnPause()
        {
            (Activity as MainActivity)?.AutoRefreshProgressBarController?.ClearState();
            base.OnPause();
        }

        public override string UniqueImmutableCacheTag => "VisitorsTab";
    }
}
