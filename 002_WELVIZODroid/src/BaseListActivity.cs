/*
 * Sets up the shared list screen for activities backed by a list view model. OnCreateView finds
 * the root layout and configures its RecyclerView with a vertical linear layout manager and the
 * subclass's template selector. It tints the progress bar with the accent color, stores the empty
 * view and the pull-refresh layout, and routes the pull gesture to the view model's
 * RefreshCommand. GetMessageObservers adds a pull-to-refresh observer to the base set, and
 * ScrollListener only takes effect once OnCreateView has assigned RecyclerView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Baoyz.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.ViewModels.Base;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using XamarinBindings.MaterialProgressBar;

namespace WELVIZO.Droid
{
    [Register("com.melnetra.welvizo.activities.base.BaseListActivity")]
    public abstract class BaseListActivity<TViewModel, TInitParams, TApiModel, TDataModel> : BaseApplicationMvxActivity<TViewModel, TInitParams>
        where TViewModel : AbstractBaseListViewModel<TInitParams, TApiModel, TDataModel>
        where TInitParams : class
    {
        private View progressView;
        private View emptyView;
        private PullRefreshLayout contentView;
        private RecyclerView.OnScrollListener _scrollListener;

        protected BaseListActivity()
        {
        }

        protected BaseListActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RecyclerView RecyclerView { get; private set; }

        protected abstract IMvxTemplateSelector ItemTemplateSelector { get; }

        public RecyclerView.OnScrollListener ScrollListener
        {
            get { return _scrollListener; }
            // Before OnCreateView assigns RecyclerView, an assignment is ignored and the field
            // keeps its old value. Afterwards the previous listener is detached before the new one
            // is attached, so only one listener set through this property is registered at a time,
            // and assigning null just detaches the current one.
            set
            {
                if (RecyclerView == null)
                    return;

                if (_scrollListener != null)
                    RecyclerView.RemoveOnScrollListener(_scrollListener);

                _scrollListener = value;
                if (_scrollListener != null)
                    RecyclerView.AddOnScrollListener(_scrollListener);
            }
        }

        protected override void OnCreateView(Bundle bundle)
        {
            var relativeLayout = FindViewById<View>(LayoutRootId);

            RecyclerView = relativeLayout.FindViewById<RecyclerView>(Resource.Id.list);
            // Tells RecyclerView that changes to the adapter's content do not change the
            // RecyclerView's own size, which lets it skip some layout passes.
            RecyclerView.HasFixedSize = true;

            RecyclerView.SetLayoutManager(new LinearLayoutManager(this));

            // Only an MvxRecyclerView accepts a template selector; a plain RecyclerView keeps
            // whatever item views its adapter gives it.
            if (RecyclerView is MvxRecyclerView mvxRecyclerView)
                mvxRecyclerView.ItemTemplateSelector = ItemTemplateSelector;

            var progressView = relativeLayout.FindViewById<ProgressBar>(Resource.Id.list_progress_bar);
            progressView.IndeterminateDrawable = new IndeterminateProgressDrawable(this);
            progressView.IndeterminateDrawable.SetColorFilter(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.accent)), Android.Graphics.PorterDuff.Mode.SrcIn);
            this.progressView = progressView;

            this.emptyView = relativeLayout.FindViewById<View>(Resource.Id.list_empty);
            this.contentView = relativeLayout.FindViewById<PullRefreshLayout>(Resource.Id.swipe_container);

            // The pull gesture only runs the view model's command; ending the refresh happens
            // elsewhere.
            this.contentView.Refresh += (e, a) =>
            {
                ViewModel.RefreshCommand.Execute();
            };
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            var observers = base.GetMessageObservers().ToList();
            // The lambda reads contentView each time the observer asks for it, so it sees the
            // layout assigned in OnCreateView rather than the null it holds before then.
            observers.Add(new PullToRefreshObserver(() => contentView));
            return observers;
        }
    }
}
