/*
 * Searchable list fragments share this base, which turns on the options menu and inflates the menu
 * a subclass names. On view creation it binds a search-text converter and a result counter to the
 * view model's latest search. Each new result count hides the progress overlay and, while a search
 * is active, shows the empty view only when nothing was found.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.ViewModels.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
namespace WELVIZO.Droid.Fragments.Search
{
    [Register("com.melnetra.welvizo.fragments.search.BaseSearchListFragment")]
    public abstract class BaseSearchListFragment<TInitParams, TApiDataModel, TDataModel, TViewModel> : BaseListFragment<TViewModel, TInitParams,TApiDataModel,TDataModel> 
        where TInitParams : class
        where TViewModel : AbstractBaseSearchListViewModel<TInitParams, TApiDataModel, TDataModel>
    {
        private FrameLayout _progressView;

        /// <summary>
        /// Menu resource each subclass supplies; it is inflated into the options menu.
        /// </summary>
        protected abstract int MenuId { get; }
       
        
        /// <summary>
        /// Used as a binding target only: the getter always returns 0, and each set just updates
        /// the views.
        /// </summary>
        public int FoundCount
        {
            get => default(int);
            set
            {
                if(ViewModel.IsSearching)
                {
                    // For example, a count of 0 during a search makes the empty view opaque, and 5
                    // makes it transparent. Outside a search, its alpha is left as it was.
                    EmptyView.Alpha = (value == 0 ? 1 : 0);
                }

                // Runs for every count, whether or not a search is active.
                HideProgress();
            }
        }

        private void ShowProgress()
        {
            _progressView.Alpha = 1;
        }

        private void HideProgress()
        {
            _progressView.Alpha = 0;
        }

        /// <summary>
        /// Exposed to subclasses so their row bindings can share the instance whose SearchQuery
        /// follows RecentSearchWord.
        /// </summary>
        protected SearchTextValueConverter SearchTextValueConverter { get; private set; } = new SearchTextValueConverter();

        public BaseSearchListFragment(int layoutId) : base(layoutId)
        {
        }
        public BaseSearchListFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            // Without this, OnCreateOptionsMenu below is not called.
            HasOptionsMenu = true;
            // Looked up before the bindings are applied, because the FoundCount setter writes this
            // view's alpha.
            _progressView = inflatedView.FindViewById<FrameLayout>(Resource.Id.progress_view);

            var set = this.CreateBindingSet<BaseSearchListFragment<TInitParams, TApiDataModel, TDataModel, TViewModel>, TViewModel>();
            set.Bind(SearchTextValueConverter)
                .For(x => x.SearchQuery)
                .To(x => x.RecentSearchWord);
            set.Bind(this)
                .For(x => x.FoundCount)
                .To(x => x.RecentSearchResultCount);
            set.Apply();
        }
       
        
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The base menu method is not called, so only the subclass's menu items are inflated
            // here.
            inflater.Inflate(MenuId, menu);
        }

        private void SetSearchViewToolbar(IMenu menu, bool isSearchOpened)
        {
            var setVisible = (isSearchOpened && ShouldShowHomeUpOnClose) || !ShouldHideHomeUpWhenExpanded;

            (Activity as AppCompatActivity)?.SupportActionBar?.SetDisplayShowHomeEnabled(setVisible);
            (Activity as AppCompatActivity)?.SupportActionBar?.SetDisplayHomeAsUpEnabled(setVisible);

            if (menu != null)
                menu.FindItem(Resource.Id.action_edit)?.SetVisible(isSearchOpened);
        }
        protected virtual bool ShouldHideHomeUpWhenExpanded => true;

        protected virtual bool ShouldStartWithExpandedSearchView => false;
        
        protected virtual bool ShouldShowHomeUpOnClose => true;
    }
}
