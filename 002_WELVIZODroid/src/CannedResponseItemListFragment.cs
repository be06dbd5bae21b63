/*
 * Shows the items of one canned-response set as a searchable list, bound to a
 * CannedResponseSetContentViewModel. When the view is inflated, it binds the set name to the
 * toolbar title and the view model's recent search word to a shared SearchTextValueConverter. It
 * then hooks the adapter so each row's title and message pass through that converter. The search
 * view in the options menu sends each query change, and the cleared query on close, to
 * ViewModel.OnSearch. The up button is routed to the activity's back handling.
 */
using System;
using System.Linq.Expressions;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Fragments;
using WELVIZO.Droid.Fragments.Search;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Converters;
using Com.Nostra13.Universalimageloader.Core;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Plugin.CurrentActivity;
using SupportFragment = Android.Support.V4.App.Fragment;
using Android.App;
using Android.Support.V7.App;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace WELVIZO.Droid
{
    [Register ("com.lorderio.fragments.CannedResponse.CannedResponseItemListFragment")]
    [MvxFragmentPresentation (typeof (CannedResponseStubViewModel), Resource.Id.content_frame, true, popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
    public class CannedResponseItemListFragment : BaseSearchListFragment<CannedResponseSetContentNavigationData, CannedResponseItem, CannedResponseItem, CannedResponseSetContentViewModel>, ITopBarFragment
    {
        /// <summary>
        /// One converter instance is shared by every row binding, so updating its SearchQuery
        /// through the fragment binding affects how every row's title and message are formatted.
        /// </summary>
        private SearchTextValueConverter _searchTextValueConverter = new SearchTextValueConverter();

        public CannedResponseItemListFragment ()
            : base (Resource.Layout.fragment_chat_canned_responses_item_list)
        {
        }

        public CannedResponseItemListFragment(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }
        
        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated (inflatedView, savedInstanceState);

            var mainActivity = Activity as MainActivity;
            // The up arrow and home button are enabled only when MainActivity reports a non-tablet
            // device; on a tablet both are turned off.
            mainActivity?.SupportActionBar?.SetDisplayHomeAsUpEnabled(!mainActivity.IsRunningOnTabletDevice());
            mainActivity?.SupportActionBar?.SetHomeButtonEnabled(!mainActivity.IsRunningOnTabletDevice());
            mainActivity?.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            mainActivity?.SetActionbarDrawerToggle();

            // The cast result is used without a null check, so the base list fragment must supply
            // an adapter that implements IMvxRecyclerAdapterBindableHolder before this runs.
            var recyclerViewAdapter = RecyclerView.GetAdapter () as IMvxRecyclerAdapterBindableHolder;
            recyclerViewAdapter.MvxViewHolderBound += HandleMvxViewHolderBound;

            var set = this.CreateBindingSet<CannedResponseItemListFragment, CannedResponseSetContentViewModel>();
            // Binding Title to SetName writes the set name through the Title property into the
            // hosting CannedResponseActivity's toolbar.
            set.Bind (this).For (x => x.Title).To (x => x.SetName);
            set.Bind (_searchTextValueConverter).For (x => x.SearchQuery).To (x => x.RecentSearchWord);
            set.Apply ();
        }

        /// <summary>
        /// Holds no state of its own: both the getter and the setter forward to ToolbarTitle of the
        /// hosting activity, cast to CannedResponseActivity.
        /// </summary>
        public string Title { 
            get { 
                return (Activity as CannedResponseActivity).ToolbarTitle;
            } set {
                (Activity as CannedResponseActivity).ToolbarTitle = value;
            }
        }
        
        protected override IMvxTemplateSelector ItemTemplateSelector  {
            // A new selector instance is returned on each read of the property.
            get { return new CannedResponseTemplateSelector(); }
        }

        protected override int MenuId {
            get { return Resource.Menu.menu_search_generic_recyclerview;  }
        }

        public override string UniqueImmutableCacheTag {
            // Returns the runtime type's full name, so every instance of this fragment class
            // shares the same tag.
            get { return GetType().ToString(); }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Clearing the menu first drops items that were already in it, so only what the base
            // call inflates, plus the search handlers set below, remain.
            menu.Clear();
            base.OnCreateOptionsMenu(menu, inflater);

            var menuItem = menu.FindItem(Resource.Id.menu_search_recview_view_search);
            // The action view is cast to the support SearchView, which the menu resource must
            // provide for the handlers below to attach.
            var searchView = MenuItemCompat.GetActionView(menuItem) as Android.Support.V7.Widget.SearchView;

            searchView.QueryTextChange += (e, a) =>
            {
                ViewModel.OnSearch(a.NewText);
            };

            // Closing the search runs OnSearch with an empty string, then collapses the action
            // view so the list and the search field return to their unfiltered state together.
            searchView.Close += (e, a) =>
            {
                ViewModel.OnSearch(string.Empty);
                searchView.OnActionViewCollapsed();
            };
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            // Returning true consumes the up-button press after handing it to the activity's back
            // handling, so the base does not act on it as well.
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                Activity.OnBackPressed ();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Unlike OnCreateViewInflated, this enables the up arrow and home button on every device,
        /// and it copies SetName into MainActivity's title only when the host is MainActivity.
        /// </summary>
        public void SetupTopBar()
        {
            var mainActivity = Activity as MainActivity;
            mainActivity?.SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
            mainActivity?.SupportActionBar?.SetHomeButtonEnabled(true);
            mainActivity?.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            mainActivity?.SetActionbarDrawerToggle();

            if (mainActivity != null)
            {
                mainActivity.ToolbarTitle = ViewModel.SetName;
            }
        }

        /// <summary>
        /// Runs each time the adapter binds a row, creating a binding set on that holder with the
        /// row's CannedResponseItem as its context. The set maps Title and Message to the two text
        /// views as formatted text through the shared search converter.
        /// </summary>
        private void HandleMvxViewHolderBound(MvxViewHolderBoundEventArgs args)
        {
            var dataContext = args.DataContext;

            var cannedResponseContentView = args.Holder.ItemView.FindViewById<TextView> (Resource.Id.cannedResponses_messageName);
            var cannedResponseSubText = args.Holder.ItemView.FindViewById<TextView> (Resource.Id.cannedResponses_messageText);

            var set = (args.Holder as MvxRecyclerViewHolder).CreateBindingSet<MvxRecyclerViewHolder, CannedResponseItem> ();
            set.Bind (cannedResponseContentView).For (x => x.TextFormatted).To (x => x.Title).WithConversion (_searchTextValueConverter);
            set.Bind (cannedResponseSubText).For (x => x.TextFormatted).To (x => x.Message).WithConversion (_searchTextValueConverter);
            set.Apply ();
        }
    }
}
