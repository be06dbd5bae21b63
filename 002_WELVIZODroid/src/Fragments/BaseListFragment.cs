/*
 * Base for list screens whose view model is an AbstractBaseListViewModel. After BaseMvxFragment
 * inflates the layout, it finds the recycler view, applies the subclass's template selector, tints
 * the progress bar, stores the empty view and wires pull-to-refresh to the view model's
 * RefreshCommand. It also registers a PullToRefreshObserver that reads the refresh layout through
 * a lambda. BaseMvxFragment calls OnCreateViewInflated before GetMessageObservers, so the refresh
 * layout is already found when the observer is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Baoyz.Widget;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Services;
using WELVIZO.ViewModels.Base;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using XamarinBindings.MaterialProgressBar;

namespace WELVIZO.Droid.Fragments
{
    /// <summary>
    /// Gives the Java peer a fixed class name.
    /// </summary>
    [Register("com.welvizo.droid.fragments.BaseListFragment")]
    public abstract class BaseListFragment<TViewModel, TInitParams, TApiModel, TDataModel> : BaseMvxFragment<TViewModel, TInitParams>
        where TViewModel : AbstractBaseListViewModel<TInitParams, TApiModel, TDataModel>
        where TInitParams : class
    {
        /// <summary>
        /// For subclasses with their own layout; that layout must still contain BaseRecyclerView,
        /// BaseProgressBar, emptyViewLinearLayout and ContentRefreshLayout.
        /// </summary>
        protected BaseListFragment(int layoutId) : base(layoutId)
        { }

        protected BaseListFragment() : base(Resource.Layout.fragment_base_list)
        { }

        protected BaseListFragment(IntPtr javaReference,
            Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            var observersList = base.GetMessageObservers().ToList();

            // The lambda reads _contentView at the time the observer calls it, not when the
            // observer is created.
            observersList.Add(new PullToRefreshObserver(() => this._contentView));

            return observersList;
        }

        /// <summary>
        /// A null selector leaves the recycler view's own template selection in place.
        /// </summary>
        protected abstract IMvxTemplateSelector ItemTemplateSelector { get; }

        public RecyclerView RecyclerView { get; private set; }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            RecyclerView = inflatedView.FindViewById<RecyclerView>(Resource.Id.BaseRecyclerView);
            // Tells the RecyclerView that adapter changes do not change its own size, so it can
            // skip a full relayout.
            RecyclerView.HasFixedSize = true;

            if (RecyclerView is MvxRecyclerView && this.ItemTemplateSelector != null)
            {
                (this.RecyclerView as MvxRecyclerView).ItemTemplateSelector = this.ItemTemplateSelector;
            }

            var progressBar = inflatedView.FindViewById<ProgressBar>(Resource.Id.BaseProgressBar);
            // SrcIn keeps the drawable's shape and alpha but paints it in the app's green.
            progressBar.IndeterminateDrawable = new IndeterminateProgressDrawable(Activity);
            progressBar.IndeterminateDrawable.SetColorFilter(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.welvizo_green)), Android.Graphics.PorterDuff.Mode.SrcIn);

            // Exposed to subclasses to show or hide when the list has no items.
            EmptyView = inflatedView.FindViewById<View>(Resource.Id.emptyViewLinearLayout);

            _contentView = inflatedView.FindViewById<PullRefreshLayout>(Resource.Id.ContentRefreshLayout);
            // Pull-to-refresh runs the view model's RefreshCommand.
            _contentView.Refresh += (e, a) => ViewModel.RefreshCommand.Execute();
        }

        private PullRefreshLayout _contentView;

        protected View EmptyView;
    }
}
