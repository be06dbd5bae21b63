/*
 * Shows canned response sets as a searchable list in which each row is a CannedResponseItemGroup
 * wrapping either a set or one item of a set's content. After inflation the fragment sets up the
 * host's action bar and binds Title, the recent search word and item clicks to the view model.
 * Each time a row is bound, the holder's data context is switched to the wrapped object and its
 * text views are bound through a converter that formats text against the search query. Text typed
 * into the options menu's search view goes to OnSearch, and closing the view resets the search.
 * Title and SetupTopBar write to MainActivity on tablets and to CannedResponseActivity otherwise.
 */
using System;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Fragments;
using WELVIZO.Droid.Fragments.Search;
using WELVIZO.Model;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ActivityExtensions = WELVIZO.Droid.Extensions.ActivityExtensions;
using SearchView = Android.Support.V7.Widget.SearchView;
#pragma warning disable 618

namespace WELVIZO.Droid
{
    [Register("com.lorderio.fragments.CannedResponse.CannedResponseSetListFragment")]
    [MvxFragmentPresentation(typeof(CannedResponseStubViewModel), Resource.Id.content_frame, true)]
    public class CannedResponseSetListFragment : BaseSearchListFragment<CannedResponseSetListNavigationData, CannedResponseItemGroup, CannedResponseItemGroup, CannedResponseSetsListViewModel>, ITopBarFragment
    {
        /// <summary>
        /// A single instance is shared by the binding that feeds it SearchQuery and by every row
        /// binding, so all rows format against the same current search word.
        /// </summary>
        SearchTextValueConverter _searchTextValueConverter = new SearchTextValueConverter();
        public CannedResponseSetListFragment() : base(Resource.Layout.fragment_simple_list)
        {
        }

        public CannedResponseSetListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            if (Activity is CannedResponseActivity cannedResponseActivity)
            {
                // On phones the Up and home buttons are shown; on tablets they are hidden.
                cannedResponseActivity.SupportActionBar?.SetDisplayHomeAsUpEnabled(!Activity.IsRunningOnTabletDevice());
                cannedResponseActivity.SupportActionBar?.SetHomeButtonEnabled(!Activity.IsRunningOnTabletDevice());
                cannedResponseActivity.SupportActionBar?.SetDisplayShowTitleEnabled(false);
                cannedResponseActivity?.SetActionbarDrawerToggle();
            }

            var bindingSet = this.CreateBindingSet<CannedResponseSetListFragment, CannedResponseSetsListViewModel>();

            bindingSet.Bind(this).For(x => x.Title).To(x => x.SetName);
            // Pushes the view model's RecentSearchWord into the converter, which the row bindings
            // below then use when formatting text.
            bindingSet.Bind(_searchTextValueConverter).For(x => x.SearchQuery).To(x => x.RecentSearchWord);
            bindingSet.Bind(RecyclerView as MvxRecyclerView).For(x => x.ItemClick).To(x => x.ItemSelected);
            bindingSet.Apply();

