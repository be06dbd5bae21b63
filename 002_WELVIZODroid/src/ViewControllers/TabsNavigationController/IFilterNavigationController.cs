/*
 * Contract that holds a view model, untyped filters and the selected filter index, and receives
 * the view of each inflated filtered-fragment tab.
 */
using Android.Views;
using WELVIZO.Droid.Common.Pager;
using MvvmCross.Droid.Support.V4;

namespace WELVIZO.Droid.ViewControllers.TabsNavigationController
{

    public interface IFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem>
        where TFragment: MvxFragment, ICacheablePagerFragment, new() {
        object Filters { get; set; }
        int SelectedFilterIndex { get; set; }
        TViewModel ViewModel { get; set; }
        void OnFilteredFragmentTabInflated(View inflatedView);        
    }
}
