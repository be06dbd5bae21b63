using Android.App;
using Android.Content.PM;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.ViewModels.Filters;

namespace WELVIZO.Droid.Activities.Filters
{
    /// <summary>
    /// An operator's saved filters of one kind: a tap opens a filter, a long tap removes it (with
    /// undo), and the add button adds one.
    /// </summary>
    public abstract class BaseFilterListActivity<TViewModel> : BaseApplicationMvxActivity<TViewModel, string>
        where TViewModel : BaseFilterListViewModel
    {
        public override int LayoutId => Resource.Layout.activity_filter_list;
    }

    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class CallLogFilterListActivity : BaseFilterListActivity<CallLogFilterListViewModel>
    {
    }

    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class KnowledgeFilterListActivity : BaseFilterListActivity<KnowledgeFilterListViewModel>
    {
    }
}
