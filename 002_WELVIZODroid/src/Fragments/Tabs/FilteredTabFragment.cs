/*
 * Hosts a filter-driven tab screen inside MainActivity. Once the layout is inflated, it posts the
 * subclass Title to the toolbar. It then builds a filter navigation controller on the child
 * fragment manager, gives it the view model and the inflated view, and binds the controller's
 * Filters and SelectedFilterIndex to the view model's. The filter menu item runs
 * PickFilterCommand, and SetupTopBar reapplies the action bar, drawer toggle and title from
 * GetCurrentTitle.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Pager;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.ViewControllers.TabsNavigationController;
using WELVIZO.ViewModels.Tabs.Filter;
using MvvmCross.Droid.Support.V4;
using System;
using WELVIZO.Resources;
using MvvmCross.Binding.BindingContext;

namespace WELVIZO.Droid.Fragments.Tabs
{
    [Register("com.melnetra.lorderio.fragments.tabs.FilteredTabFragment")]
    public abstract class FilteredTabFragment<TViewModel, TFragment, TFilterListViewModel, TFilterItem> : BaseMvxFragment<TViewModel, string>, ITopBarFragment
        where TViewModel : BaseFilterTabViewModel<TFilterListViewModel, TFilterItem>
        where TFragment : MvxFragment, ICacheablePagerFragment, new()
        where TFilterListViewModel : class, IFilteredListViewModel
    {
        /// <summary>
        /// Supplied by each subclass; a null value is posted to the toolbar as an empty string.
        /// </summary>
        protected abstract string Title { get; }
        private TabLayout tabLayout;

        private ViewPager viewPager;

        /// <summary>
        /// Refreshed on every inflation while hosted by MainActivity; otherwise it keeps its
        /// previous value, null at first.
        /// </summary>
        protected View ActivityContentView { get; private set; }

        public FilteredTabFragment()
            : base(Resource.Layout.fragment_tabs_filtered)
        {
        }

        /// <summary>
        /// Lets a subclass inflate its own layout instead of fragment_tabs_filtered.
        /// </summary>
        public FilteredTabFragment(int layoutId)
            : base(layoutId)
        {
        }

        /// <summary>
        /// Used by the Android runtime to wrap an existing Java instance of this fragment.
        /// </summary>
        public FilteredTabFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            var mainActivity = Activity as MainActivity;

            if (mainActivity != null)
            {
                // Looked up on each inflation, since a retained fragment may come back in a new
                // activity.
                ActivityContentView = mainActivity.FindViewById<View>(Android.Resource.Id.Content);
                // Posting to the content view delays the title change until the UI thread handles
                // the queued message, after this inflation has returned.
                ActivityContentView.Post(() => mainActivity.ToolbarTitle = Title ?? string.Empty);
            }

            // The controller gets ChildFragmentManager, so any fragments it adds are nested under
            // this fragment rather than the activity.
            var navigationController = new FilterNavigationViewControllerBuilder<TViewModel, TFragment, TFilterListViewModel, TFilterItem>()
                .BuildFilterNavigationController(Activity, ChildFragmentManager);
            navigationController.ViewModel = ViewModel;
            navigationController.OnFilteredFragmentTabInflated(inflatedView);
            // Two separate binding sets tie the controller's properties to the view model's
            // properties of the same names.
            CreateBindingSet().Bind(navigationController).For(x => x.SelectedFilterIndex).To(x => x.SelectedFilterIndex)
                .Apply();
            CreateBindingSet().Bind(navigationController).For(x => x.Filters).To(x => x.Filters).Apply();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Returning true marks the filter item as handled, so the base class never sees it.
            if (item.ItemId == Resource.Id.m_filter)
            {
                ViewModel.PickFilterCommand.Execute();

                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public void SetupTopBar()
        {
            var activity = Activity as MainActivity;
            // On tablets the up arrow and home button are turned off; on phones they are turned
            // on.
            activity?.SupportActionBar?.SetDisplayHomeAsUpEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetHomeButtonEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetDisplayShowTitleEnabled(true);
            activity?.SetActionbarDrawerToggle();

            // The title goes through GetCurrentTitle here, so an override can change it, while
            // inflation always posts Title.
            if (activity != null)
                activity.ToolbarTitle = GetCurrentTitle();
        }

        protected virtual string GetCurrentTitle()
        {
            return Title;
        }
    }
}
