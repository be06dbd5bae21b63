/*
 * Visitor details page for general information, hosted in the visitor-details screen's content
 * frame. After inflation it looks up the layout's MvxRecyclerView and gives it a vertical linear
 * layout, and it maps the toolbar's Home button to the activity's back action.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Visitors;
using WELVIZO.ViewModels.Visitors.DetailsTabs;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace WELVIZO.Droid.Fragments.VisitorDetails
{
    [MvxFragmentPresentation(typeof(VisitorDetailsViewModel), Resource.Id.contentFrame)]
    [Register("com.welvizo.droid.fragments.visitorDetails.VisitorDetailsGeneralFragment")]
    public class VisitorDetailsGeneralFragment : BaseMvxFragment<VisitorDetailsGeneralViewModel, string>
    {
        /// <summary>
        /// Set only during OnCreateViewInflated; it stays null until the view is inflated.
        /// </summary>
        public MvxRecyclerView RecyclerView { get; private set; }

        public VisitorDetailsGeneralFragment() : base(Resource.Layout.fragment_visitor_details_general)
        {
        }

        public VisitorDetailsGeneralFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            // Needed for the Home handling in OnOptionsItemSelected.
            HasOptionsMenu = true;

            // The layout has to contain a view with id recyclerView, because the next lines use
            // the result without a null check.
            RecyclerView = inflatedView.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            // Fixed size lets the RecyclerView skip relayout of itself when only item content
            // changes.
            RecyclerView.HasFixedSize = true;
            RecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home triggers the activity's back action and is consumed; other items go to the base
            // class.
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
