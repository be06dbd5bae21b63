/*
 * Shows the agents tab as a list of departments inside the main view model's layout, with a
 * toolbar search that feeds the view model. When the view is inflated it sets the toolbar title
 * and wires each bound list row so the department name goes through one shared search-text
 * converter. It also binds that converter's SearchQuery to the view model, so every row is
 * formatted against the current query. On tablets the view model's SelectedFilter is bound to
 * TabTitle, which appends the filter to the toolbar title. The options menu sends typed text to
 * SearchCommand and restores the action bar when the search closes.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Extensions;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tabs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELVIZO.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.LAYOUT_MAIN_LEFT_LEFT_SUBLAYOUT, AddToBackStack = false,
        EnterAnimation = Resource.Animation.in_from_left, ExitAnimation = Resource.Animation.out_to_right)]
    public class AgentsFragment : BaseMvxFragment<AgentsTabViewModel, string>
    {
        /// <summary>
        /// Cached activity content view, looked up once per fragment instance and then reused to
        /// post the toolbar title change.
        /// </summary>
        private View _activityContentView;

        private View progressView;
        private View tabLayout;

        /// <summary>
        /// Backing field for TabTitle.
        /// </summary>
        private string _tabTitle;

        /// <summary>
        /// One converter instance shared by every row binding and by the fragment-level SearchQuery
        /// binding, so all rows format their names against the same query.
        /// </summary>
        private SearchTextValueConverter _searchTextValueConverter = new SearchTextValueConverter();

        /// <summary>
        /// Passes the agents layout to the base class, which inflates it in OnCreateView.
        /// </summary>
        public AgentsFragment() : base(Resource.Layout.fragment_agents)
        {
        }

        public AgentsFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            // Without this flag Android never calls OnCreateOptionsMenu for this fragment, and the
            // search view is never set up.
            HasOptionsMenu = true;

            var mainActivity = Activity as MainActivity;
            if (mainActivity != null)
            {
                if (_activityContentView is null)
                {
                    _activityContentView = mainActivity.FindViewById<View>(Android.Resource.Id.Content);
                }
                // Post queues the title change on the UI thread's message queue instead of setting
                // it during view creation.
                _activityContentView.Post(() => mainActivity.ToolbarTitle = "Agents");
            }

            var agentsListView = inflatedView.FindViewById<MvxRecyclerView>(Resource.Id.BaseRecyclerView);

            progressView = inflatedView.FindViewById(Resource.Id.ProgressView);
            tabLayout = inflatedView.FindViewById(Resource.Id.tabLayout);

            // If the recycler view or its adapter is missing, this is null, the pattern match
            // below fails and neither the row bindings nor the SearchQuery binding are made.
            var myAdapter = agentsListView?.Adapter;

            if (myAdapter is IMvxRecyclerAdapterBindableHolder bindableHolder)
            {
                bindableHolder.MvxViewHolderBound += args =>
                {
                    // Runs each time a row holder is bound, so every bind builds a fresh binding
                    // set for that holder against a LoadableItemViewModel<Department> item.
                    var currentBindingContext = (args.Holder as MvxRecyclerViewHolder).CreateBindingSet<MvxRecyclerViewHolder, LoadableItemViewModel<Department>>();

                    var textView = args.Holder.ItemView.FindViewById<TextView>(Resource.Id.ListItemTextView);

                    // TextFormatted receives the converter's output for Item.Name, computed with
                    // the converter's current SearchQuery.
                    currentBindingContext.Bind(textView)
                    .For(x => x.TextFormatted)
                    .To(x => x.Item.Name)
                    .WithConversion(_searchTextValueConverter);

                    currentBindingContext.Apply();
                };

                // Targets the converter rather than a view: its SearchQuery property follows the
                // view model's SearchQuery.
                var bindingSet = this.CreateBindingSet<AgentsFragment, AgentsTabViewModel>();

                bindingSet.Bind(_searchTextValueConverter)
                .For(x => x.SearchQuery)
                .To(x => x.SearchQuery);

                bindingSet.Apply();
            }

            // The "is true" test also covers a null activity, which skips the binding.
            if (mainActivity?.IsRunningOnTabletDevice() is true)
            {
                var bindingSet = this.CreateBindingSet<AgentsFragment, AgentsTabViewModel>();

                // Each change of SelectedFilter runs the TabTitle setter and so updates the
                // toolbar.
                bindingSet.Bind(this)
                .For(x => x.TabTitle)
                .To(x => x.SelectedFilter);

                bindingSet.Apply();
            }
        }

        public string TabTitle
        {
            get => _tabTitle;
            // Stores the value and posts a toolbar title built from it, for example filter "Sales"
            // gives "Agents - Sales"; does nothing to the toolbar when the host is not a
            // MainActivity.
            set
            {
                _tabTitle = value;

                var activity = Activity;
                var mainActivity = activity as MainActivity;

                if (mainActivity != null)
                {
                    mainActivity.FindViewById<View>(Android.Resource.Id.Content).Post(() => mainActivity.ToolbarTitle = $"Agents - {value}");
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var mainActivity = Activity as MainActivity;

            // On phones the up arrow and home button are enabled; on tablets both are turned off.
            mainActivity?.SupportActionBar?.SetDisplayHomeAsUpEnabled(!mainActivity.IsRunningOnTabletDevice());
            mainActivity?.SupportActionBar?.SetHomeButtonEnabled(!mainActivity.IsRunningOnTabletDevice());
            mainActivity?.SupportActionBar?.SetDisplayShowTitleEnabled(true);

            mainActivity?.SetActionbarDrawerToggle();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Clears the menu first so items already added are not duplicated when main_actions is
            // inflated.
            menu.Clear();
            inflater.Inflate(Resource.Menu.main_actions, menu);

            base.OnCreateOptionsMenu(menu, inflater);

            // The action view of the search item from main_actions, cast to the support
            // SearchView.
            var searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.search)) as Android.Support.V7.Widget.SearchView;

            // An unlimited maximum width lets the expanded search field take all the room the
            // action bar gives it.
            searchView.MaxWidth = int.MaxValue;

            // Every change of the query text, keystroke by keystroke, executes SearchCommand with
            // the new text.
            searchView.QueryTextChange += (e, a) => ViewModel.SearchCommand.Execute(a.NewText);
            // Opening the search hides the up arrow and the title to leave room for the search
            // field.
            searchView.SetOnSearchClickListener(new Extensions.ActionWrappers.ViewClickActionWrapper(() =>
            {
                (Activity as MainActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(false);
                (Activity as MainActivity)?.SupportActionBar?.SetDisplayShowTitleEnabled(false);
            }));

            // Closing the search clears the query by sending an empty string, collapses the view,
            // then restores the up arrow, the title and the drawer toggle.
            searchView.Close += (e, a) =>
            {
                ViewModel.SearchCommand.Execute(string.Empty);
                searchView.OnActionViewCollapsed();

                (Activity as MainActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
                (Activity as MainActivity)?.SupportActionBar?.SetDisplayShowTitleEnabled(true);

                (Activity as MainActivity)?.SetActionbarDrawerToggle();
            };
        }

        /// <summary>
        /// Returns the base observers unchanged; this fragment adds none.
        /// </summary>
        protected override IEnumerable<WELVIZO.Messenging.Observers.Base.IMvxMessageObserver> GetMessageObservers()
                => base.GetMessageObservers().ToList();
    }
}
