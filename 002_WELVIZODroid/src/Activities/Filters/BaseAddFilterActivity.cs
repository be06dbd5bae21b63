/*
 * Android screens for adding a saved filter. The abstract base binds any AddFilterViewModel to the
 * shared add-filter layout and is opened with the server's FilterSettingsResponse. The two
 * subclasses only choose the view model, one for call log filters and one for knowledge-base
 * filters.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO.Droid.Activities.Filters
{
    /// <summary>
    /// A new saved filter: its name and the fields the server offers for this kind of filter.
    /// </summary>
    public abstract class BaseAddFilterActivity<TViewModel> : BaseApplicationMvxActivity<TViewModel, FilterSettingsResponse>
        where TViewModel : AddFilterViewModel
    {
        public override int LayoutId => Resource.Layout.activity_add_filter;
    }

    /// <summary>
    /// Each concrete class carries its own Activity attribute, because only concrete types can be
    /// started as activities.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddCallLogFilterActivity : BaseAddFilterActivity<AddCallLogFilterViewModel>
    {
    }

    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddKnowledgeFilterActivity : BaseAddFilterActivity<AddKnowledgeFilterViewModel>
    {
    }
}
