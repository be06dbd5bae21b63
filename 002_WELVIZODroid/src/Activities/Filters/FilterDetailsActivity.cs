using Android.App;
using Android.Content.PM;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO.Droid.Activities.Filters
{
    /// <summary>
    /// A saved call-back or knowledge filter: its name and fields to change and save, or the filter
    /// to remove.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class FilterDetailsActivity : BaseApplicationMvxActivity<FilterDetailsViewModel, FilterDetailsNavigationData>
    {
        public override int LayoutId => Resource.Layout.activity_filter_details;
    }
}
