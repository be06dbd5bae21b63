/*
 * Creates the view model for an Android view request, first asking its own
 * MvxCustomViewModelResolverContainer and falling back to the MvvmCross default only when no
 * custom resolver is registered for the requested view model type.
 */
using Android.Content;
using WELVIZO.Droid.Common.Configuration.Helpers;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration
{
    public class AppMvxAndroidViewsContainer : MvvmCross.Platforms.Android.Views.MvxAndroidViewsContainer
    {
        private readonly MvxCustomViewModelResolverContainer _customViewModelResolverContainer;

        public AppMvxAndroidViewsContainer(Context applicationContext) : base(applicationContext)
        {
            _customViewModelResolverContainer = new MvxCustomViewModelResolverContainer();
        }

        protected override IMvxViewModel ViewModelFromRequest(MvxViewModelRequest viewModelRequest, IMvxBundle savedState)
        {
            if (_customViewModelResolverContainer.HasRegisteredCustomViewModelResolver(viewModelRequest.ViewModelType))
            {
                return _customViewModelResolverContainer.ResolveViewModel(viewModelRequest.ViewModelType);
            }

            // Only this path receives the saved state; a view model from a custom resolver is
            // built from its type alone.
            return base.ViewModelFromRequest(viewModelRequest, savedState);
        }
    }
}
