using Android.App;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// The launcher: runs the app's setup, then its start chooses the sign-in or the main screen.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/splashTheme")]
    public class SplashActivity : MvxSplashScreenAppCompatActivity
    {
    }
}
