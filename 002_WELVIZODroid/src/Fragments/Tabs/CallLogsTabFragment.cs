/*
 * Shows the call-log list as a filtered tab inside the main screen's content frame and keeps the
 * host MainActivity's action bar, toolbar title and auto-refresh progress bar in step with it. The
 * base class supplies the inner CallLogListFragment and its list view model; this class adds a
 * message observer so each CallListAutoRefreshStarted message starts the activity's progress bar.
 * Messages queued while the tab was paused are replayed on resume, and the bar's state is cleared
 * on pause. On tablets the view model's SelectedFilter is bound into TabTitle, which posts a new
 * toolbar title. The options menu adds a search box that feeds SearchCommand, plus a
 * filter-maintenance item.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Droid.Fragments.CallLogs;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.People;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tabs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace WELVIZO.Droid.Fragments.Tabs
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.contentFrame, false, EnterAnimation = Resource.Animation.mvx_fragment_open_enter, ExitAnimation = Resource.Animation.mvx_fragment_open_exit)]
    [Register("com.melnetra.lhxna.fragments.tabs.CallLogsTabFragment")]
    public class CallLogsTabFragment : FilteredTabFragment<CallLogsTabViewModel, CallLogListFragment, CallLogsListViewModel, Model.LoadableItemViewModel<CallLog>>
    {
        /// <summary>
        /// Backing field for TabTitle; it holds the last value the binding pushed in.
        /// </summary>
        private string _tabTitle;

        public override string  UniqueImmutableCacheTag => "CallsTab";
        protected override string Title => "Calls History";

        /// <summary>
        /// RetainInstance keeps this fragment instance when the activity is re-created, for example
        /// on rotation, so its fields and bindings carry over.
        /// </summary>
        public CallLogsTabFragment() : base(2131493172)
        {
            RetainInstance = true;
        }

        /// <summary>
        /// Constructor the Xamarin runtime calls when it wraps an existing Java-side instance; it
        /// adds no setup of its own.
        /// </summary>
        public CallLogsTabFragment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Observers from the base class are yielded first, so this override only extends the set
        /// and does not replace it.
        /// </summary>
        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach (var observer in base.GetMessageObservers())
                yield return observer;

            // Nothing happens if the fragment is not attached to a MainActivity or the activity
            // has no progress bar controller.
            yield return new InvokeActionMessageObserver<CallListAutoRefreshStarted>(msg =>
                (Activity as MainActivity)?.AutoRefreshProgressBarController?.Start(msg.AutoRefreshIntervalInSeconds)
            );
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated (inflatedView, savedInstanceState);
            // Without this flag Android never calls OnCreateOptionsMenu or OnOptionsItemSelected
            // for this fragment.
            HasOptionsMenu = true;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated (view, savedInstanceState);

            // The var pattern always matches, even when the cast gives null, so the explicit null
            // check is what guards the action bar calls.
            if (Activity as MainActivity is var mainActivity
                && mainActivity != null)
            {
                // Phones get the up indicator and home button; tablets do not.
                mainActivity.SupportActionBar?.SetDisplayHomeAsUpEnabled(!mainActivity.IsRunningOnTabletDevice());
                mainActivity.SupportActionBar?.SetHomeButtonEnabled(!mainActivity.IsRunningOnTabletDevice());

                mainActivity.SupportActionBar?.SetDisplayShowTitleEnabled(true);                
            }

            mainActivity?.SetActionbarDrawerToggle();

            // Only tablets bind the filter into the toolbar title.
            if (mainActivity.IsRunningOnTabletDevice())
            {
                // Each change of the view model's SelectedFilter is written into TabTitle, whose
                // setter then updates the toolbar.
                this.CreateBindingSet<CallLogsTabFragment, CallLogsTabViewModel>()
                    .Bind<CallLogsTabFragment>(this)
                        .For(x => x.TabTitle)
                        .To(x => x.SelectedFilter)
                    .Apply();
            }
        }

        /// <summary>
        /// The setter stores the value and, when attached to a MainActivity, queues the toolbar
        /// update; for example a value of "Today" gives the title "Calls history - Today".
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
                    // Posting to the content view defers the toolbar change until the view's
                    // message queue runs it, not inside the binding update.
                    ActivityContentView.Post(() =>
                    {
                        mainActivity.ToolbarTitle = $"Calls history - {value}";
                    });
                }
            }
        }

        protected override string GetCurrentTitle()
        {
            // When there is no view model or no selected filter, this returns "Calls History - "
            // with an empty suffix.
            return $"Calls History - {ViewModel?.SelectedFilter?.ToString() ?? string.Empty}";
        }

        public override void OnResume () 
        {
            base.OnResume ();
            // Replays any auto-refresh-started messages held back while the tab was not visible,
            // so the progress bar restarts, and then empties that queue.
            MessageQueue.ResendAndClearMessages<CallListAutoRefreshStarted>();
        }

        /// <summary>
        /// Clears the progress bar before the base pause logic runs, so a hidden tab leaves no
        /// running bar behind.
        /// </summary>
        public override void OnPause()
        {
            (Activity as MainActivity)?.AutoRefreshProgressBarController?.ClearState();
            base.OnPause();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The saved filters of this list, to add, open or remove.
            if (item.ItemId == Resource.Id.m_filters_maintenance)
            {
                ViewModel.FiltersMaintenceCommand.Execute();
                // Returning true marks the menu event as handled, so it is not passed on.
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Clearing first drops items other fragments or the activity added, so the menu shows
            // only this tab's search menu plus what the base call adds.
            menu.Clear();
            inflater.Inflate(Resource.Menu.general_search_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);

            var searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.actionSearch)) as Android.Support.V7.Widget.SearchView;

            // Every change to the query, including deleted characters, runs SearchCommand with the
            // full current text.
            searchView.QueryTextChange += (e, a) =>
            {
                ViewModel.SearchCommand.Execute(a.NewText);
            };
            // Opening the search box hides the up indicator while the field is expanded.
            searchView.SetOnSearchClickListener(new ViewClickActionWrapper(() =>
            {
                (Activity as MainActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(false);
            }));
            // Closing the search resets the list with an empty query, collapses the view, and
            // turns the up indicator and drawer toggle back on, whatever the device type.
            searchView.Close += (e, a) =>
            {
                ViewModel.SearchCommand.Execute(string.Empty);
                searchView.OnActionViewCollapsed();
                (Activity as MainActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(true);

                (Activity as MainActivity)?.SetActionbarDrawerToggle();
            };
        }
    }
}
