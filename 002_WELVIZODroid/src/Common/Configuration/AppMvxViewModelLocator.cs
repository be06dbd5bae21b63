/*
 * A view model locator that sends each Load through a custom resolver container before the
 * MvvmCross default locator. DroidApplicationSetup installs it as the app's locator.
 */
using WELVIZO.Droid.Common.Configuration.Helpers;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using System;

namespace WELVIZO.Droid.Common.Configuration
{
    public class AppMvxViewModelLocator : MvxDefaultViewModelLocator
    {
        private readonly MvxCustomViewModelResolverContainer _customViewModelResolverContainer;

        public AppMvxViewModelLocator()
        {
            _customViewModelResolverContainer = new MvxCustomViewModelResolverContainer();
        }

        public override IMvxViewModel Load(Type viewModelType,
                                           IMvxBundle parameterValues,
                                           IMvxBundle savedState,
                                           IMvxNavigateEventArgs navigationArgs)
        {
            // A registered custom resolver takes precedence, and parameterValues, savedState and
            // navigationArgs are not passed to it, so view models it creates receive none of them
            // through this call.
            if (_customViewModelResolverContainer.HasRegisteredCustomViewModelResolver(viewModelType))
            {
                return _customViewModelResolverContainer.ResolveViewModel(viewModelType);
            }

            return base.Load(viewModelType, parameterValues, savedState, navigationArgs);
        }
    }
}
