/*
 * Phone version of filter navigation, where each filter list is a page in a ViewPager with a
 * TabLayout strip above it. OnFilteredFragmentTabInflated creates the pager, so until it runs,
 * setting SelectedFilterIndex or Filters changes no view. The view model holds the selected index
 * and is updated whenever a page is selected.
 */
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using WELVIZO.Droid.Common.Pager;
using WELVIZO.ViewModels.Tabs.Filter;

namespace WELVIZO.Droid.ViewControllers.TabsNavigationController
{
    public class PhoneFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem> : IFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem> where 
        TViewModel : BaseFilterTabViewModel<TFilterListViewModel, TFilterItem> where 
        TFragment : MvvmCross.Droid.Support.V4.MvxFragment, ICacheablePagerFragment, new() where
        TFilterListViewModel : class, IFilteredListViewModel
    {
        private readonly FragmentManager _childFragmentManager;
        private TabLayout tabLayout;
        private ViewPager viewPager;
        private object _filters;

        public int SelectedFilterIndex
        {
            // Reads the view model's index, or 0 when no view model is set.
            get => (ViewModel as BaseFilterTabViewModel<TFilterListViewModel, TFilterItem>)?.SelectedFilterIndex ?? 0;
            set => viewPager?.SetCurrentItem(value, true);
        }

        public TViewModel ViewModel { get; set; }

        public PhoneFilterNavigationController(FragmentManager childFragmentManager)
        {
            _childFragmentManager = childFragmentManager;
        }

        public void OnFilteredFragmentTabInflated(View inflatedView)
        {
            tabLayout = inflatedView.FindViewById<TabLayout>(Resource.Id.filter_tabs);
            viewPager = inflatedView.FindViewById<ViewPager>(Resource.Id.filter_pager);

            // The adapter gets a lambda rather than the view model, so it reads whatever ViewModel
            // is set at the moment it asks.
            viewPager.Adapter = new Common.Pager.FilteredListPagerAdapter<TFilterListViewModel, TFragment, TFilterItem>(_childFragmentManager, () => ViewModel);
            tabLayout.SetupWithViewPager(viewPager, true);
            // Swiping, tapping a tab or setting SelectedFilterIndex all write the new position
            // back to the view model.
            viewPager.PageSelected += (e,a) => ViewModel.SelectedFilterIndex = a.Position;
        }

        public object Filters
        {
            get
            {
                return _filters;
            }
            set
            {
                _filters = value;
                // Rebuilds the pages when the filters change, and does nothing before inflation.
                viewPager?.Adapter?.NotifyDataSetChanged();
            }
        }
    }
}
