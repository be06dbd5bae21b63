/*
 * Makes every item of a BottomNavigationView always show its text label, by setting the view's
 * label visibility mode to labeled.
 */
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using WELVIZO.Droid.Activities;

namespace WELVIZO.Droid
{
    public static class BottomNavigationViewExtensions
    {
        public static void DisableShiftMode(this BottomNavigationView bottomNavigationView, int indexOfChecked = 0)
        {
            bottomNavigationView.LabelVisibilityMode = Android.Support.Design.BottomNavigation.LabelVisibilityMode.LabelVisibilityLabeled;
        }
    }
}
