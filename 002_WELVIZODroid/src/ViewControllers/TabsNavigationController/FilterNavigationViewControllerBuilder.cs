/*
 * Chooses the filter navigation controller for the device. Tablets get one that swaps a single
 * fragment in a container, and phones get one built on tabs and a ViewPager. Both receive the
 * child fragment manager. The new() constraint on the fragment type lets code create fragments of
 * that type directly.
 */
using Android.App;
using Android.Support.V4.App;
using WELVIZO.Droid.Extensions;

namespace WELVIZO.Droid.ViewControllers.TabsNavigationController
{
    public class FilterNavigationViewControllerBuilder<TViewModel, TFragment, TFilterListViewModel, TFilterItem> where
        TViewModel : WELVIZO.ViewModels.Tabs.Filter.BaseFilterTabViewModel<TFilterListViewModel, TFilterItem> where
        TFragment : MvvmCross.Droid.Support.V4.MvxFragment, Common.Pager.ICacheablePagerFragment, new() where
        TFilterListViewModel : class, WELVIZO.ViewModels.Tabs.Filter.IFilteredListViewModel
    {
        public IFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem> BuildFilterNavigationController(Activity activity, Android.Support.V4.App.FragmentManager childFragmentManager)
        {
            if (activity.IsRunningOnTabletDevice())
            {
                return new TabletFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem>(childFragmentManager);
            }

            return new PhoneFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem>(childFragmentManager);
        }
    }
}