            (RecyclerView.GetAdapter() as IMvxRecyclerAdapterBindableHolder).MvxViewHolderBound += args =>
            {
                // Runs on every row bind, including when a holder is reused; rows whose data is
                // not a CannedResponseItemGroup keep their default binding.
                if (args.DataContext is CannedResponseItemGroup cannedResponseSet)
                {
                    // The holder is rebound to the wrapped SetContent or Set rather than the
                    // group, so the per-row bindings below target those types' properties.
                    var dataContext = cannedResponseSet.IsSetContent
                        ? (object)cannedResponseSet.SetContent
                        : cannedResponseSet.Set;

                    var holder = args.Holder as MvxRecyclerViewHolder;
                    holder.DataContext = dataContext;

                    if (cannedResponseSet.IsSetContent)
                    {
                        var item = cannedResponseSet.SetContent;
                        // While an item is loading, its content is hidden and the progress bar is
                        // shown; once loaded, the two opacities swap.
                        args.Holder.ItemView.FindViewById(Resource.Id.includedLayout).Alpha = item.IsLoading ? 0 : 1;
                        var progressBar = args.Holder.ItemView.FindViewById<ProgressBar>(Resource.Id.progressCircular);
                        // A fresh tinted drawable is created on every bind, including when a
                        // holder is recycled.
                        progressBar.IndeterminateDrawable = new XamarinBindings.MaterialProgressBar.IndeterminateProgressDrawable(Activity);
                        progressBar.IndeterminateDrawable.SetColorFilter(new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.accent)), Android.Graphics.PorterDuff.Mode.SrcIn);
                        progressBar.Alpha = item.IsLoading ? 1 : 0;
                        var cannedResponseMessageTextView = args.Holder.ItemView.FindViewById<TextView>(Resource.Id.cannedResponseMessage);
                        // Binds the message text to Item.Name of the loadable wrapper and
                        // highlights it through the shared converter.
                        var holderBindingSet = holder.CreateBindingSet<MvxRecyclerViewHolder, LoadableItemViewModel<CannedResponseSetItem>>();
                        holderBindingSet.Bind(cannedResponseMessageTextView).For(x => x.TextFormatted).To(x => x.Item.Name)
                            .WithConversion(_searchTextValueConverter);
                        holderBindingSet.Apply();
                    }
                    else
                    {
                        var set = cannedResponseSet.Set;
                        var cannedTitleTextView = args.Holder.ItemView.FindViewById<TextView>(Resource.Id.cannedSetTitle);
                        var cannedSetMessageTextView = args.Holder.ItemView.FindViewById<TextView>(Resource.Id.cannedSetMessage);
                        var holderBindingSet = holder.CreateBindingSet<MvxRecyclerViewHolder, CannedResponseItem>();
                        holderBindingSet.Bind(cannedTitleTextView).For(x => x.TextFormatted).To(x => x.Title)
                                   .WithConversion(_searchTextValueConverter);
                        holderBindingSet.Bind(cannedSetMessageTextView).For(x => x.TextFormatted).To(x => x.Message)
                            .WithConversion(_searchTextValueConverter);
                        holderBindingSet.Apply();
                    }
                }
            };
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Removes any items already in the menu before the base class handles it.
            menu.Clear();
            base.OnCreateOptionsMenu(menu, inflater);

            var searchMenu = menu.FindItem(Resource.Id.searchMenuItem);
            // The cast yields null if the search item's action view is not this SearchView type.
            SearchView searchView = Android.Support.V4.View.MenuItemCompat.GetActionView(searchMenu) as SearchView;

            // Each change to the query text, one keystroke at a time, triggers a new search.
            searchView.QueryTextChange += (e, a) =>
            {
                ViewModel.OnSearch(a.NewText);
            };

            // Closing the search view clears the search with an empty query and collapses the
            // view.
            searchView.Close += (e, a) =>
            {
                ViewModel.OnSearch(string.Empty);
                searchView.OnActionViewCollapsed();
            };
        }

        public string Title
        {
            // The tablet check decides which activity type is cast to; a host of any other type
            // makes the cast null.
            get => Activity.IsRunningOnTabletDevice() ? (Activity as MainActivity).ToolbarTitle : (Activity as CannedResponseActivity).ToolbarTitle;
            set
            {
                if (Activity.IsRunningOnTabletDevice())
                    (Activity as MainActivity).ToolbarTitle = value;
                else
                    (Activity as CannedResponseActivity).ToolbarTitle = value;
            }
        }

        /// <summary>
        /// Every read creates a new selector instance.
        /// </summary>
        protected override IMvxTemplateSelector ItemTemplateSelector => new CannedResponseTemplateSelector();

        protected override int MenuId => Resource.Menu.search_menu;

        public override string UniqueImmutableCacheTag
        {
            // Uses the fragment's full type name, so every instance of this fragment shares one
            // cache tag.
            get => this.GetType().ToString();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's home/Up button acts like the back button.
                case Android.Resource.Id.Home:
                    Activity.OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Acts only when the host is MainActivity: it shows the Up button and title and copies the
        /// view model's SetName into the toolbar.
        /// </summary>
        public void SetupTopBar()
        {
            if (Activity is MainActivity mainActivity)
            {
                mainActivity.SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
                mainActivity.SupportActionBar?.SetHomeButtonEnabled(true);
                mainActivity.SupportActionBar?.SetDisplayShowTitleEnabled(true);
                mainActivity?.SetActionbarDrawerToggle();
                mainActivity.ToolbarTitle = ViewModel.SetName;
            }
        }
    }

}
