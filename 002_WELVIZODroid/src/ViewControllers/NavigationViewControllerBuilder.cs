/*
 * Picks the navigation controller for the device type: the tablet controller when
 * IsRunningOnTabletDevice returns true, and the phone drawer controller otherwise.
 */
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.ViewModels;

namespace WELVIZO.Droid.ViewControllers
{
    public class NavigationViewControllerBuilder
    {
        public INavigationViewController Build(MainActivity activity)
        {
            return activity.IsRunningOnTabletDevice()
                ? new TabletDeviceNavigationViewController() as INavigationViewController
                : new PhoneDeviceNavigationViewController() as INavigationViewController;
        }
    }
}
