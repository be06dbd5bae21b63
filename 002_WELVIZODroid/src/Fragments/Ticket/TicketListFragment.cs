/*
 * Shows the ticket list in MainActivity's fl_content frame, with paging on scroll, search and an
 * add-ticket button in both the list header and the empty view. Inflation wires the empty-view
 * button, a load-more scroll listener and the header handlers. It also sets up per-row bindings
 * that pass each ticket subject through one SearchTextValueConverter, whose SearchQuery follows
 * the view model's RecentSearchWord. GetMessageObservers adds two observers that swap each add
 * button with its progress view. The options menu hosts a search view that feeds the view model's
 * OnSearch and restores the action bar when it closes.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using System;
using Android.Support.V4.View;
using WELVIZO.Droid.Common.Pager;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tickets;
using Android.Widget;
using WELVIZO.Model;
using WELVIZO.Droid.Extensions;
using System.Collections.Generic;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Commands;
using MvvmCross.AdvancedRecyclerView;
using MvvmCross.AdvancedRecyclerView.Adapters.NonExpandable;
using MvvmCross.AdvancedRecyclerView.ViewHolders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Resources;

namespace WELVIZO.Droid.Fragments.Ticket
{
    [Register("com.welvizo.droid.fragments.ticket.TicketListFragment")]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.fl_content)]
    public class TicketListFragment : BaseListFragment<TicketsListViewModel, string, LoadableItemViewModel<Model.ServiceObjects.Tickets.Ticket>, LoadableItemViewModel<Model.ServiceObjects.Tickets.Ticket>>, ICacheablePagerFragment, ITopBarFragment
    {
        /// <summary>
        /// Looked up only once and then reused by later inflations of this fragment.
        /// </summary>
        private View _activityContentView;
        /// <summary>
        /// Looks up the header row at adapter position 0 each time it is called, and returns null
        /// while that row has no view holder.
        /// </summary>
        private Func<View> headerButtonView;
        private Func<View> headerProgressViewProvider;
        private Button emptyViewButton;
        private View emptyViewProgress;

        /// <summary>
        /// A single instance serves every row, so a new SearchQuery changes how each row's subject
        /// is converted from then on.
        /// </summary>
        private readonly SearchTextValueConverter _searchTextValueConverter = new SearchTextValueConverter();

        public TicketListFragment()
            : base(Resource.Layout.fragment_ticket_list)
        {
        }

        public TicketListFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Applies the same action bar setup as SetupTopBar when the view is first created.
            var activity = Activity as MainActivity;
            activity?.SupportActionBar?.SetDisplayHomeAsUpEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetHomeButtonEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            activity?.SetActionbarDrawerToggle();
            // Without this flag Android would never call OnCreateOptionsMenu, and the search item
            // would not appear.
            HasOptionsMenu = true;
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            emptyViewButton = inflatedView.FindViewById<Button>(Resource.Id.btn_empty_view_add_new);
            emptyViewButton.Enabled = true;
            emptyViewButton.SetOnClickListener(
                new ActionBasedOnClickListener(() => ViewModel.AddTicket.Execute()));
            emptyViewButton.Text = UserInterface.AddTicket_Add_new_ticket;
            emptyViewProgress = inflatedView.FindViewById(Resource.Id.rl_empty_view_progress);

            // The base class's RecyclerView has to be an MvxAdvancedNonExpandableRecyclerView; the
            // header and row events below depend on it.
            var recyclerView = RecyclerView as MvxAdvancedNonExpandableRecyclerView;
            // The next page of tickets comes when the list is scrolled to its end.
            recyclerView.AddOnScrollListener(new LoadMoreOnScrollListener(() => ViewModel.LoadMoreCommand.Execute()));

            var activity = Activity as MainActivity;

            if (activity != null)
            {
                if (_activityContentView == null)
                {
                    _activityContentView = activity.FindViewById<View>(Android.Resource.Id.Content);
                }
                _activityContentView.Post(() => activity.ToolbarTitle = "Tickets");
            }
            // Both header lookups are lambdas, so they find whatever view holder currently sits at
            // position 0 rather than one captured now.
            headerProgressViewProvider =
                () => recyclerView.FindViewHolderForAdapterPosition(0)?.ItemView.FindViewById(Resource.Id.fl_add_new_progress);
            headerButtonView =
                () => recyclerView.FindViewHolderForAdapterPosition(0)?.ItemView?.FindViewById(Resource.Id.btn_add_new);
            // On every header bind, the add button is made fully visible (alpha 1) and its
            // progress overlay hidden (alpha 0). This resets whatever state a recycled holder
            // carried.
            recyclerView.MvxHeaderViewHolderBound += (e) =>
            {
                var holder = e.Holder;
                holder.ItemView
                    .FindViewById(Resource.Id.btn_add_new).Alpha = 1f;
                holder.ItemView
                    .FindViewById(Resource.Id.fl_add_new_progress).Alpha = 0f;

                var addTicketButton =
                    e.Holder.ItemView.FindViewById<Button>(Resource.Id.btn_add_new);
                addTicketButton.Text = UserInterface.AddTicket_Add_new_ticket;
                addTicketButton.Enabled = true;
                addTicketButton.SetOnClickListener(new ActionBasedOnClickListener(() =>
                {
                    // With no items, the header button does nothing; the empty-view button calls
                    // AddTicket without this check.
                    if (ViewModel.HasAnyItems)
                    {
                        ViewModel.AddTicket.Execute();
                    }
                }));
            };

            // A new binding set is created each time a row is bound, so the subject text follows
            // the holder's current ticket and the shared search converter.
            recyclerView.NonExpandableAdapter.MvxViewHolderBound += args =>
            {
                var titleText = args.Holder.ItemView.FindViewById<TextView>(Resource.Id.title_text);
                (args.Holder as MvxAdvancedRecyclerViewHolder).CreateBindingSet<MvxAdvancedRecyclerViewHolder, LoadableItemViewModel<Model.ServiceObjects.Tickets.Ticket>>()
                    .Bind(titleText)
                    .For(x => x.TextFormatted).To(x => x.Item.Subject)
                    .WithConversion(_searchTextValueConverter).Apply();
            };

            // Keeps the converter's SearchQuery in step with the view model's RecentSearchWord,
            // which drives how row subjects are converted.
            CreateBindingSet()
                .Bind(_searchTextValueConverter)
                .For(x => x.SearchQuery).To(x => x.RecentSearchWord).Apply();
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            // Base observers are yielded first, and this fragment's two are added after them.
            foreach (var observer in base.GetMessageObservers())
            {
                yield return observer;
            }

            // The provider fields are read when this enumeration runs, so they are null unless
            // OnCreateViewInflated has already assigned them. The empty-view observer instead
            // reads its fields lazily through lambdas. Both observers list
            // TransferToAddTicketAsyncCommandBuilder as their only sender type to process.
            yield return new ReplaceViewOnLongOperationMessageObserver(headerProgressViewProvider, headerButtonView, true)
            {
                SenderTypesThatShouldBeProccesed = new[]
                {
                    typeof(TransferToAddTicketAsyncCommandBuilder)
                }
            };
            yield return new ReplaceViewOnLongOperationMessageObserver(() => emptyViewProgress, () => emptyViewButton, true)
            {
                SenderTypesThatShouldBeProccesed = new[]
                {
                    typeof(TransferToAddTicketAsyncCommandBuilder)
                }
            };
        }

        protected override IMvxTemplateSelector ItemTemplateSelector => null;

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The ticket menu is inflated before the base call, so m_search exists when it is
            // looked up below.
            inflater.Inflate(Resource.Menu.menu_ticket_list, menu);
            base.OnCreateOptionsMenu(menu, inflater);
            var searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.m_search)) as SearchView;
            searchView.QueryTextChange += (e, a) => ViewModel.OnSearch(a.NewText);
            // Expanding the search view hides the up arrow.
            searchView.SetOnSearchClickListener(new ViewClickActionWrapper(
                () => (Activity as MainActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(false)));
            // Closing the search clears the query with an empty string, collapses the view and
            // restores the arrow and drawer toggle by device type.
            searchView.Close += (e, a) =>
            {
                ViewModel.OnSearch(string.Empty);
                searchView.OnActionViewCollapsed();
                (Activity as MainActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(!Activity.IsRunningOnTabletDevice());
                (Activity as MainActivity)?.SetActionbarDrawerToggle();
            };
        }


        /// <summary>
        /// Combines the runtime type name with PagerPosition, so the same fragment type at
        /// positions 0 and 1 gets two different cache tags.
        /// </summary>
        public override string UniqueImmutableCacheTag => GetType().ToString() + PagerPosition;
        public int PagerPosition { get; set; }

        public void SetupTopBar()
        {
            var activity = Activity as MainActivity;
            activity?.SupportActionBar?.SetDisplayHomeAsUpEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetHomeButtonEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            activity?.SetActionbarDrawerToggle();

            // Uses the same fixed "Tickets" title that inflation posts.
            if (activity != null)
                activity.ToolbarTitle = "Tickets";
        }
    }
}
