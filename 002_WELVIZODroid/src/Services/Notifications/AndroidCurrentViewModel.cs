/*
 * Gives shared code the view model of the activity now on top, or null when there is no top
 * activity or it is not an MvvmCross AppCompat activity.
 */
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;
using WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain;

namespace WELVIZO.Droid.Services.Notifications
{
    public class AndroidCurrentViewModel : IMvxCurrentViewModel
    {
        public IMvxViewModel GetCurrentViewModel()
        {
            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MvxAppCompatActivity;
            return currentActivity?.ViewModel;
        }
    }
}
