/*
 * Knowledge article lists are shown by two concrete fragments that share a generic base; each
 * fragment is placed in the content frame of a different host activity. The base hides the
 * layout's optional header views and hooks the recycler adapter's holder-bound event, so per-row
 * work runs each time a holder is bound or rebound. That work shows a spinner for loading items,
 * formats the title through a search-text converter and fills a row of tag labels. The fragment
 * owns one converter whose SearchQuery is bound to the view model's recent search word, and every
 * row's title binding reuses that instance.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Common.Pager;
using WELVIZO.Droid.Common.ValueConverters;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Knowledge;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace WELVIZO.Droid.Fragments.Knowledge
{
    /// <summary>
    /// Hosted by the main view model's activity in the content frame, not added to the back stack
    /// and not cached.
    /// </summary>
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation(
        activityHostViewModelType: typeof(WELVIZO.ViewModels.MainViewModel),
        fragmentContentId: Resource.Id.content_frame,
        addToBackStack: false,
        enterAnimation: int.MinValue,
        exitAnimation: int.MinValue,
        popEnterAnimation: int.MinValue,
        popExitAnimation: int.MinValue,
        transitionStyle: int.MinValue,
        fragmentHostViewType: null,
        isCacheableFragment: false,
        tag: null,
        popBackStackImmediateName: "",
        popBackStackImmediateFlag: MvvmCross.Platforms.Android.Presenters.Attributes.MvxPopBackStack.Inclusive)]
    [Register("com.melnetra.lorderio.fragments.tabs.KnowledgeListFragment")]
    public class KnowledgeListFragment : BaseKnowledgeListFragment<KnowledgeListViewModel>
    {
        public KnowledgeListFragment() { }
        public KnowledgeListFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        
    }

    /// <summary>
    /// Same presentation settings as the fragment above, but hosted by the share-article-link view
    /// model's activity.
    /// </summary>
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation(
        activityHostViewModelType: typeof(WELVIZO.ViewModels.Knowledge.ShareKnowledgeArticleLinkViewModel),
        fragmentContentId: Resource.Id.content_frame,
        addToBackStack: false,
        enterAnimation: int.MinValue,
        exitAnimation: int.MinValue,
        popEnterAnimation: int.MinValue,
        popExitAnimation: int.MinValue,
        transitionStyle: int.MinValue,
        fragmentHostViewType: null,
        isCacheableFragment: false,
        tag: null,
        popBackStackImmediateName: "",
        popBackStackImmediateFlag: MvvmCross.Platforms.Android.Presenters.Attributes.MvxPopBackStack.Inclusive)]
    [Register("com.melnetra.lorderio.fragments.tabs.ShareKnowledgeArticleListFragment")]
    public class ShareKnowledgeArticleListFragment : BaseKnowledgeListFragment<ShareKnowledgeArticleLinkListViewModel>
    {
        public ShareKnowledgeArticleListFragment() { }
        public ShareKnowledgeArticleListFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
    
    /// <summary>
    /// The init parameter is fixed to string and both item types to loadable knowledge items.
    /// ICacheablePagerFragment lets a pager cache instances by UniqueImmutableCacheTag.
    /// </summary>
    [Register("com.melnetra.lorderio.fragments.tabs.BaseKnowledgeListFragment")]
    public abstract class BaseKnowledgeListFragment<TListViewModel> : BaseListFragment<TListViewModel, string, LoadableItemViewModel<KnowledgeItem>, LoadableItemViewModel<KnowledgeItem>>,
        ICacheablePagerFragment where TListViewModel : AbstractBaseListViewModel<string, LoadableItemViewModel<KnowledgeItem>, LoadableItemViewModel<KnowledgeItem>>
    {
        /// <summary>
        /// Every row's title binding and the fragment-level search binding use this single
        /// instance.
        /// </summary>
        private SearchTextValueConverter _searchTextValueConverter = new SearchTextValueConverter();

        public BaseKnowledgeListFragment() : base(Resource.Layout.knowledge_list_fragment) { }
        public BaseKnowledgeListFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            HasOptionsMenu = false;
            // The cast assumes the base installed an MvvmCross bindable adapter on RecyclerView;
            // the bind handler below is attached to it.
            var adapter = ((IMvxRecyclerAdapterBindableHolder) RecyclerView.GetAdapter());

            // Each of the three header views may be absent from the layout; whichever ones exist
            // are hidden.
            var headerView1 = inflatedView.FindViewById(Resource.Id.header_view1);

            if (headerView1 != null)
            {
                headerView1.Visibility = ViewStates.Gone;
            }
            var headerView2 = inflatedView.FindViewById(Resource.Id.header_view2);

            if (headerView2 != null)
            {
                headerView2.Visibility = ViewStates.Gone;
            }
            var headerView3 = inflatedView.FindViewById(Resource.Id.header_view3);

            if (headerView3 != null)
            {
                headerView3.Visibility = ViewStates.Gone;
            }

            adapter.MvxViewHolderBound += args =>
            {
                var holder = (MvxRecyclerViewHolder) args.Holder;
                var viewModel = (LoadableItemViewModel<KnowledgeItem>) args.DataContext;

                var textView = holder.ItemView.FindViewById<TextView>(Resource.Id.label);
                var progressBar = holder.ItemView.FindViewById<ProgressBar>(Resource.Id.progressBar);
                

                // A recycled holder already carries the material drawable, so the drawable is
                // created and tinted only on a holder's first bind.
                if (!(progressBar.IndeterminateDrawable is XamarinBindings.MaterialProgressBar
                    .IndeterminateProgressDrawable))
                {
                    progressBar.IndeterminateDrawable =
                        new XamarinBindings.MaterialProgressBar.IndeterminateProgressDrawable(Activity);
                    progressBar.IndeterminateDrawable.SetColorFilter(new Color(ContextCompat.GetColor(Activity,
                        Resource.Color.primary_material_variant)), PorterDuff.Mode.SrcIn);
                }

                // Alpha rather than visibility keeps the row's space reserved. IsLoading is read
                // only at bind time, not bound, so later changes show only after a rebind.
                progressBar.Alpha = viewModel.IsLoading ? 1 : 0;
                
                // A new binding set is created on every bind; the title becomes formatted text
                // through the shared converter.
                holder.CreateBindingSet<MvxRecyclerViewHolder, LoadableItemViewModel<KnowledgeItem>>()
                    .Bind(textView)
                    .For(x => x.TextFormatted)
                    .To(x => x.Item.Title)
                    .WithConversion(_searchTextValueConverter)
                    .Apply();


                var viewGroup = holder.ItemView.FindViewById<ViewGroup>(Resource.Id.tag_listview);
                var tags = viewModel.Item.Tags;
                // Rebuilding is skipped when the child count already equals the tag count and
                // every existing label matches the corresponding tag.
                if (viewGroup.ChildCount == tags.Count()
                    && tags.Select((t, i) => viewGroup.GetChildAt(i).FindViewById<TextView>(Resource.Id.tagName).Text == t.ToString()).All(same => same))
                {
                    // A matching row keeps its existing tag views untouched.
                    return;
                }
                // For example, tags [a, b] over existing labels [a, c] fail the match at index 1
                // and are rebuilt. An empty tag list leaves the group with no children.
                viewGroup.RemoveAllViews();
                foreach (var element in tags)
                {
                    // Inflated without a parent, so AddView gives the view the group's default
                    // layout params.
                    var view = Activity.LayoutInflater.Inflate(Resource.Layout.tag_view, null as ViewGroup);
                    var label = view.FindViewById<TextView>(Resource.Id.tagName);
                    label.Text = element.ToString();
                    viewGroup.AddView(view);
                }
            };

            // Keeps the shared converter's SearchQuery in step with RecentSearchWord, so rows
            // bound afterwards format titles against the latest search.
            this.CreateBindingSet<BaseKnowledgeListFragment<TListViewModel>, KnowledgeListViewModel>()
                .Bind(_searchTextValueConverter)
                .For(x => x.SearchQuery)
                .To(x => x.RecentSearchWord)
                .Apply();


        }
        
        /// <summary>
        /// Every row uses the same search-result item layout.
        /// </summary>
        protected override IMvxTemplateSelector ItemTemplateSelector => new MvxDefaultTemplateSelector(
            Resource.Layout.search_result_list_item);

        /// <summary>
        /// For example, PagerPosition 2 appends 2 to the type name, so instances of one type at
        /// different pager positions get distinct tags.
        /// </summary>
        public override string UniqueImmutableCacheTag => GetType().ToString() + PagerPosition;

        /// <summary>
        /// Set by the owning pager; stays 0 if never assigned.
        /// </summary>
        public int PagerPosition { get; set; }
    }
}
