/*
 * Visitor details page for navigation history, hosted in the visitor-details screen's content
 * frame. After inflation it sets up the layout's MvxRecyclerView with a linear layout. It
 * subscribes to each view-holder bind so every row's page URL text gets a
 * ChromeTabsLinkTransformationMethod. ScrollListener swaps listeners on that RecyclerView, so it
 * only takes effect once the view is inflated. The toolbar's Home button maps to the activity's
 * back action.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Visitors;
using WELVIZO.ViewModels.Visitors.DetailsTabs;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;

namespace WELVIZO.Droid.Fragments.VisitorDetails
{
    [MvxFragmentPresentation(typeof(VisitorDetailsViewModel), Resource.Id.contentFrame)]
    [Register("com.welvizo.droid.fragments.visitorDetails.VisitorDetailsNavHistoryFragment")]
    public class VisitorDetailsNavHistoryFragment : BaseMvxFragment<VisitorDetailsNavHistoryViewModel, string>
    {
        /// <summary>
        /// The listener currently added to RecyclerView, kept so it can be removed again when
        /// replaced.
        /// </summary>
        private global::Android.Support.V7.Widget.RecyclerView.OnScrollListener _scrollListener;

        /// <summary>
        /// Assigned during OnCreateViewInflated; until then it is null and ScrollListener
        /// assignments are ignored.
        /// </summary>
        public MvxRecyclerView RecyclerView { get; private set; }

        public VisitorDetailsNavHistoryFragment() : base(Resource.Layout.fragment_visitor_details_nav_history)
        {
        }

        public VisitorDetailsNavHistoryFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Setting this removes the previously added listener and adds the new one, and null just
        /// removes it. Before the RecyclerView exists the set is dropped and the field keeps its
        /// old value, so setting the same listener again removes it and then adds it back.
        /// </summary>
        public global::Android.Support.V7.Widget.RecyclerView.OnScrollListener ScrollListener
        {
            get { return _scrollListener; }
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

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            // Enables the options-menu callback used for the Home button.
            HasOptionsMenu = true;

            // The layout must contain a recyclerView id, because the lines below use the result at
            // once.
            RecyclerView = inflatedView.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            RecyclerView.HasFixedSize = true;
            RecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            (RecyclerView.Adapter as IMvxRecyclerAdapterBindableHolder).MvxViewHolderBound += (args) =>
            {
                // Runs on every bind, including recycled holders, so each row's pageUrlText view
                // gets a new transformation method each time it is shown.
                var textView = args.Holder.ItemView.FindViewById<TextView>(Resource.Id.pageUrlText);
                textView.TransformationMethod = new ChromeTabsLinkTransformationMethod();
            };
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home calls the activity's back action and returns true; other items go to the base.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                (Activity as Activity)?.OnBackPressed();
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }
    }
}
