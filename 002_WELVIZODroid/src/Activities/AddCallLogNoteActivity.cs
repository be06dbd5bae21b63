using Android.App;
using Android.Content.PM;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Model.Navigation;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// A note on a call-back with the call's duration, which a timer can count on; its layout binds
    /// the fields and commands of the view model.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddCallLogNoteActivity : BaseApplicationMvxActivity<AddCallLogNoteViewModel, CallIdNavigationData>
    {
        public override int LayoutId => Resource.Layout.activity_add_call_log_note;
    }
}
