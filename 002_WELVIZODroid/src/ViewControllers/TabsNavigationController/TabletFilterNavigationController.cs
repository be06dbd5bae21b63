/*
 * Tablet version of filter navigation, which shows one fragment at a time in the filter_content
 * container and replaces it when SelectedFilterIndex changes. Each switch builds a new TFragment
 * bound to the filter list view model at that position. Filters is only stored.
 */
using System;
using Android.Support.V4.App;
using WELVIZO.Droid.Common.Pager;
using WELVIZO.ViewModels.Tabs.Filter;
using System.Linq;

namespace WELVIZO.Droid.ViewControllers.TabsNavigationController
{
    public class TabletFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem> : IFilterNavigationController<TViewModel, TFragment, TFilterListViewModel, TFilterItem> where 
        TViewModel : BaseFilterTabViewModel<TFilterListViewModel, TFilterItem> where 
        TFragment : MvvmCross.Droid.Support.V4.MvxFragment, ICacheablePagerFragment, new() where
        TFilterListViewModel : class, IFilteredListViewModel
    {
        private readonly FragmentManager _fragmentManager;

        private int currentIndex;

        public object Filters { get; set; }

        public int SelectedFilterIndex
        {
            get {
                return currentIndex;
            }
            set {
                if (currentIndex != value)
                {
                    currentIndex = value;

                    // An index beyond the current lists is still stored but shows nothing new.
                    // With 3 lists, setting 5 keeps the old fragment until a valid index is set.
                    if (ViewModel.FilterLists.Count() > currentIndex)
                    {
                        ShowFragment(GetItem(currentIndex));
                    }
                }
            }
        }

        public TViewModel ViewModel { get; set; }

        public TabletFilterNavigationController(FragmentManager fragmentManager)
        {
            _fragmentManager = fragmentManager;
        }

        public void OnFilteredFragmentTabInflated(Android.Views.View inflatedView)
        {
            // Shows the first list without touching currentIndex, which already starts at 0.
            var initialFragment = GetItem(0);
            ShowFragment(initialFragment);
        }

        private void ShowFragment(Android.Support.V4.App.Fragment fragment)
        {
            _fragmentManager.BeginTransaction().Replace(Resource.Id.filter_content, fragment).Commit();
        }

        private Android.Support.V4.App.Fragment GetItem(int position)
        {
            var viewModel = ViewModel.FilterLists.ElementAt(position);
            // A filter list view model that isn't an IMvxViewModel leaves the fragment's ViewModel
            // null.
            TFragment fragment = new TFragment
            {
                ViewModel = viewModel as MvvmCross.ViewModels.IMvxViewModel
            };
            return fragment;
        }
    }
}
