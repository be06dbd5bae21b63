/*
 * Android screen for a visitor's details, bound to VisitorDetailsViewModel and opened with
 * VisitorDetailsNavigationData. Once the base has built the view, a controller is given the bottom
 * navigation bar and the view model.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.ViewControllers;
using WELVIZO.Model.Navigation;
using WELVIZO.ViewModels.Visitors;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// A visitor's details: the tab chosen in the bottom bar is shown above it.
    /// </summary>
    [Register("com.melnetra.welvizo.activities.VisitorDetailsActivity")]
    [Activity(
        WindowSoftInputMode = SoftInput.AdjustResize,
        Theme = "@style/mainActivityTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class VisitorDetailsActivity : BaseApplicationMvxActivity<VisitorDetailsViewModel, VisitorDetailsNavigationData>
    {
        public VisitorDetailsActivity()
        {
        }

        public VisitorDetailsActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_visitor_details;

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);
            // The controller is not kept in any field of the activity. Its ViewModel is set by the
            // object initializer just after construction, so the constructor runs before the view
            // model is set.
            new VisitorDetailsBottomBarController(FindViewById<BottomNavigationView>(Resource.Id.visitorDetailsBottomBar)) { ViewModel = ViewModel };
        }
    }
}
