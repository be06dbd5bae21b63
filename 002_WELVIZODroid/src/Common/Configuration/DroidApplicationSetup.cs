/*
 * Android setup that replaces the default view model locator with AppMvxViewModelLocator, so
 * custom resolvers are consulted first.
 */
using WELVIZO.Configuration;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration
{
    public class DroidApplicationSetup : ApplicationSetup
    {
        public DroidApplicationSetup()
        { }

        protected override IMvxViewModelLocator CreateDefaultViewModelLocator() => new AppMvxViewModelLocator();
    }
}
