using Android.App;
using Android.Content.PM;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Model.Utilities;
using WELVIZO.ViewModels;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// The sign-in screen; its layout binds the fields and commands of the view model.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : BaseApplicationMvxActivity<LoginViewModel, WrappedValueType<bool>>
    {
        public override int LayoutId => Resource.Layout.activity_login;
    }
}
