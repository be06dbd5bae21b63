/*
 * Shows a paged list of call log items, with an add-callback button both in the list header and in
 * the empty-list view. After inflation the fragment keeps the empty-view controls and makes
 * delegates that find the header's button and progress view. Once the view exists it wires header
 * binding, per-row bindings and scroll-based paging. One SearchTextValueConverter instance follows
 * the view model's recent search word and is reused by every row's title and subtitle bindings.
 * Message observers swap each button for its progress view while the add-call-log command runs.
 */
using System;
using System.Collections.Generic;

using Android.Content.Res;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using WELVIZO.Commands;
using WELVIZO.Droid.Common.Pager;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Resources;
using WELVIZO.ValueConverters.CallLogsRelated;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tabs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace WELVIZO.Droid.Fragments.CallLogs
{
    /// <summary>
    /// Call log list fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false, IsCacheableFragment = false)]
    [global::Android.Runtime.Register("com.melnetra.lorderio.fragments.calllogs.CallLogsListFragment")]
    public class CallLogListFragment : BaseListFragment<CallLogsListViewModel, string, LoadableItemViewModel<CallLog>, LoadableItemViewModel<CallLog>>, ICacheablePagerFragment
    {
        public CallLogListFragment() : base(Resource.Layout.fragment_calllog_list_view) { }

        public CallLogListFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Shared by all rows: its SearchQuery is bound to RecentSearchWord in OnViewCreated, so
        /// row conversions use the last bound search word.
        /// </summary>
        private SearchTextValueConverter _searchTextValueConverter = new SearchTextValueConverter();

        /// <summary>
        /// Retrieves a function that finds the button on a recycler view holder.
        /// </summary>
        private Func<View> headerButtonView;

        /// <summary>
        /// Retrieves a function that finds the progress view on a recycler view holder.
        /// </summary>
        private Func<View> headerProgressViewProvider;

        private Button emptyViewButton;
        private View emptyViewProgress;

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            // Unlike the header button, this button runs AddCallback without checking HasAnyItems.
            this.emptyViewButton = inflatedView.FindViewById<Button>(Resource.Id.add_callback_empty_list_button);

            this.emptyViewButton.Enabled = true;
            this.emptyViewButton.SetOnClickListener(new ActionBasedOnClickListener(() => this.ViewModel.AddCallback.Execute()));
            this.emptyViewButton.Text = UserInterface.AddCallback_Add_new_call;

            this.emptyViewProgress = inflatedView.FindViewById(Resource.Id.add_callback_empty_list_button_communication_progress);

            // Both delegates look up adapter position 0 each time they are called, since the
            // header holder can be recycled or not yet bound; they yield null while no holder
            // exists there.
            this.headerProgressViewProvider = () => this.RecyclerView.FindViewHolderForAdapterPosition(0)?.ItemView?.FindViewById(Resource.Id.communication_progress);
            this.headerButtonView = () => this.RecyclerView.FindViewHolderForAdapterPosition(0)?.ItemView?.FindViewById(Resource.Id.button);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            this.HasOptionsMenu = false;

            var recyclerView = this.RecyclerView as MvvmCross.AdvancedRecyclerView.MvxAdvancedNonExpandableRecyclerView;
            // Runs on every header bind: alpha is reset so a rebound header starts with its button
            // visible and its progress view hidden, and the click listener is replaced.
            recyclerView.MvxHeaderViewHolderBound += (e) =>
            {
                var holder = e.Holder;
                holder.ItemView.FindViewById(Resource.Id.button).Alpha = 1;
                holder.ItemView.FindViewById(Resource.Id.communication_progress).Alpha = 0;

                var button = e.Holder.ItemView.FindViewById<Button>(Resource.Id.button);

                button.Text = UserInterface.AddCallback_Add_new_call;

                button.Enabled = true;
                button.SetOnClickListener(new ActionBasedOnClickListener(() =>
                {
                    // The header button acts only when the list already has items; with an empty
                    // list a click does nothing.
                    if (ViewModel.HasAnyItems)
                    {
                        ViewModel.AddCallback.Execute();
                    }

                }));
            };

            // Row text bindings are attached on each row bind in view_MvxViewHolderBound rather
            // than through a template selector.
            recyclerView.NonExpandableAdapter.MvxViewHolderBound += view_MvxViewHolderBound;
            // The next page is fetched once the list is scrolled to its last row.
            recyclerView.AddOnScrollListener(new LoadMoreOnScrollListener(() => ViewModel.LoadMoreCommand.Execute()));

            // Keeps the shared converter's SearchQuery in step with the view model, so title and
            // subtitle conversions see the current search word.
            var bindingSet = this.CreateBindingSet<CallLogListFragment, CallLogsListViewModel>();
            {
                bindingSet.Bind(this._searchTextValueConverter).For(x => x.SearchQuery).To(x => x.RecentSearchWord);
            }

            bindingSet.Apply();
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach (var item in base.GetMessageObservers())
            {
                yield return item;
            }

            // The header delegates are read from the fields when enumeration reaches this line, so
            // they are non-null only if OnCreateViewInflated has already run. Both observers
            // handle only messages whose sender is TransferToAddCallLogAsyncGuardedCommandBuilder.
            yield return new ReplaceViewOnLongOperationMessageObserver(this.headerProgressViewProvider, this.headerButtonView, true)
            {
                SenderTypesThatShouldBeProccesed = new Type[] { typeof(TransferToAddCallLogAsyncGuardedCommandBuilder) }
            };

            // These lambdas read the fields only when the observer calls them, not when the
            // observer is created.
            yield return new ReplaceViewOnLongOperationMessageObserver(() => emptyViewProgress, () => emptyViewButton, true)
            {
                SenderTypesThatShouldBeProccesed = new Type[] { typeof(TransferToAddCallLogAsyncGuardedCommandBuilder) }
            };
        }

        protected override MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates.IMvxTemplateSelector ItemTemplateSelector
        {
            // Returning null means this fragment supplies no template selector.
            get { return null; }
        }

        public override string UniqueImmutableCacheTag
        {
            // Type name plus pager position: position 2 gives
            // "WELVIZO.Droid.Fragments.CallLogs.CallLogListFragment2", so each pager slot gets its
            // own tag.
            get { return GetType().ToString() + this.PagerPosition; }
        }

        public int PagerPosition { get; set; }

        /// <summary>
        /// Holders are recycled, so bindings left from the previous item are cleared from the three
        /// text views before a new set is bound to this holder's item; otherwise old bindings would
        /// keep writing into reused views. The name line is built from the whole CallLog by
        /// CallLogToTextFormatedStatusValueConverter, while title and subtitle pass through the
        /// shared search converter.
        /// </summary>
        private void view_MvxViewHolderBound(MvvmCross.Droid.Support.V7.RecyclerView.Model.MvxViewHolderBoundEventArgs args)
        {
            var viewHolder = args.Holder;
            var nameTextView = viewHolder.ItemView.FindViewById<TextView>(Resource.Id.call_name);
            var advancedRecyclerViewHolder = viewHolder as MvvmCross.AdvancedRecyclerView.ViewHolders.MvxAdvancedRecyclerViewHolder;
            var durationTextView = viewHolder.ItemView.FindViewById<TextView>(Resource.Id.call_duration_title);
            var callStautsTextView = viewHolder.ItemView.FindViewById<TextView>(Resource.Id.call_status_title);

            advancedRecyclerViewHolder.ClearBindings(nameTextView);
            advancedRecyclerViewHolder.ClearBindings(durationTextView);
            advancedRecyclerViewHolder.ClearBindings(callStautsTextView);
            var bindingSet = this.CreateBindingSet<MvvmCross.AdvancedRecyclerView.ViewHolders.MvxAdvancedRecyclerViewHolder, LoadableItemViewModel<CallLog>>(advancedRecyclerViewHolder);
            {
                bindingSet.Bind(nameTextView).For(x => x.TextFormatted).To(x => x.Item).WithConversion<CallLogToTextFormatedStatusValueConverter>();
                bindingSet.Bind(durationTextView).For(x => x.TextFormatted).To(x => x.Item.Title).WithConversion(this._searchTextValueConverter);
                bindingSet.Bind(callStautsTextView).For(x => x.TextFormatted).To(x => x.Item.Subtitle).WithConversion(this._searchTextValueConverter);
            }

            bindingSet.Apply();
        }
    }
}
