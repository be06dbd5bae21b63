/*
 * Visitor details page for notes, hosted in the visitor-details screen's content frame. It
 * inflates its notes layout through the base fragment and turns the toolbar's Home button into the
 * activity's back action.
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
    /// Shown in the content frame of the screen bound to VisitorDetailsViewModel.
    /// </summary>
    [MvxFragmentPresentation(typeof(VisitorDetailsViewModel), Resource.Id.contentFrame)]
    [Register("com.welvizo.droid.fragments.visitorDetails.VisitorDetailsNotesFragment")]
    public class VisitorDetailsNotesFragment : BaseMvxFragment<VisitorDetailsNotesViewModel, string>
    {
        public VisitorDetailsNotesFragment() : base(Resource.Layout.fragment_visitor_details_notes)
        {
        }

        public VisitorDetailsNotesFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);
            // Without this flag the Home press would never reach OnOptionsItemSelected here.
            HasOptionsMenu = true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is consumed after OnBackPressed; any other item falls through to the base
            // implementation.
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
