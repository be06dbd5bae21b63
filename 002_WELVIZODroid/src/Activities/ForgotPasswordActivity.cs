using Android.App;
using Android.Content.PM;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Model.Navigation;
using WELVIZO.ViewModels;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// Asks the server to reset the password of the user named on the screen.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ForgotPasswordActivity : BaseApplicationMvxActivity<ForgotPasswordViewModel, IdNavigationData>
    {
        public override int LayoutId => Resource.Layout.activity_forgot_password;
    }
}
