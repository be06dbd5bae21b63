/*
 * Visitor details page for call history, hosted in the content frame of the visitor-details
 * screen. It inflates its layout through the base fragment and maps the toolbar's Home (up) button
 * to the activity's back action.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Visitors;
using WELVIZO.ViewModels.Visitors.DetailsTabs;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace WELVIZO.Droid.Fragments.VisitorDetails
{
    /// <summary>
    /// Placed in the content frame of the screen whose view model is VisitorDetailsViewModel.
    /// </summary>
    [MvxFragmentPresentation(typeof(VisitorDetailsViewModel), Resource.Id.contentFrame)]
    [Register("com.welvizo.droid.fragments.visitorDetails.VisitorDetailsCallHistoryFragment")]
    public class VisitorDetailsCallHistoryFragment : BaseMvxFragment<VisitorDetailsCallHistoryViewModel, string>
    {
        public VisitorDetailsCallHistoryFragment() : base(Resource.Layout.fragment_visitor_details_call_history)
        {
        }

        public VisitorDetailsCallHistoryFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            // Turns on options-menu callbacks, so the Home press below reaches this fragment.
            HasOptionsMenu = true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home goes back through OnBackPressed and returns true to consume the event; any
            // other item is passed to the base.
            if(item.ItemId == Android.Resource.Id.Home)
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
