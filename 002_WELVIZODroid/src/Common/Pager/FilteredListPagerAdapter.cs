/*
 * A fragment pager adapter whose page count, titles and pages come from a filter tab view model.
 * The view model is fetched anew through a provider delegate on every call.
 */
using Android.Support.V4.App;
using MvvmCross.Droid.Support.V4;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using WELVIZO.ViewModels.Tabs.Filter;

namespace WELVIZO.Droid.Common.Pager
{
    [Android.Runtime.Register("welvizo.droid.common.pager.FilteredListPagerAdapter")]
    internal class FilteredListPagerAdapter<TViewModel, TFragment, TFIlterItem>
        : FragmentPagerAdapter
        where TFragment : MvxFragment, ICacheablePagerFragment, new()
        where TViewModel : class, IFilteredListViewModel
    {
        private readonly Func<WELVIZO.ViewModels.Tabs.Filter.BaseFilterTabViewModel<TViewModel, TFIlterItem>> _viewModelProvider;

        /// <summary>
        /// The Android runtime uses this constructor to wrap an existing Java object;
        /// _viewModelProvider stays null on this path.
        /// </summary>
        protected FilteredListPagerAdapter(IntPtr ptr, Android.Runtime.JniHandleOwnership handle)
            : base(ptr, handle)
        {
        }

        public FilteredListPagerAdapter(FragmentManager fm, Func<WELVIZO.ViewModels.Tabs.Filter.BaseFilterTabViewModel<TViewModel, TFIlterItem>> viewModelProvider) : base(fm)
        {
            _viewModelProvider = viewModelProvider;
        }

        public override int Count => _viewModelProvider.Invoke().FiltersCount;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) =>
            new Java.Lang.String(_viewModelProvider.Invoke().Filters[position].Name);

        /// <summary>
        /// FragmentPagerAdapter calls this only when it has no fragment yet for a position. The new
        /// fragment is bound to the filter list at the same index as its title, and gets a null
        /// ViewModel if that list is not an IMvxViewModel.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            var viewModel = _viewModelProvider.Invoke().FilterLists.ElementAt(position);
            var fragment = new TFragment
            {
                ViewModel = viewModel as IMvxViewModel
            };

            return fragment;
        }

        protected string GetTag(int position) => "pager:" + position;
    }
}
